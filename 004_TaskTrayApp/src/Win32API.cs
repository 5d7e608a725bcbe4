/*
 * Rewrites a path on a mapped drive into its network form by asking Windows for the drive's remote
 * name and joining the rest of the path to it. A path without a root is returned as given.
 */
using System.IO;
using System.Text;
namespace TaskTrayApp
{
    class Win32API
    {
        public static string WNetGetConnection(string localName)
        {
            string localRoot = Path.GetPathRoot(localName);
            if (string.IsNullOrEmpty(localRoot))
            {
                return localName;
            }
            // For Z:\data\x, root becomes "Z:" and remain becomes "data\x". If Z: maps to
            // \\srv\share, the result is \\srv\share\data\x. Any non-zero lookup result returns
            // the input unchanged.
            string root = localRoot.TrimEnd(Path.DirectorySeparatorChar);
            string remain = localName.Substring(localRoot.Length);

            StringBuilder sb = new StringBuilder(512);
            int length = sb.Capacity;
            if (NativeMethods.WNetGetConnection(root, sb, ref length) != (int)WNetGetConnectionError.NO_ERROR)
            {
                return localName;
            }
            return Path.Combine(sb.ToString(), remain);
        }

        private enum WNetGetConnectionError
        {
            NO_ERROR = 0,
            ERROR_NOT_SUPPORTED = 50,
            ERROR_MORE_DATA = 234,
            ERROR_BAD_DEVICE = 1200,
            ERROR_CONNECTION_UNAVAIL = 1201,
            ERROR_NO_NET_OR_BAD_PATH = 1203,
            ERROR_EXTENDED_ERROR = 1208,
            ERROR_NO_NETWORK = 1222,
            ERROR_NOT_CONNECTED = 2250,
        }
    }
}
