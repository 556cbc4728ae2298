/*
 * Models the ball as an animated sprite moving along CurrentDirection at a Speed that friction
 * lowers every frame. Other code sets Speed and CurrentDirection. Update advances the sprite and
 * keeps IsMoving and the animation in step with whether Speed is positive. CurrentPosition, Center
 * and Radius expose the sprite's geometry, and Reset returns the ball to StartPosition at rest.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Ball : UpdateableElement
    {
        #region Members

        private Sprite _sprite;

        private Sound _ballHitSound;
        
        #endregion

        #region Constructors
        
        public Ball(Vector2D startPosition)
        {           
            this._sprite = new Sprite("03-002-03-031-001",this);
            this._sprite.GenerateResources("03-002-03-031-", 2, 19);
            this._sprite.CanAnimate = true;
            this._sprite.IsAnimationAutoLoop = true;
            this._sprite.Width = 36;
            this._sprite.Height = 35;
            // Offsets by the element's Width and Height, not the sprite's 36 by 35, and draws on
            // layer 4. Reset later offsets by half those element values instead.
            this._sprite.CurrentPosition = new Vector2D(startPosition.X - base.Width, startPosition.Y - base.Height, 4);
            base.Sprites.Add(this._sprite);

            this.CurrentDirection = new Vector2D();
            this.StartPosition = startPosition;

            this._ballHitSound = new Sound("03-002-05-002");
            this._ballHitSound.IsAutoLoop = false;
            this._ballHitSound.IsMusic = false;

            base.SoundEffects.Add(this._ballHitSound.Resource);
        }
        
        #endregion

        #region Movement

        public Vector2D CurrentDirection
        {
            get;
            set;
        }

        public Vector2D StartPosition { get; set; }

        public bool IsMoving
        {
            get;
            set;
        }

        public double Speed
        {
            get;
            set;
        }

        public bool Move
        {
            get;
            set;
        }

        #endregion

        #region Collision


        public bool HasCollision
        {
            get;
            set;
        }

        /// <summary>
        /// These members read Sprites[0], which is _sprite because the constructor adds no other
        /// sprite.
        /// </summary>
        public Vector2D CurrentPosition
        {
            get { return base.Sprites[0].CurrentPosition; }
            set { base.Sprites[0].CurrentPosition = value; }
        }

        public Vector2D Center
        {
            get { return base.Sprites[0].Center; }
        }

        public double Radius
        {
            get { return base.Sprites[0].Radius; }
        }

        #endregion

        public bool MarkToGoal
        {
            get;
            set;
        }

        public bool DirectToGoal
        {
            get;
            set;
        }

        public bool CanAnimate
        {
            get { return this._sprite.CanAnimate; }
            set { this._sprite.CanAnimate = value; }
        }

        #region Update

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (this.Speed > 0)
            {
                // Speed falls by 2 × FRICTION for each second elapsed. Example: with Speed 300,
                // FRICTION 50 and 0.02 s elapsed, Speed becomes 298, and X then moves by 298 ×
                // direction.X × 0.02.
                this.Speed -= 2*ButtonSoccerConstants.FRICTION*elapsed.TotalSeconds;
                // Distance per frame scales with the direction vector's length. With a unit-length
                // direction, Speed is in units per second.
                this._sprite.CurrentPosition.X += this.Speed*this.CurrentDirection.X*elapsed.TotalSeconds;
                this._sprite.CurrentPosition.Y += this.Speed*this.CurrentDirection.Y*elapsed.TotalSeconds;
                // Animation is forced on while moving and off when stopped, so a CanAnimate value
                // set from outside lasts only until the next Update.
                this._sprite.CanAnimate = true;
                this.IsMoving = true;
            }
            else
            {
                // Clamps a speed that friction pushed below zero back to exactly 0.
                this.Speed = 0;
                this.IsMoving = false;
                this._sprite.CanAnimate = false;
            }
                
        }

        public void PlayHitSound()
        {
            ManagerHelper.Audio.Play(new Sound(this._ballHitSound.Resource));
        }

        public void Reset()
        {
            this.MarkToGoal = false;
            // Restores only MarkToGoal, position, Speed and IsMoving. CurrentDirection,
            // HasCollision and DirectToGoal keep their values. The layer becomes 3 here, while the
            // constructor used 4.
            this._sprite.CurrentPosition = new Vector2D(this.StartPosition.X - (base.Width / 2), this.StartPosition.Y - (base.Height / 2), 3);
            this.Speed = 0;
            this.IsMoving = false;
        }

        #endregion
    }
}
