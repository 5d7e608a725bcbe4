/*
 * Connects to a Socket.IO server at the configured URL and query string and turns its messages
 * into .NET events. State messages carry JSON with a numeric type, which is mapped to a Types
 * value before Connected or Notified is raised. Exit and unsupported messages raise plain events.
 * Disposing closes the socket once.
 */
using Newtonsoft.Json;
using Quobject.SocketIoClientDotNet.Client;
using System;
namespace TaskTrayApp
{
    class ServerConnector : IDisposable
    {
        public event NotifiedEventHandler Connected;
        public event NotifiedEventHandler Notified;
        public event EventHandler ServerExited;
        public event EventHandler UnsupportedRip;

        private Socket socket;
        private bool disposed = false;

        private IO.Options options = new IO.Options();

        public ServerConnector()
        {
            options.QueryString = Properties.Settings.Default.Query;
            socket = IO.Socket(Properties.Settings.Default.ServerUrl, options);

            // The plain connect event is ignored; a connection is reported only when the server
            // sends ServerConnected.
            socket.On(Socket.EVENT_CONNECT, () =>
            {
                // no operation..
            });

            socket.On("ServerConnected", (property) =>
            {
                RaiseNotifyEvent(Connected, property);
            });
            socket.On("ServerStateChanged", (property) =>
            {
                RaiseNotifyEvent(Notified, property);
            });

            socket.On("ServerExited", () =>
            {
                ServerExited(this, new EventArgs());
            });

            socket.On("UnsupportedRip", () =>
            {
                UnsupportedRip(this, new EventArgs());
            });
        }
        /// <summary>
        /// The finalizer path also closes the socket, so a connector that is never disposed still
        /// closes it when it is collected.
        /// </summary>
        ~ServerConnector()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any repeat call to Dispose do nothing.
            if (disposed)
            {
                return;
            }
            if (socket != null)
            {
                socket.Close();
                socket = null;
            }
            disposed = true;
        }

        private void RaiseNotifyEvent(NotifiedEventHandler handler, object property)
        {
            // The payload is turned back into text and parsed only for its "type" field; for
            // example, {"type":20} gives Warning. Codes other than 0, 1, 10, 20 and 30 raise no
            // event.
            var data = JsonConvert.DeserializeObject<NotificationProperty>(Convert.ToString(property));
            NotifiedEventArgs e = null;
            switch (data.Type)
            {
                case 0:
                    e = new NotifiedEventArgs(Types.Unconnected);
                    break;
                case 1:
                    e = new NotifiedEventArgs(Types.Idle);
                    break;
                case 10:
                    e = new NotifiedEventArgs(Types.Information);
                    break;
                case 20:
                    e = new NotifiedEventArgs(Types.Warning);
                    break;
                case 30:
                    e = new NotifiedEventArgs(Types.Error);
                    break;
            }
            if (e != null)
            {
                handler(this, e);
            }
        }

        private class NotificationProperty
        {
            [JsonProperty("type")]
            public int Type { get; set; }
        }
    }
}
