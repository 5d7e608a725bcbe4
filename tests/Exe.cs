using System.Diagnostics;

namespace Tests
{
    /// <summary>
    /// Runs a built program of this solution as its user does, under mono, and hands back its exit
    /// code read as the 8 bits that Linux keeps.
    /// </summary>
    static class Exe
    {
        public static string Path(string name)
        {
            return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, name);
        }

        public static int Run(string name, params string[] args)
        {
            var info = new ProcessStartInfo("mono") { UseShellExecute = false };
            info.Arguments = "\"" + Path(name) + "\"";
            foreach (var arg in args) info.Arguments += " \"" + arg + "\"";
            using (var process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
