/*
 * Checks ServerService's power handling in process. A subclass exposes the protected OnStart and
 * OnPowerEvent. MONO_EVENTLOG_TYPE redirects the event log to a temp folder. The node test program
 * is written to a "power" folder under the test output, where it records each start, its input and
 * SIGINT.
 */
using System;
using System.IO;
using System.ServiceProcess;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives ServerService's Service through OnPowerEvent, which mono-service never calls, with
    /// the appSettings of this project's App.config and Mono's event log kept in files.
    /// </summary>
    public class PowerEventTests
    {
        class PoweredService : ServerService.Service
        {
            public bool Power(PowerBroadcastStatus status) => OnPowerEvent(status);
            public void Start() => OnStart(new string[0]);
        }

        [Fact]
        public void SuspendStopsTheProgramAndResumeStartsItAgain()
        {
            string eventLog = Path.Combine(Path.GetTempPath(), "eventlog-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + eventLog);
            // Deleted first because the program only appends, and the counts below need fresh
            // files.
            var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "power");
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "program.js"), ServerServiceTests.Program);

            var service = new PoweredService();
            service.Start();
            Thread.Sleep(1000);
            service.Power(PowerBroadcastStatus.Suspend);
            // Read right after Power returns. So by then, Suspend must have sent "exit" twice on
            // stdin and one SIGINT, and the program must have written them.
            Assert.Equal("exit" + Environment.NewLine + "exit", File.ReadAllText(Path.Combine(dir, "stopped")));
            Assert.Equal("SIGINT", File.ReadAllText(Path.Combine(dir, "signals")));
            service.Power(PowerBroadcastStatus.ResumeSuspend);
            Thread.Sleep(1000);
            // One line from the first start, one from the start after resume.
            Assert.Equal(2, File.ReadAllLines(Path.Combine(dir, "started")).Length);
            // A status other than suspend or resume still returns true.
            Assert.True(service.Power(PowerBroadcastStatus.BatteryLow));
            Assert.Equal(3, Directory.GetFiles(eventLog, "*.log", SearchOption.AllDirectories).Length);
            // Stops the program it restarted, so it does not outlive the test.
            service.Stop();
        }
    }
}
