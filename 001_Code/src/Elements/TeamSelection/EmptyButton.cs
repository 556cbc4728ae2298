/*
 * An element with one image sprite, sized and placed like CountryButton's glow. Visible reads and
 * writes the sprite's visibility directly, so changes apply without waiting for an Update.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection
{
    public class EmptyButton : Element
    {
        private Sprite _sprite;

        public bool Visible 
        {
            get
            {
                return _sprite.IsVisible;
            }
            set
            {
                _sprite.IsVisible = value;
            }
        }


        public EmptyButton()
        {
            _sprite = new Sprite("03-002-03-168", this);
            _sprite.Width = 531;
            _sprite.Height = 495;
            _sprite.CurrentPosition = new Vector2D(-60, 60);
            base.Sprites.Add(_sprite);
        }
    }
}
