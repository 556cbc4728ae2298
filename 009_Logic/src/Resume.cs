/*
 * Provides a hidden, centered button whose click sets the ResumeGame flag. Clicks reach the
 * sprite's handler through the element's Click, which this class passes straight to the base.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class Resume : Element
    {

        #region Private fields

        private Sprite _sprite;        
        
        #endregion

        #region Properties

        public bool ResumeGame { get; set; }

        #endregion

        #region Constructors       
        
        public Resume()
        {
            this._sprite = new Sprite("03-002-03-180", this);
            this._sprite.Width = 326;
            this._sprite.Height = 96;
            this._sprite.IsVisible = false;
            this._sprite.OnClick += new Sprite.ClickEvent(this._sprite_OnClick);
            // Centered horizontally. Vertically it sits 100 units below the top of a 467-tall
            // block centered in the game height, on layer 10.
            this._sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth -this._sprite.Width)/2, ((GameConstants.DefaultGameHeight -467) /2) + 100,10);
            
            base.Sprites.Add(this._sprite);
        }

        #endregion

        #region Events

        private void _sprite_OnClick(object sender, EventArgs e)
        {
            // Once set, the flag stays true, since nothing in this class clears it.
            this.ResumeGame = true;
        }

        #endregion

        #region Input

        public override void Click(Vector2D position)
        {
            base.Click(position);
        }
        #endregion
    }
}
