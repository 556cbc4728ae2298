/*
 * Shows the 458 by 69 px turn-change banner and hides it automatically once it has been visible
 * for more than two seconds.
 */
#region

using System;
using Velvetra.Device.Engine.Input;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class ExchangeTurn : UpdateableElement
    {
        private Sprite _sprite;
        private double _timeFade;

        public bool Visible
        {
            get { return _sprite.IsVisible; }
            set { _sprite.IsVisible = value; }
        }

        public ExchangeTurn()
        {
            _sprite = new Sprite("03-002-03-009", this);
            _sprite.Width = 458;
            _sprite.Height = 69;
            _sprite.IsVisible = false;
            // Sets the element's position, not the sprite's: horizontally centered (half the game
            // width minus 229 px), at y 175 and depth 4.
            CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth / 2) - (_sprite.Width / 2),175, 4);
            
            Sprites.Add(_sprite);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (_sprite.IsVisible)
            {
                // The timer resets only on timeout, so time counted before an outside hide carries
                // over to the next showing.
                _timeFade += elapsed.TotalSeconds;
                if (_timeFade > 2)
                {
                    _timeFade = 0;
                    _sprite.IsVisible = false;
                }
            }

        }
    }
}  
