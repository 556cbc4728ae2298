/*
 * Displays one coin face with its label and owns an animation sprite that starts hidden. The
 * constructor picks the face, label and positions from the name, then copies the face's position
 * and size onto the element. A click while neither Clicked nor Blocked hides face and label and
 * sets Clicked. Update starts the animation once a caller shows it through Animate, and recenters
 * and shows the face while ImSelected is set.
 */
using System;
using Velvetra.Game.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HeadsOrTails
{
    public class CoinButton : UpdateableElement
    {
        #region Attributes

        private Sprite _sprite;
        private Sprite _name;
        private Sprite _animation;

        public string Selected { get; set; }
        public bool Clicked { get; set; }
        public bool ImSelected { get; set; }
        public bool Blocked { get; set; }

        /// <summary>
        /// Covers the face and label only; the animation is switched separately through Animate.
        /// </summary>
        public bool Visible
        {
            get { return this._sprite.IsVisible; }
            set
            {
                this._sprite.IsVisible = value;
                this._name.IsVisible = value;
            }
        }

        public bool Animate
        {
            get { return this._animation.IsVisible; }
            set { this._animation.IsVisible = value; }
        }

        #endregion

        public CoinButton(string name)
        {
            this.Selected = name;
            Blocked = false;
            double xHeads = 185, yHeads = 205;
            double xHeadsName = 310, yHeadsName = 568;
            double xTails = 740, yTails = 205;
            double xTailsName = 870, yTailsName = 568;
            // Only the exact string "heads" selects the heads face; any other name, including
            // other casing, builds the tails face.
            if (name.Equals("heads"))
            {
                this._sprite = new Sprite("03-002-03-029", this);
                this._sprite.CurrentPosition = new Vector2D(xHeads, yHeads, 3);
                this._name = new Sprite("03-002-03-158", this);
                this._name.CurrentPosition = new Vector2D(xHeadsName, yHeadsName, 3);

            }
            else
            {
                this._sprite = new Sprite("03-002-03-030", this);
                this._sprite.CurrentPosition = new Vector2D(xTails, yTails, 3);
                this._name = new Sprite("03-002-03-159", this);
                this._name.CurrentPosition = new Vector2D(xTailsName, yTailsName, 3);

            }


            _animation = new Sprite("03-002-03-028-0001", this);
            _animation.GenerateResources("03-002-03-028-0", 1, 18);
            // Starts hidden and not animating; Update turns CanAnimate on once the sprite is
            // visible.
            _animation.CanAnimate = false;
            _animation.Width = 350;
            _animation.Height = 351;
            _animation.IsVisible =false;
            double xAnimation = 460, yAnimation = 260;
            _animation.CurrentPosition = new Vector2D(xAnimation, yAnimation, 3);
            this._name.Width = 109;
            this._name.Height = 32;
            this._sprite.Width = 350;
            this._sprite.Height = 351;
            // The element takes the face sprite's position and size rather than its own.
            base.CurrentPosition = this._sprite.CurrentPosition;
            base.Width = this._sprite.Width;
            base.Height = this._sprite.Height;
            this.Sprites.Add(this._name);
            this.Sprites.Add(this._sprite);
            this.Sprites.Add(_animation);

        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            // Clicked is never reset in this class, so only the first unblocked click has any
            // effect.
            if (!this.Clicked && !Blocked)
            {
                this.Visible = false;
                Clicked = true;
            }
        }

        #region Methods

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (this._animation.IsVisible)
            {
                // CanAnimate is only ever turned on here, so hiding the sprite later does not
                // switch it off.
                this._animation.CanAnimate = true;
            }

            if (this.ImSelected)
            {
                // Centers the face on the default game area: X = (DefaultGameWidth - 350) / 2, and
                // likewise Y with 351. This runs every frame while ImSelected is true and
                // overrides the constructor position.
                this._sprite.CurrentPosition.X = (GameConstants.DefaultGameWidth - this._sprite.Width) / 2;
                this._sprite.CurrentPosition.Y = (GameConstants.DefaultGameHeight - this._sprite.Height) / 2;
                this._sprite.IsVisible = true;
            }
        }

        #endregion

    }
}
