/*
 * Chat connection states. None is -1, below Connecting through Closed, which are numbered 0 to 3.
 */
namespace Velvetra.Device.Engine.Chat.Model
{
	public enum ChatStatus
	{
        None = -1,
        Connecting = 0,
        Open = 1,
        Closing = 2,
        Closed = 3
	}
}
