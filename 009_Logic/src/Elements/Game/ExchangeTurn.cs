/*
 * Shows a centered banner that hides itself two seconds after being made visible. Callers show it
 * through Visible, and Update counts elapsed seconds only while the banner is visible.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class ExchangeTurn : UpdateableElement
    {
        private Sprite _sprite;
        private double _timeFade;

        public bool Visible
        {
            get { return this._sprite.IsVisible; }
            set { this._sprite.IsVisible = value; }
        }

        public ExchangeTurn()
        {
            this._sprite = new Sprite("03-002-03-009", this);
            this._sprite.Width = 458;
            this._sprite.Height = 69;
            this._sprite.IsVisible = false;
            // Positions the element rather than the sprite, centering the 458-wide image at y 175
            // on layer 4.
            base.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth/2) - (this._sprite.Width/2), 175, 4);
            base.Sprites.Add(this._sprite);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (this._sprite.IsVisible)
            {
                this._timeFade += elapsed.TotalSeconds;
                if (this._timeFade > 2)
                {
                    // The count restarts only when the banner times out. Hiding it early through
                    // Visible keeps the partial count for the next showing.
                    this._timeFade = 0;
                    this._sprite.IsVisible = false;
                }
            }
        }            
    }
}
