namespace Velvetra.Book.Engine.Shared.Elements
{
    /// <summary>
    /// What the reader does, by the state of the NavigationControl: with the text bar open the reader reads the text.
    /// </summary>
    public static class NavigationState
    {
        /// <summary>
        /// Same value as NavigationControl.State.OPEN, so either name compares equal.
        /// </summary>
        public const NavigationControl.State READ_TO_MYSELF = NavigationControl.State.OPEN;
    }
}
