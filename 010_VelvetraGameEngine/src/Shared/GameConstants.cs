/*
 * Holds process-wide settings as static, assignable properties that the host sets and engine code
 * reads. Until they are assigned, numbers read as 0, strings as null and flags as false.
 */
namespace Velvetra.Game.Engine.Shared {
    public static class GameConstants {
        /// <summary>
        /// AnimationIntro reads this when it is constructed. If it is still 0 at that point, the
        /// intro's X becomes 0 - 150 = -150.
        /// </summary>
        public static int DefaultGameWidth { get; set; }
        public static int DefaultGameHeight { get; set; }
        public static string SquareTile { get; set; }
        public static string LargeTile { get; set; }
        public static string ProductName { get; set; }
        public static string ProductDescription { get; set; }
        public static string ShareText { get; set; }
        public static bool UsesBundle { get; set; }
        public static string BundleURI { get; set; }
        public static string DefaultColor { get; set; }
        public static string SnapResource { get; set; }
        /// <summary>
        /// The getter returns the same fixed text on every read, and unlike the other members it
        /// has no setter.
        /// </summary>
        public static string DefaultErrorMessage
        {
            get { return "An error ocurred trying to reach the server. Please check your internet connection and try again later"; }
        }
        public static bool ShowPauseButton { get; set; }
        public static bool IsBundleLocal { get; set; }
        public static bool UseWidthScaleFix { get; set; }
        public static string PrivacyPolicy { get; set; }
        public static bool DontUseIntro { get; set; }
        public static bool ReadyToLoadAssets { get; set; }
    }
}
