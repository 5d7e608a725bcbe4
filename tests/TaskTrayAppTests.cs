/*
 * Tests the tray app's server connector and service controller with no WPF. A Node server is
 * started on a free port, and the events the connector raises are collected through a blocking
 * queue. The controller is pointed at the built helper and run over the same state files
 * ServiceHelperTests writes.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using TaskTrayApp;
using Xunit;
using Settings = TaskTrayApp.Properties.Settings;

namespace Tests
{
    /// <summary>
    /// TaskTrayApp's tray parts that need no WPF: the connector against the stand-in server, and
    /// the service controller against the built ServiceHelper and the service manager stand-in.
    /// </summary>
    [Collection("service state")]
    public class TaskTrayAppTests
    {
        /// <summary>
        /// Four levels up from the test output folder is the stubs/server folder that holds
        /// server.js.
        /// </summary>
        static readonly string ServerDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../stubs/server"));

        [Fact]
        public void ConnectorRaisesTheServersEvents()
        {
            // Binding port 0 lets the OS pick a free port; the listener is stopped at once so the
            // Node server can bind it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var info = new ProcessStartInfo("node", "server.js") { WorkingDirectory = ServerDir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true };
            info.EnvironmentVariables["PORT"] = port.ToString();
            using (var server = Process.Start(info))
            {
                // Blocks until the server writes its first line, so the connector is not created
                // before the server listens.
                server.StandardOutput.ReadLine();
                // Set before the connector is created, so that connector uses this port.
                Settings.Default["ServerUrl"] = $"http://127.0.0.1:{port}";
                // Handlers may run on other threads; the blocking queue hands each event to the
                // test in order.
                var events = new BlockingCollection<string>();
                using (var connector = new ServerConnector())
                {
                    connector.Connected += (sender, e) => events.Add("Connected " + e.Type);
                    connector.Notified += (sender, e) => events.Add("Notified " + e.Type);
                    connector.ServerExited += (sender, e) => events.Add("ServerExited");
                    connector.UnsupportedRip += (sender, e) => events.Add("UnsupportedRip");
                    Assert.Equal("Connected Idle", Next(events));

                    new WebClient().DownloadString($"http://127.0.0.1:{port}/state?type=30");
                    Assert.Equal("Notified Error", Next(events));
                    new WebClient().DownloadString($"http://127.0.0.1:{port}/rip");
                    Assert.Equal("UnsupportedRip", Next(events));

                    // Flush is needed because the redirected input is buffered and "exit" has no
                    // newline.
                    server.StandardInput.Write("exit");
                    server.StandardInput.Flush();
                    Assert.Equal("ServerExited", Next(events));
                }
                // The connector has already been disposed here; the server must then exit within
                // five seconds.
                Assert.True(server.WaitForExit(5000));
            }
        }

        static string Next(BlockingCollection<string> events)
        {
            // Waits up to ten seconds, so a missing event fails the test instead of hanging it.
            Assert.True(events.TryTake(out string next, 10000), "no event came");
            return next;
        }

        [Fact]
        public void ControllerChecksAndStartsTheServicesWithServiceHelper()
        {
            ServiceHelperTests.StateDir();
            // Points the controller at the built helper, the same one ServiceHelperTests runs.
            Settings.Default["ServiceHelperPath"] = Exe.Path("ServiceHelper.exe");
            ServiceHelperTests.Set("MivolixEdgeDashboard", "Auto Running");
            ServiceHelperTests.Set("DFAgencyService", "Auto Running");
            var controller = new EdgeDashboardServiceController();
            Assert.True(controller.CheckRunning());

            ServiceHelperTests.Set("DFAgencyService", "Auto Stopped");
            Assert.False(controller.CheckRunning());
            // Expected to start the stopped service through --start, which the next check then
            // sees as running.
            Assert.True(controller.StartService());
            Assert.True(controller.CheckRunning());
        }
    }
}
