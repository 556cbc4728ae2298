/*
 * Declares a keyed message store with observers registered per key and an explicit NotifyObservers
 * call. IObserver may return a value for each message it receives.
 */
namespace Velvetra.Device.Engine.Message
{
    public interface IMessageManager
    {
        void Send(string key, object obj);
        object Retrieve(string key);
        void NotifyObservers();
        void RegisterObserver(string key, IObserver observ);
    }
    public interface IObserver
    {
        object ReceiveMessage(string key, object obj);
    }
}
