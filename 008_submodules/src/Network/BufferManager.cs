/*
 * Satisfies IBufferManager with no behaviour: both URL methods return immediately, and the two
 * events exist only to complete the interface.
 */
namespace Velvetra.Device.Engine.Unity.Network
{
    public partial class BufferManager : Engine.Network.IBufferManager
    {
        #region IBufferManager Members

        public void RemoveUrlFromBuffer(string url)
        {
        }

        public void RegisterUrl(string url)
        {
        }

        public event Engine.Network.ReadFileCompleted OnReadFileCompleted;

        public event Engine.Network.ReadFileCompleted OnGetBufferCompleted;

        #endregion
    }
}
