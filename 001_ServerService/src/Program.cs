/*
 * Starts the process as a Windows service and hands control to the service's lifecycle handlers.
 */
using System.ServiceProcess;

namespace ServerService
{
    static class Program
    {
        static void Main()
        {
            ServiceBase[] ServicesToRun;
            ServicesToRun = new ServiceBase[] 
            { 
                new Service() 
            };
            ServiceBase.Run(ServicesToRun);
        }
    }
}
