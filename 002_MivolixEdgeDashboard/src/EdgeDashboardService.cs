/*
 * Starts and checks a configured set of Windows services, acting only on those whose start mode,
 * read through WMI, is automatic. Both public methods filter the comma-separated names from
 * settings through that lookup, open a ServiceController for each match and close them all in a
 * finally block. Start launches stopped services in parallel, and WaitForRunning polls once a
 * second while any service is still starting. Program calls Start and then WaitForRunning to
 * confirm the outcome. Errors are written to Log and become a false result or are dropped, not
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceProcess;
using System.Management;
using System.Threading;

namespace Mivolix.EdgeDashboard
{
    class EdgeDashboardService
    {
        readonly string[] Services;

        public EdgeDashboardService()
        {
            // Names are split on commas without trimming, so any spaces around a comma stay part
            // of the name; the default setting yields two names.
            Services = Properties.Settings.Default.Services.Split(',');
        }

        public bool WaitForRunning(int milliseconds = -1)
        {
            // A name whose start-mode lookup fails yields null, which is not Automatic, so that
            // service is left out of every check below.
            List<ServiceController> list = Services
                .Where(service => GetServiceStartMode(service) == ServiceStartMode.Automatic)
                .Select(service => new ServiceController(service))
                .ToList();

            try
            {

                // With no automatic services there is nothing to wait for, so the check counts as
                // passed.
                if (list.Count == 0) return true;

                if (!list.Any(sc => sc.Status == ServiceControllerStatus.StartPending))
                {
                    // When nothing is starting, the answer is settled at once: any stopped or
                    // paused automatic service makes it false.
                    return list.All(sc => sc.Status == ServiceControllerStatus.Running);
                }

                DateTime start = DateTime.Now;
                while (list.Any(sc => sc.Status == ServiceControllerStatus.StartPending))
                {
                    // A negative timeout means wait without limit. With 60000, the loop breaks at
                    // the first check that finds more than 60 s elapsed, so the actual wait can
                    // run up to about a second longer.
                    if (0 <= milliseconds && milliseconds < (DateTime.Now - start).TotalMilliseconds) break;
                    Thread.Sleep(1000);
                    // ServiceController caches Status, so without Refresh the loop would keep
                    // seeing the first value it read.
                    list.ForEach(sc => sc.Refresh());
                }

                return list.All(sc => sc.Status == ServiceControllerStatus.Running);
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                if (e.InnerException != null) Log.Error(e.InnerException.ToString());
                return false;
            }
            finally
            {
                // Runs on every exit path, including the early returns above.
                list.ForEach(sc => sc.Close());
            }
        }

        public void Start()
        {
            List<ServiceController> list = Services
                .Where(service => GetServiceStartMode(service) == ServiceStartMode.Automatic)
                .Select(service => new ServiceController(service))
                .ToList();

            try
            {

                if (list.Count == 0) return;

                // PLINQ handles the services in parallel, so one long StopPending wait does not
                // delay the others. The inner catch logs a failure for one service and lets the
                // rest continue.
                list.AsParallel().ForAll(
                    sc =>
                    {
                        try
                        {
                            // Any other status, such as Running, StartPending or Paused, is left
                            // untouched.
                            switch (sc.Status)
                            {
                                case ServiceControllerStatus.Stopped:
                                    sc.Start();
                                    break;
                                case ServiceControllerStatus.StopPending:
                                    // Blocks without a timeout until the stop completes, so Start
                                    // is issued only on a fully stopped service.
                                    sc.WaitForStatus(ServiceControllerStatus.Stopped);
                                    sc.Start();
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Error(e.Message);
                            if (e.InnerException != null) Log.Error(e.InnerException.ToString());
                        }
                    });
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                if (e.InnerException != null) Log.Error(e.InnerException.ToString());
            }
            finally
            {
                list.ForEach(sc => sc.Close());
            }
        }

        /// <summary>
        /// Returns the start mode of the first Win32_Service match, or null when no service matches
        /// or the query throws.
        /// </summary>
        ServiceStartMode? GetServiceStartMode(string name)
        {
            // Backslashes and single quotes are escaped so the name stays inside the quoted WQL
            // literal. A null name becomes empty.
            string escapedName = (name ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");

            ManagementObjectSearcher ms = new ManagementObjectSearcher(
                string.Format("SELECT StartMode FROM Win32_Service WHERE Name = '{0}'", escapedName));

            ManagementObjectCollection mc = ms.Get();

            try
            {
                foreach (var mo in mc)
                {
                    using (mo)
                    {
                        switch (mo["StartMode"].ToString())
                        {
                            case "Auto":
                                return ServiceStartMode.Automatic;
                            case "Manual":
                                return ServiceStartMode.Manual;
                            // Every value other than "Auto" or "Manual" maps to Disabled.
                            default:
                                return ServiceStartMode.Disabled;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
                if (e.InnerException != null) Log.Error(e.InnerException.ToString());
            }
            finally
            {
                // Runs even after the return inside the loop, so the searcher and collection are
                // released on every path.
                mc.Dispose();
                ms.Dispose();
            }

            return null;
        }
    }
}
