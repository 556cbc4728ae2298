/*
 * BackgroundQueuePriority values are spaced 0, 5 and 9, and ConnectionQuality starts at Unknown.
 */
namespace Velvetra.Device.Engine.Network
{
    public enum BackgroundQueuePriority { Low = 0, Medium = 5, High = 9 };

    public enum ConnectionQuality { Unknown, Good, Bad }
}
