namespace TaskTrayApp
{
    /// <summary>
    /// The server's state as the tray shows it; ServerConnector maps the payload's type to it.
    /// </summary>
    public enum Types
    {
        Unconnected,
        Idle,
        Information,
        Warning,
        Error,
    }

    public delegate void NotifiedEventHandler(object sender, NotifiedEventArgs e);
}
