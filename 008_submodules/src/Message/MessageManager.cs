using Velvetra.Device.Engine.Message;

namespace Velvetra.Device.Engine.Unity.Message
{
    public partial class MessageManager : IMessageManager
    {
    }
}
