// Stand-in for the Windows service manager's record of each service: one file per service in the
// folder named by SERVICE_STATE_DIR, holding its start mode and status, such as "Auto Stopped".
using System.IO;

namespace System.ServiceProcess
{
    static class ServiceState
    {
        public static string FilePath(string name)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("SERVICE_STATE_DIR"), name);
        }

        /// <summary>The start mode and the status, or null when the service has no file.</summary>
        public static string[] Read(string name)
        {
            string path = FilePath(name);
            return File.Exists(path) ? File.ReadAllText(path).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries) : null;
        }

        public static void Write(string name, string startMode, ServiceControllerStatus status)
        {
            File.WriteAllText(FilePath(name), startMode + " " + status);
        }
    }
}
