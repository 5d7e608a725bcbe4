/*
 * Runs one configured program as a child process for the lifetime of a Windows service, restarting
 * it whenever it exits. Run reads the app settings, copies AppEnvironment into this process's
 * environment, starts the child with redirected stdin and hooks Exited, whose handler disposes the
 * old process and calls Run again. OnStop unhooks Exited before shutting the child down with the
 * exit command, the text "exit", a Ctrl-C and finally Kill. _process is the shared state, and null
 * means no child is running. When AppIsRebootOnSuspend is true, a suspend stops the child and a
 * resume starts a new one.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.ServiceProcess;

namespace ServerService
{
    public partial class Service : ServiceBase
    {
        /// <summary>
        /// Milliseconds OnStop waits for the child to exit after the shutdown signals, here 10
        /// seconds, before killing it.
        /// </summary>
        private static readonly int ProcessExitTimeout = 10000;
        private Process _process;
        /// <summary>
        /// Set on every Run from AppIsRebootOnSuspend; TryParse leaves it false when the setting is
        /// missing or not a boolean.
        /// </summary>
        private bool isRebootOnSuspend;
        private string exitCommand;
        internal const int CTRL_C_EVENT = 0;

        [DllImport("kernel32.dll")]
        internal static extern bool GenerateConsoleCtrlEvent(uint dwCtrlEvent, uint dwProcessGroupId);

        [DllImport("kernel32.dll", SetLastError = true)]
        internal static extern bool AttachConsole(uint dwProcessId);

        [DllImport("kernel32.dll", ExactSpelling = true, SetLastError = true)]
        internal static extern bool FreeConsole();

        // Delegate type to be used as the Handler Routine for SCCH
        private delegate bool ConsoleCtrlDelegate(uint CtrlType);
 
        [DllImport("kernel32.dll")]
        private static extern bool SetConsoleCtrlHandler(ConsoleCtrlDelegate HandlerRoutine, bool Add);
 

        public Service()
        {
            InitializeComponent();
            CanHandlePowerEvent = true;
            CanStop = true;
            // Makes relative paths resolve against the executable's folder rather than the
            // directory the service process inherited.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
        }

        protected override void OnStart(string[] args)
        {
            Run();
            base.OnStart(args);
        }

        protected override void OnStop()
        {
            // A suspend has already stopped the program when no resume followed it.
            if (_process == null)
            {
                return;
            }

            // Unhooked first; otherwise the exit caused below would run _process_Exited and start
            // a new child.
            _process.Exited -= _process_Exited;

            // Sent before the Ctrl-C so a program that accepts a quit command can end itself;
            // skipped when AppExitCommand is unset or empty.
            if (!string.IsNullOrEmpty(exitCommand))
            {
                SendCommand(exitCommand);
            }
            
            SendCtrlCEvent();

            _process.StandardInput.Close();
            // If the child is still running after ProcessExitTimeout, it is killed rather than
            // left behind.
            if (!_process.WaitForExit(ProcessExitTimeout))
            {
                _process.Kill();
            }
            _process.Dispose();
            // Null marks that no child runs, which a later OnStop, for example a service stop
            // after a suspend, checks before doing anything.
            _process = null;
            base.OnStop();
        }

        protected override bool OnPowerEvent(PowerBroadcastStatus powerStatus)
        {
            switch (powerStatus)
            {
                case PowerBroadcastStatus.ResumeSuspend:
                    if (isRebootOnSuspend)
                    {
                        Run();
                    }
                    break;
                case PowerBroadcastStatus.Suspend:
                    if (isRebootOnSuspend)
                    {
                        // Stops the child without stopping the service; with isRebootOnSuspend
                        // set, ResumeSuspend then starts a fresh one through Run.
                        this.OnStop();
                    }
                    break;
                case PowerBroadcastStatus.QuerySuspend:
                case PowerBroadcastStatus.QuerySuspendFailed:
                case PowerBroadcastStatus.ResumeAutomatic:
                case PowerBroadcastStatus.ResumeCritical:
                case PowerBroadcastStatus.PowerStatusChange:
                case PowerBroadcastStatus.OemEvent:
                case PowerBroadcastStatus.BatteryLow:
                default:
                    break;
            }
            // Every power event is logged with the current time, whatever its status.
            EventLog.WriteEntry(string.Format("OnPowerEvent: {0} {1}", DateTime.Now, powerStatus));
            return base.OnPowerEvent(powerStatus);
        }

        /// <summary>
        /// Tries two signals in turn: the text "exit" on stdin, then a Ctrl-C through the child's
        /// console; if AttachConsole fails, only the text is sent and OnStop relies on its timeout
        /// and Kill.
        /// </summary>
        private void SendCtrlCEvent()
        {
            if (_process == null)
            {
                return;
            }
            _process.StandardInput.Write("exit");
            _process.StandardInput.Flush();
            _process.StandardInput.Close();
 
            // Attach to the console of the child process.
            if (AttachConsole((uint)_process.Id))
            {
                // Disable Ctrl-C handling for our program
                SetConsoleCtrlHandler(null, true);                
                try
                {
                    // Process group 0 sends the event to every process on the attached console,
                    // the child included, while the null handler set above makes this process
                    // ignore it.
                    GenerateConsoleCtrlEvent(Service.CTRL_C_EVENT, 0); 
                }
                finally
                {
                    // Must not exit without performing cleanup
                    FreeConsole();
 
                    // Re-enable default Ctrl-C handling
                    SetConsoleCtrlHandler(null, false);
                }
            }
        }

        private void SendCommand(string in_command)
        {
            if (_process == null)
            {
                return;
            }

            // A line of its own, so a program that reads line by line doesn't join it to the
            // "exit" that follows.
            _process.StandardInput.WriteLine(in_command);
            _process.StandardInput.Flush();
        }

        private void Run()
        {
            // Read on each start, including restarts from _process_Exited and ResumeSuspend; a
            // missing key gives null.
            string appdirectory = ConfigurationManager.AppSettings["AppDirectory"];
            string parameters = ConfigurationManager.AppSettings["AppParameters"];
            string application = ConfigurationManager.AppSettings["Application"];
            string environment = ConfigurationManager.AppSettings["AppEnvironment"];
            string strIsRebootOnSuspend = ConfigurationManager.AppSettings["AppIsRebootOnSuspend"];
            exitCommand = ConfigurationManager.AppSettings["AppExitCommand"];
            Boolean.TryParse(strIsRebootOnSuspend, out isRebootOnSuspend);

            // AppEnvironment holds pairs like "A=1;B=2"; empty entries from a trailing ';' are
            // skipped, and a missing setting sets nothing.
            var propertyItems = (environment ?? string.Empty).Split(';').Where(o => !string.IsNullOrEmpty(o));
            foreach (string propertyItem in propertyItems)
            {
                // "A=1=2" splits into three parts and sets A to "1"; an entry without '=' is
                // skipped.
                var keyValue = propertyItem.Split('=');
                if (keyValue.Length >= 2)
                {
                    // Set on this service process so the child started below inherits it, since
                    // StartInfo sets no environment of its own.
                    System.Environment.SetEnvironmentVariable(keyValue[0], keyValue[1], EnvironmentVariableTarget.Process);
                }
            }
            
            // Only stdin is redirected, which SendCommand and SendCtrlCEvent write to;
            // EnableRaisingEvents is needed for Exited to fire.
            _process = new Process
                           {
                               StartInfo =
                                   new ProcessStartInfo
                                       {
                                           FileName = application,
                                           Arguments = parameters,
                                           UseShellExecute = false,
                                           WorkingDirectory = appdirectory,
                                           CreateNoWindow = true,
                                           RedirectStandardInput = true
                                       },
                               EnableRaisingEvents = true
                           };
            _process.Exited += _process_Exited;
            _process.Start();
        }

        private void _process_Exited(object sender, EventArgs e)
        {
            // The exited program's handles are released before the next one starts.
            ((Process)sender).Dispose();
            // Restarts the program whenever it exits on its own; a requested stop does not restart
            // it because OnStop unhooks this handler first.
            Run();
        }
    }
}
