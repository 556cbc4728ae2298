/*
 * Shows a clickable pause button near the top-right of the screen. Clicking it hides the button
 * and flips EnablePause, which other code reads to pause or resume the game.
 */
#region Using Directives

using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class PauseButton : UpdateableElement
    {
        #region [ Fields ]
        private Sprite _sprite;
        #endregion

        #region [ Public properties ]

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

        /// <summary>
        /// Flipped on each click; it has no effect by itself and is only read by outside code.
        /// </summary>
        public bool EnablePause { get; set; }

        /// <summary>
        /// Reads and writes the sprite's position directly, so moving the button does not move the
        /// element's own position.
        /// </summary>
        public Vector2D Position
        {
            get
            {
                return _sprite.CurrentPosition;
            }
            set
            {
                _sprite.CurrentPosition = value;
            }
        }
        #endregion

        public PauseButton()
            : base()
        {
            _sprite = new Sprite("03-002-03-179", this);
            _sprite.Width = 151;
            _sprite.Height = 36;
            _sprite.OnClick += new Sprite.ClickEvent(_sprite_OnClick);
            // Depth 10 keeps the button above pitch elements drawn at lower depths.
            _sprite.CurrentPosition = new Vector2D(885, 20, 10);
            Sprites.Add(_sprite);
        }

        /// <summary>
        /// The button hides itself on click, so whoever handles the pause must set Visible back to
        /// true to show it again.
        /// </summary>
        void _sprite_OnClick(object sender, EventArgs e)
        {
            Visible = false;
            EnablePause = !EnablePause;
        }
    }
}
