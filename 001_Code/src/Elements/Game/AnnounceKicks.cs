/*
 * Shows a 577 by 69 px announcement banner, centered horizontally at y 90, and hides it by itself
 * once it has been visible for more than four seconds.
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
    public class AnnounceKicks : UpdateableElement
    {
        private Sprite _sprite;
        private double _time;

        /// <summary>
        /// Setting this to true starts the timed display; Update does the hiding.
        /// </summary>
        public bool Visible
        {
            get { return _sprite.IsVisible; }
            set { _sprite.IsVisible = value; }
        }

        public AnnounceKicks()
        {
            _sprite = new Sprite("03-002-03-005", this);
            _sprite.Width = 577;
            _sprite.Height = 69;
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - 577) / 2, 90, 4);
            _sprite.IsVisible = false;
            
            Sprites.Add(_sprite);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (_sprite.IsVisible)
            {
                // The timer resets only when the timeout fires, so seconds counted before an
                // outside hide carry over to the next showing.
                _time += elapsed.TotalSeconds;
                if (_time > 4)
                {
                    _sprite.IsVisible = false;
                    _time = 0;
                }
            }
        }                    
    }
}  
