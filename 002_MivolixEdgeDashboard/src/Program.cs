/*
 * Command-line entry point that reports service state through the process exit code. "--check"
 * waits up to the configured timeout for the automatic services to run. "--start" starts them and
 * rechecks, repeating up to RetryCount times until the check passes. A missing or unknown argument
 * gives InvalidArguments, and a failed check gives NotRunning.
 */
using System;

namespace Mivolix.EdgeDashboard
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Environment.ExitCode = (int)ExitCode.InvalidArguments;
                return;
            }

            var service = new EdgeDashboardService();

            switch (args[0])
            {
                case Command.CheckRunning:
                    // A negative WaitTimeout means no limit, while the default of 60000 waits
                    // about a minute.
                    Environment.ExitCode = service.WaitForRunning(Properties.Settings.Default.WaitTimeout) ? (int)ExitCode.NoError : (int)ExitCode.NotRunning;
                    break;
                case Command.StartService:
                    bool isSucceeded = false;
                    // With the default RetryCount of 3, the start-and-check cycle runs at most
                    // three times. A RetryCount of 0 skips the loop and reports NotRunning.
                    for (int count = 0; count < Properties.Settings.Default.RetryCount && !isSucceeded; count++)
                    {
                        service.Start();
                        isSucceeded = service.WaitForRunning(Properties.Settings.Default.WaitTimeout);
                    }
                    Environment.ExitCode = isSucceeded ? (int)ExitCode.NoError : (int)ExitCode.NotRunning;
                    break;
                default:
                    Environment.ExitCode = (int)ExitCode.InvalidArguments;
                    break;
            }
        }

        static class Command
        {
            public const string CheckRunning = "--check";
            public const string StartService = "--start";
        }

        enum ExitCode : int
        { 
            NoError = 0,
            Exception = -10000,
            InvalidArguments = -10001,
            NotRunning = -10002,
        }
    }
}
