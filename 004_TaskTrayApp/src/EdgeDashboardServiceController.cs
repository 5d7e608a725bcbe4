/*
 * Asks an external helper program under the 32-bit Program Files folder to check or start a
 * service, and turns its exit code into a bool. Each call runs the helper hidden and blocks until
 * it exits. Exit code zero means success. Any failure to launch is logged and reported as false.
 */
using System;
using System.Diagnostics;
using System.IO;
namespace TaskTrayApp
{
    class EdgeDashboardServiceController
    {
        readonly string ServiceHelperPath;
        public EdgeDashboardServiceController()
        {
            ServiceHelperPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86), Properties.Settings.Default.ServiceHelperPath);
        }
        public bool CheckRunning()
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = ServiceHelperPath;
                p.StartInfo.Arguments = "--check";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                try
                {
                    p.Start();
                    // WaitForExit has no timeout, so the calling thread is blocked until the
                    // helper ends.
                    p.WaitForExit();
                    return p.ExitCode == (int)ExitCode.NoError;
                }
                catch (Exception e)
                {
                    Log.Error($"{e.Message} FileName:{p.StartInfo.FileName}, Arguments:{p.StartInfo.Arguments}, WorkingDirectory:{p.StartInfo.WorkingDirectory}");
                    return false;
                }
            }
        }
        public bool StartService()
        {
            using (Process p = new Process())
            {
                p.StartInfo.FileName = ServiceHelperPath;
                p.StartInfo.Arguments = "--start";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // The RunAs verb asks Windows for elevation. If the user declines the prompt,
                // Process.Start throws, the catch runs, and the method returns false.
                p.StartInfo.Verb = "RunAs";
                try
                {
                    p.Start();
                    p.WaitForExit();
                    return p.ExitCode == (int)ExitCode.NoError;
                }
                catch (Exception e)
                {
                    Log.Error($"{e.Message} FileName:{p.StartInfo.FileName}, Arguments:{p.StartInfo.Arguments}, WorkingDirectory:{p.StartInfo.WorkingDirectory}");
                    return false;
                }
            }
        }
        private enum ExitCode
        {
            NoError = 0,
        }
    }
}
