/*
 * Runs the helper with --check and --start against per-test state files and asserts its exit
 * codes, its log output and the state each service ends in. StateDir gives a test a fresh
 * directory and points SERVICE_STATE_DIR at it. Set and Get then write and read one file per
 * service in that directory. Because that variable belongs to the whole test process, the tests
 * run one at a time in the shared "service state" collection.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the built ServiceHelper as TaskTrayApp does, on state files of the service manager
    /// stand-in that each test writes for the two services of the default Services setting.
    /// </summary>
    [Collection("service state")]
    public class ServiceHelperTests
    {
        /// <summary>
        /// The expected exit code is the low byte of -10002, that is 0xEE or 238.
        /// </summary>
        const int NotRunning = -10002 & 0xff;

        internal static string StateDir()
        {
            // A new GUID-named directory per test keeps one test's service files from another's.
            string dir = Path.Combine(Path.GetTempPath(), "services-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // Set, Get and the helper's runs all locate the state files through this variable, so
            // it must be set before any of them.
            Environment.SetEnvironmentVariable("SERVICE_STATE_DIR", dir);
            return dir;
        }

        internal static void Set(string service, string state, int afterMilliseconds = 0)
        {
            // The path is resolved now, not when a delayed write happens, so a later write still
            // lands in this test's directory.
            string path = Path.Combine(Environment.GetEnvironmentVariable("SERVICE_STATE_DIR"), service);
            // With a delay, the write is scheduled and Set returns at once, so the file changes
            // while the helper is already running.
            if (afterMilliseconds == 0) File.WriteAllText(path, state);
            else Task.Delay(afterMilliseconds).ContinueWith(_ => File.WriteAllText(path, state));
        }

        /// <summary>
        /// Throws if the file is missing, so the assertion fails on a service that was never
        /// written.
        /// </summary>
        static string Get(string service) => File.ReadAllText(Path.Combine(Environment.GetEnvironmentVariable("SERVICE_STATE_DIR"), service));

        [Fact]
        public void CheckAnswersWhetherEveryAutomaticServiceRuns()
        {
            StateDir();
            Set("MivolixEdgeDashboard", "Auto Running");
            Set("DFAgencyService", "Auto Running");
            Assert.Equal(0, Exe.Run("ServiceHelper.exe", "--check"));
            Set("DFAgencyService", "Auto Stopped");
            Assert.Equal(NotRunning, Exe.Run("ServiceHelper.exe", "--check"));
        }

        [Fact]
        public void CheckWaitsWhileAServiceIsStarting()
        {
            StateDir();
            Set("MivolixEdgeDashboard", "Auto StartPending");
            Set("DFAgencyService", "Auto Running");
            // The test passes only if --check keeps waiting at least 1.5 seconds, until this write
            // lands.
            Set("MivolixEdgeDashboard", "Auto Running", 1500);
            Assert.Equal(0, Exe.Run("ServiceHelper.exe", "--check"));
        }

        [Fact]
        public void CheckSkipsManualDisabledAndUnknownServices()
        {
            StateDir();
            Set("MivolixEdgeDashboard", "Manual Stopped");
            Set("DFAgencyService", "Disabled Stopped");
            Assert.Equal(0, Exe.Run("ServiceHelper.exe", "--check"));
            // With no file left, the service is unknown, and --check must still answer 0.
            File.Delete(Path.Combine(Environment.GetEnvironmentVariable("SERVICE_STATE_DIR"), "DFAgencyService"));
            Assert.Equal(0, Exe.Run("ServiceHelper.exe", "--check"));
        }

        [Fact]
        public void StartStartsStoppedAndStoppingServices()
        {
            StateDir();
            Set("MivolixEdgeDashboard", "Auto Stopped");
            Set("DFAgencyService", "Auto StopPending");
            Set("DFAgencyService", "Auto Stopped", 1500);
            Assert.Equal(0, Exe.Run("ServiceHelper.exe", "--start"));
            Assert.Equal("Auto Running", Get("MivolixEdgeDashboard"));
            Assert.Equal("Auto Running", Get("DFAgencyService"));
        }

        [Fact]
        public void NoOrUnknownArgumentIsInvalid()
        {
            // -10001 & 0xff is 0xEF, 239, both with no argument and with an argument the helper
            // does not accept.
            Assert.Equal(-10001 & 0xff, Exe.Run("ServiceHelper.exe"));
            Assert.Equal(-10001 & 0xff, Exe.Run("ServiceHelper.exe", "--stop"));
        }

        [Fact]
        public void AnErrorGoesToTheDailyLogFile()
        {
            StateDir();
            // A fresh profile directory means the only log file present is the one this run
            // writes.
            string profile = Path.Combine(Path.GetTempPath(), "profile-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", profile);
            // An unparsable state word makes --check fail as not running and write an error line
            // to the log.
            Set("MivolixEdgeDashboard", "Auto Unreadable");
            Assert.Equal(NotRunning, Exe.Run("ServiceHelper.exe", "--check"));
            // The default LogDir is %ALLUSERSPROFILE%\Mivolix\Mivolix Edge Dashboard\Log, whose
            // backslashes are part of one folder name here.
            string log = Path.Combine(profile + "\\Mivolix\\Mivolix Edge Dashboard\\Log", $"Service_{DateTime.Now:yyyyMMdd}.log");
            Assert.Contains("[error] Requested value 'Unreadable' was not found.", File.ReadAllText(log));
        }
    }
}
