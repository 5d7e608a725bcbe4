/*
 * Keeps a single copy of the tray application running. Startup claims a named system mutex and
 * quits at once if another process already holds it; otherwise it creates the tray component and
 * stays alive until an explicit shutdown. Exit releases the mutex and disposes the component.
 */
using System;
using System.Threading;
using System.Windows;

namespace TaskTrayApp
{
    public partial class App : Application
    {
        private NotifyIconWrapper _component;
        private static Mutex _mutex;

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                _mutex = new System.Threading.Mutex(false, "MivolixControlDashboard-{96043B55-61B6-4504-9AF3-FF35CC25A55B}");
                // A zero timeout makes this a non-blocking test; false means another process
                // already owns the mutex.
                if (!_mutex.WaitOne(0, false))
                {
                    _mutex.Close();
                    _mutex = null;
                    Shutdown();
                    return;
                }

                base.OnStartup(e);

                // Without this, the application would exit as soon as its last window closes.
                ShutdownMode = ShutdownMode.OnExplicitShutdown;
                _component = new NotifyIconWrapper();
            }
            catch (Exception)
            {
                Shutdown();
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            if (_mutex != null)
            {
                _mutex.ReleaseMutex();
                _mutex.Close();
                _mutex = null;
            }

            if (_component != null)
            {
                _component.Dispose();
                _component = null;
            }

            base.OnExit(e);
        }
    }
}
