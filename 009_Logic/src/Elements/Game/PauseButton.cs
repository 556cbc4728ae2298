using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    /// <summary>
    /// Draws a 51×71 pause button at (1200, 20, depth 10). A click hides the button and flips
    /// EnablePause. Position exposes the sprite's own position object.
    /// </summary>
    public class PauseButton : UpdateableElement
    {
        Sprite _sprite;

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
        
        public bool EnablePause { get; set; }

        public Vector2D Position
        {
            get { return _sprite.CurrentPosition; }
            set {_sprite.CurrentPosition = value;}
        }

        public PauseButton()
        {
            _sprite = new Sprite("03-002-03-179", this);
            _sprite.Width = 51 ;
            _sprite.Height = 71;
            _sprite.OnClick += new Sprite.ClickEvent(_sprite_OnClick);
            _sprite.CurrentPosition = new Vector2D(1200, 20, 10);
            Sprites.Add(_sprite);
        }

        /// <summary>
        /// Each click hides the button. EnablePause toggles, so it stays on until the button is
        /// shown again and clicked a second time.
        /// </summary>
        private void _sprite_OnClick(object sender, EventArgs e)
        {
            Visible = false;
            EnablePause = !EnablePause;
        }
    }
}
