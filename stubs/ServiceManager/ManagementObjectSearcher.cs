// Stand-in for System.Management's WMI query, answering "SELECT StartMode FROM Win32_Service
// WHERE Name = '...'" from the state files of ServiceState: only what ServiceHelper calls. They
// hold nothing to release, so Dispose does nothing.
using System.Collections.Generic;
using System.ServiceProcess;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher : IDisposable
    {
        readonly string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(query);
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Runs the query when it is enumerated, as WMI does.</summary>
    public class ManagementObjectCollection : IEnumerable<ManagementBaseObject>, IDisposable
    {
        readonly string query;

        internal ManagementObjectCollection(string query)
        {
            this.query = query;
        }

        public IEnumerator<ManagementBaseObject> GetEnumerator()
        {
            Match match = Regex.Match(query, @"WHERE Name = '((?:[^'\\]|\\.)*)'");
            // Undoes the escapes of a WQL string: \\ and \'.
            string[] state = match.Success ? ServiceState.Read(Regex.Replace(match.Groups[1].Value, @"\\(.)", "$1")) : null;
            if (state != null)
            {
                yield return new ManagementBaseObject(state[0]);
            }
        }

        Collections.IEnumerator Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Dispose()
        {
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        readonly string startMode;

        internal ManagementBaseObject(string startMode)
        {
            this.startMode = startMode;
        }

        public object this[string propertyName]
        {
            get { return propertyName == "StartMode" ? startMode : null; }
        }

        public void Dispose()
        {
        }
    }
}
