using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Animations;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    /// <summary>
    /// Draws a single 640×78 bar sprite from a resource and at a position both given by the caller.
    /// Visible reads and writes the sprite directly.
    /// </summary>
    public class GrayBar : Element
    {
        private Sprite _sprite;
        public GrayBar(Vector2D startPosition, string resource)
        {
            _sprite = new Sprite(resource, this);
            _sprite.Width = 640;
            _sprite.Height = 78;
            CurrentPosition = startPosition;
            Sprites.Add(_sprite);
        }

        public bool Visible
        {
            get { return _sprite.IsVisible; }
            set { _sprite.IsVisible = value; }
        }
    }
}
