using System.Collections.Generic;

namespace Velvetra.Game.Engine.Shared.Interfaces
{
    /// <summary>
    /// The host page that runs the game (GamePage in Unity).
    /// </summary>
    public interface IGamePage
    {
        void SendToStore(string link);
        void OpenBrowser(string link);
        /// <summary>
        /// Names the sprite by its element's Name and its own Name.
        /// </summary>
        void RemoveSprite(string elementName, string spriteName, List<string> resources);
    }
}
