using System.Collections.Generic;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// A scrolling list of sprites, drawn and scrolled by the page (touch scrolls the scene's first).
    /// </summary>
    public class ScrollSprite : Sprite
    {
        public ScrollSprite(string resource, Element parent) : base(resource, parent)
        {
            // The VScroll type makes GamePage draw this sprite through RenderVerticalScroll.
            Type = SpriteType.VScroll;
            ScrollSprites = new List<Sprite>();
            ScrollPosition = new Vector2D();
        }

        public List<Sprite> ScrollSprites { get; private set; }
        /// <summary>
        /// Written each frame by GamePage from touch and the GUI scroll view, and kept between 0
        /// and ScrollSize minus BeginScrollPosition.
        /// </summary>
        public Vector2D ScrollPosition { get; set; }
        public Rectangle ScrollSize { get; set; }
        public Rectangle BeginScrollPosition { get; set; }
        /// <summary>
        /// Sets the bottom padding of the vertical scrollbar in the page's scroll skin.
        /// </summary>
        public int Paddding { get; set; }
    }
}
