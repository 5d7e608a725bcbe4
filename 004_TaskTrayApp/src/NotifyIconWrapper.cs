using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Threading;
namespace TaskTrayApp
{
    /// <summary>
    /// The tray icon and its menu. It shows the server's state from the ServerConnector's events,
    /// opens the import/export window and exits the app; at start it has the services checked and
    /// started.
    /// </summary>
    public class NotifyIconWrapper : Component
    {
        private readonly NotifyIcon _notifyIcon;
        private readonly ServerConnector _connector;
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;
        private ImportExport _importExport;

        public NotifyIconWrapper()
        {
            var menu = new ContextMenuStrip();
            menu.Items.Add(Properties.Resources.tray_menu_importExport, null, (sender, e) => OpenImportExport());
            menu.Items.Add(Properties.Resources.tray_menu_exit, null, (sender, e) => System.Windows.Application.Current.Shutdown());
            _notifyIcon = new NotifyIcon
            {
                Icon = SystemIcons.Application,
                ContextMenuStrip = menu,
                Visible = true,
            };
            ShowState(Types.Unconnected);

            // The connector raises its events on the socket's thread; the tray is changed on the
            // UI thread.
            _connector = new ServerConnector();
            NotifiedEventHandler showState = (sender, e) => _dispatcher.BeginInvoke((Action)(() => ShowState(e.Type)));
            _connector.Connected += showState;
            _connector.Notified += showState;
            _connector.ServerExited += (sender, e) => _dispatcher.BeginInvoke((Action)(() => ShowState(Types.Unconnected)));
            _connector.UnsupportedRip += (sender, e) => _dispatcher.BeginInvoke((Action)(() =>
                _notifyIcon.ShowBalloonTip(10000, Properties.Resources.common_common_notice, Properties.Resources.tray_message_unsupportedRip, ToolTipIcon.Warning)));

            // The helper waits for the services, so it runs off the UI thread.
            Task.Run(() =>
            {
                var controller = new EdgeDashboardServiceController();
                if (!controller.CheckRunning())
                {
                    controller.StartService();
                }
            });
        }

        private void ShowState(Types type)
        {
            _notifyIcon.Text = Properties.Resources.ResourceManager.GetString("tray_status_" + type);
        }

        /// <summary>
        /// One window at a time: a second request brings the open one forward.
        /// </summary>
        private void OpenImportExport()
        {
            if (_importExport != null)
            {
                _importExport.Activate();
                return;
            }
            _importExport = new ImportExport();
            _importExport.Closed += (sender, e) => _importExport = null;
            _importExport.Show();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _connector.Dispose();
                _notifyIcon.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
