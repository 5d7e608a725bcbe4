using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Runs the built ServerService under mono-service, as its README does, with a config of the
    /// test's own that starts a small script. The dotnet test command preloads the kernel32
    /// stand-in, and the service inherits it.
    /// </summary>
    public class ServerServiceTests : IDisposable
    {
        // Records each start, everything its input brings, and SIGINT, after which it reads what
        // is left of its input before it exits. It is node, as the
        // product's server is, since a shell can't trap SIGINT when it was ignored at its start.
        internal const string Program = "const fs = require('fs');\n" +
            "fs.appendFileSync('started', `${process.pid} ${process.cwd()} ${process.argv[2]} ${process.env.TEST_VAR}\\n`);\n" +
            "process.stdin.on('data', (data) => fs.appendFileSync('stopped', data));\n" +
            "process.on('SIGINT', () => { fs.appendFileSync('signals', 'SIGINT'); setTimeout(() => process.exit(), 200); });\n" +
            "setInterval(() => {}, 1000);\n";
        // Ignores its input and SIGINT.
        const string Stubborn = "require('fs').appendFileSync('started', `${process.pid}\\n`);\n" +
            "process.on('SIGINT', () => {});\n" +
            "setInterval(() => {}, 1000);\n";

        readonly string dir = Path.Combine(Path.GetTempPath(), "service-" + Guid.NewGuid().ToString("N"));

        void Start(string script, string environment = "<add key='AppEnvironment' value='TEST_VAR=from-config;' />")
        {
            Directory.CreateDirectory(dir);
            File.Copy(Exe.Path("ServerService.exe"), Path.Combine(dir, "ServerService.exe"));
            File.WriteAllText(Path.Combine(dir, "program.js"), script);
            File.WriteAllText(Path.Combine(dir, "ServerService.exe.config"),
                "<configuration><appSettings>" +
                "<add key='Application' value='node' /><add key='AppParameters' value='program.js first-arg' />" +
                $"<add key='AppDirectory' value='{dir}' />{environment}" +
                "<add key='AppIsRebootOnSuspend' value='false' /><add key='AppExitCommand' value='exit' />" +
                "</appSettings></configuration>");
            // mono-service goes to the background and keeps its pid in the lock file until it ends.
            Process.Start(new ProcessStartInfo("mono-service", $"-l:{dir}/lock ServerService.exe") { WorkingDirectory = dir, UseShellExecute = false }).WaitForExit();
            WaitFor(() => Started().Length == 1);
        }

        string[] Started() => File.Exists(Path.Combine(dir, "started")) ? File.ReadAllLines(Path.Combine(dir, "started")) : new string[0];

        int Pid(int start) => int.Parse(Started()[start].Split(' ')[0]);

        // A process that has exited but is not reaped yet still has a /proc entry, in state Z.
        static bool Alive(int pid) => File.Exists($"/proc/{pid}/stat") && !File.ReadAllText($"/proc/{pid}/stat").Contains(") Z ");

        static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < end) Thread.Sleep(100);
            Assert.True(condition());
        }

        bool ServiceEnded() => !File.Exists(Path.Combine(dir, "lock"));

        void Stop(string signal = "-TERM")
        {
            // SIGTERM to the pid in the lock file is how mono-service is told to stop.
            Process.Start("kill", signal + " " + File.ReadAllText(Path.Combine(dir, "lock")).Trim()).WaitForExit();
        }

        public void Dispose()
        {
            if (!ServiceEnded()) Stop("-9");
            foreach (var line in Started()) Process.Start("kill", "-9 " + line.Split(' ')[0]).WaitForExit();
        }

        [Fact]
        public void StartsTheProgramAsConfigured()
        {
            Start(Program);
            Assert.Equal($"{Pid(0)} {dir} first-arg from-config", Started()[0]);
            Stop();
        }

        [Fact]
        public void StartsTheProgramWithoutAppEnvironment()
        {
            Start(Program, "");
            Assert.Equal($"{Pid(0)} {dir} first-arg undefined", Started()[0]);
            Stop();
        }

        [Fact]
        public void StartsTheProgramAgainWhenItExits()
        {
            Start(Program);
            Process.Start("kill", "-9 " + Pid(0)).WaitForExit();
            WaitFor(() => Started().Length == 2);
            Assert.True(Alive(Pid(1)));
            Stop();
        }

        [Fact]
        public void StopAsksTheProgramToExit()
        {
            Start(Program);
            Stop();
            WaitFor(ServiceEnded, 5);
            Assert.False(Alive(Pid(0)));
            Assert.Equal("exit" + Environment.NewLine + "exit", File.ReadAllText(Path.Combine(dir, "stopped")));
            Assert.Equal("SIGINT", File.ReadAllText(Path.Combine(dir, "signals")));
            Assert.Single(Started());
        }

        [Fact]
        public void StopKillsAProgramThatIgnoresItAfterTenSeconds()
        {
            Start(Stubborn);
            Stop();
            Thread.Sleep(5000);
            Assert.True(Alive(Pid(0)));
            WaitFor(() => !Alive(Pid(0)), 10);
            WaitFor(ServiceEnded, 5);
            Assert.Single(Started());
        }
    }
}
