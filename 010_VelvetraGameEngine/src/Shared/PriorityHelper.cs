namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// Z values of buttons and of modal layers (above the gameplay layers).
    /// </summary>
    public static class PriorityHelper
    {
        public const int ButtonPriority = 5;
        /// <summary>
        /// Modal layers such as MessageBox add small offsets to this value.
        /// </summary>
        public const int BackgroundNoScrollPriority = 30;
    }
}
