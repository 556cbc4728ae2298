namespace Velvetra.Device.Engine.Notification
{
    /// <summary>
    /// This interface represents a manager that allows the operations of notifications
    /// </summary>
    public interface INotificationManager
    {
        void Push(string text);
        /// <summary>
        /// This overload adds an icon, passed as an int identifier.
        /// </summary>
        void Push(int icon, string text);
        void PushTileWithImage(string text, string imageUri);
        void StartTileService(string uri);
    }
}
