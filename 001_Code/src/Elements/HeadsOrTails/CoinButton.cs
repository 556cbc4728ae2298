/*
 * A heads-or-tails choice button. The constructor picks sprites and fixed positions by name, with
 * "heads" on the left and any other name on the right. It also builds a hidden, horizontally
 * centred animation sprite and sizes the element to the coin sprite. Click hides the coin and its
 * label and latches Clicked unless it is already clicked or Blocked. Update lets the animation run
 * once it is shown, and while ImSelected it recentres the coin sprite on screen and shows it.
 * Visible and Animate are views onto sprite visibility.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HeadsOrTails
{
    public class CoinButton : UpdateableElement
    {
        #region Variables
        private Sprite _sprite;
        private Sprite _name;
        private Sprite _animation;
        #endregion

        #region Properties
        /// <summary>
        /// Holds the name given to the constructor; it is assigned only there.
        /// </summary>
        public string Selected { get; set; }

        public bool Clicked { get; set; }

        public bool ImSelected { get; set; }

        public bool Blocked { get; set; }

        /// <summary>
        /// Covers the coin and its label but not the animation, which Animate controls; the getter
        /// reports only the coin sprite.
        /// </summary>
        public bool Visible
        {
            get
            {
                return _sprite.IsVisible;
            }
            set
            {
                _sprite.IsVisible = value;
                _name.IsVisible = value;
            }
        }

        public bool Animate
        {
            get
            {
                return _animation.IsVisible;
            }
            set
            {
                _animation.IsVisible = value;
            }
        }
        #endregion

        #region Contructors
        public CoinButton(string name)
        {
            Selected = name;
            Blocked = false;

            double w_sprite_x = 80;
            double w_sprite_y = 145;

            double w_name_x = 200;
            double w_name_y = 508;

            double l_sprite_x = 530;
            double l_sprite_y = 145;

            double l_name_x = 650;
            double l_name_y = 508;

            // The comparison is case-sensitive, so any name other than exactly "heads" takes the
            // right-hand layout; a null name throws here.
            if (name.Equals("heads"))
            {
                _sprite = new Sprite("03-002-03-029", this);
                _sprite.CurrentPosition = new Vector2D(w_sprite_x, w_sprite_y, 3);

                _name = new Sprite("03-002-03-158", this);
                _name.CurrentPosition = new Vector2D(w_name_x, w_name_y, 3);
            }
            else
            {
                _sprite = new Sprite("03-002-03-030", this);
                _sprite.CurrentPosition = new Vector2D(l_sprite_x, l_sprite_y, 3);

                _name = new Sprite("03-002-03-159", this);
                _name.CurrentPosition = new Vector2D(l_name_x, l_name_y, 3);
            }

            _animation = new Sprite("03-002-03-028-0001", this);
            _animation.GenerateResources("03-002-03-028-0", 1, 18);
            _animation.CanAnimate = false;

            _animation.Width = 350;
            _animation.Height = 351;
            _animation.IsVisible = false;

            // With the 350-wide animation this is DefaultGameWidth/2 - 175.
            double animX = GameConstants.DefaultGameWidth/2 - _animation.Width/2;
            double animY = 145;

            _animation.CurrentPosition = new Vector2D(animX, animY, 3);

            _name.Width = 109;
            _name.Height = 32;
            _sprite.Width = 350;
            _sprite.Height = 351;

            // The element's bounds are taken from the coin sprite after its size and position are
            // set above.
            CurrentPosition = _sprite.CurrentPosition;
            Width = _sprite.Width;
            Height = _sprite.Height;

            Sprites.Add(_name);
            Sprites.Add(_sprite);
            Sprites.Add(_animation);
        }
        #endregion

        #region Methods
        public override void Click(Vector2D position)
        {
            base.Click(position);
            // Clicked latches: the first unblocked click hides the coin and label, and later
            // clicks change nothing here until something else resets Clicked.
            if (!Clicked && !Blocked)
            {
                Visible = false;
                Clicked = true;
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Animation frames can advance only after something sets Animate true, and CanAnimate
            // stays on once enabled.
            if (_animation.IsVisible)
            {
                _animation.CanAnimate = true;
            }

            // Runs every frame while ImSelected, so the coin stays centred, at X =
            // (DefaultGameWidth - 350) / 2, and visible even after Click hid it; the label stays
            // hidden.
            if (ImSelected)
            {
                _sprite.CurrentPosition.X = (GameConstants.DefaultGameWidth - _sprite.Width) / 2;
                _sprite.CurrentPosition.Y = (GameConstants.DefaultGameHeight - _sprite.Height) / 2;
                _sprite.IsVisible = true;
            }
        }
        #endregion
    }
}
