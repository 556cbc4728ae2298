/*
 * Shows a 53×14 sprite at a fixed screen spot (590, 775, layer 4) that starts hidden. IsVisible
 * passes straight through to that sprite, so callers toggle it rather than adding or removing the
 * element.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    class TurnMessage : Element
    {
        private Sprite _sprite;

        /// <summary>
        /// Define se a sprite esta visivel ou não
        /// </summary>
        public bool IsVisible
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

        public TurnMessage(string resource)
        {
            _sprite = new Sprite(resource, this);
            CurrentPosition = new Vector2D(590, 775, 4);
            _sprite.Width = 53;
            _sprite.Height = 14;
            _sprite.IsVisible = false;

            Sprites.Add(_sprite);
        }


    }
}
