/*
 * Shows a banner near the top of the screen for about four seconds. Callers show it through
 * Visible. Update counts time only while the banner is visible and hides it once the count passes
 * 4 seconds.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class AnnounceKicks : UpdateableElement
    {
        private Sprite _sprite;
        private double _time;

        public bool Visible
        {
            get { return this._sprite.IsVisible; }
            set { this._sprite.IsVisible = value; }
        }

        public AnnounceKicks()
        {
            this._sprite = new Sprite("03-002-03-005", this);
            this._sprite.Width = 577;
            this._sprite.Height = 69;
            // Centered horizontally using the 577 width, at y 90 on layer 4.
            this._sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - 577)/2, 90, 4);
            this._sprite.IsVisible = false;
            base.Sprites.Add(this._sprite);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (this._sprite.IsVisible)
            {
                this._time += elapsed.TotalSeconds;
                // The timer is reset only here. Hiding the banner through Visible before the limit
                // keeps the partial count, so the next showing ends sooner by that amount.
                if(this._time >4)
                {
                    this._sprite.IsVisible = false;
                    this._time = 0;
                }
            }
        }
            
    }
}
