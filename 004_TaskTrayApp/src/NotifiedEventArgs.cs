/*
 * Carries one Types value along with a notification event.
 */
namespace TaskTrayApp
{
    public class NotifiedEventArgs : System.EventArgs
    {
        public NotifiedEventArgs(Types type)
        {
            Type = type;
        }
        public Types Type { get; set; }
    }
}
