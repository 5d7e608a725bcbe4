using System.Runtime.InteropServices;
using System.Text;
namespace TaskTrayApp
{
    static class NativeMethods
    {
        /// <summary>
        /// Writes the network name of a mapped drive such as "Z:" into remoteName; returns 0 on
        /// success, else an error code.
        /// </summary>
        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        public static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);
    }
}
