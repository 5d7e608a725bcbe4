// Stand-in for System.ServiceProcess's ServiceController, working on the state files of
// ServiceState: only what ServiceHelper calls.
using System.Threading;

namespace System.ServiceProcess
{
    public enum ServiceControllerStatus
    {
        Stopped = 1,
        StartPending = 2,
        StopPending = 3,
        Running = 4,
        ContinuePending = 5,
        PausePending = 6,
        Paused = 7,
    }

    public enum ServiceStartMode
    {
        Boot = 0,
        System = 1,
        Automatic = 2,
        Manual = 3,
        Disabled = 4,
    }

    public class ServiceController
    {
        readonly string name;
        ServiceControllerStatus? status;

        public ServiceController(string name)
        {
            this.name = name;
        }

        /// <summary>Read once and kept until Refresh, as the real controller does.</summary>
        public ServiceControllerStatus Status
        {
            get
            {
                if (status == null) Refresh();
                return status.Value;
            }
        }

        public void Refresh()
        {
            status = (ServiceControllerStatus)Enum.Parse(typeof(ServiceControllerStatus), State()[1]);
        }

        public void Start()
        {
            string[] state = State();
            if (state[1] != ServiceControllerStatus.Stopped.ToString())
            {
                throw new InvalidOperationException($"Cannot start service {name} on computer '.'.");
            }
            // Goes straight to Running in this stub, whereas the real Start only sends a start
            // request and the service passes through StartPending first.
            ServiceState.Write(name, state[0], ServiceControllerStatus.Running);
            status = null;
        }

        public void WaitForStatus(ServiceControllerStatus desiredStatus)
        {
            for (Refresh(); Status != desiredStatus; Refresh())
            {
                Thread.Sleep(250);
            }
        }

        public void Close()
        {
        }

        string[] State()
        {
            string[] state = ServiceState.Read(name);
            if (state == null)
            {
                throw new InvalidOperationException($"Service {name} was not found on computer '.'.");
            }
            return state;
        }
    }
}
