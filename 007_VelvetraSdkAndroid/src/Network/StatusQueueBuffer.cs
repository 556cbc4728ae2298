/*
 * The two states of a queue buffer entry: Pending (0) and Sending (1).
 */
namespace Velvetra.Device.Engine.Network
{
    public enum StatusQueueBuffer
    {
        Pending,        
        Sending
    }
}
