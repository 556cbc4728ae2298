using System.Collections.Generic;

namespace Velvetra.Device.Engine.Shared
{
    /// <summary>
    /// Lines of debug text that the game page can show on screen.
    /// </summary>
    public class DebugManager
    {
        /// <summary>
        /// The one shared instance is created with the type. The list is never replaced, so callers
        /// add to it and clear it in place.
        /// </summary>
        private static readonly DebugManager _instance = new DebugManager();
        private readonly List<string> _debugLog = new List<string>();

        public static DebugManager Instance
        {
            get { return _instance; }
        }

        public List<string> DebugLog
        {
            get { return _debugLog; }
        }
    }
}
