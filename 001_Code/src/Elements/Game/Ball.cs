/*
 * Models the ball as one animated sprite that moves along CurrentDirection at a speed that drops
 * linearly over time, playing its spin animation only while it moves. Other code sets Speed and
 * CurrentDirection to kick it and reads IsMoving, Center and Radius. Reset puts it back at
 * StartPosition.
 */
#region

using System;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Input;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Ball : UpdateableElement
    {
        private Sprite _sprite;
        private Sound _ballHitSound;

        public Vector2D CurrentDirection { get; set; }
        public Vector2D StartPosition { get; set; }
        public bool IsMoving { get; set; }
        public double Speed { get; set; }
        public bool Move { get; set; }
        public bool HasCollision { get; set; }
        public bool MarkToGoal { get; set; }
        public bool DirectToGoal { get; set; }
        /// <summary>
        /// Position, Center and Radius all read the first sprite, which is _sprite because it is
        /// the only one added.
        /// </summary>
        public Vector2D CurrentPosition
        {
            get { return Sprites[0].CurrentPosition; }
            set { Sprites[0].CurrentPosition = value; }
        }

        public Vector2D Center
        {
            get { return Sprites[0].Center; }
        }

        public double Radius
        {
            get { return Sprites[0].Radius; }
        }

        public bool CanAnimate
        {
            get { return _sprite.CanAnimate; }
            set { _sprite.CanAnimate = value;}
        }

        public Ball(Vector2D startPosition)
        {
            
            _sprite = new Sprite("03-002-03-031-001", this);
            // Adds the animation frames built from this name prefix; with auto loop on, they
            // repeat while CanAnimate is true.
            _sprite.GenerateResources("03-002-03-031-", 2,19);
            _sprite.CanAnimate = true;
            _sprite.IsAnimationAutoLoop = true;
            _sprite.Width = 36;
            _sprite.Height = 35;
            _sprite.CurrentPosition = new Vector2D(startPosition.X - Width, startPosition.Y - Height, 4);
            Sprites.Add(_sprite);
            CurrentDirection = new Vector2D();
            StartPosition = startPosition;
            _ballHitSound = new Sound("03-002-05-002");
            _ballHitSound.IsAutoLoop = false;
            _ballHitSound.IsMusic = false;
            SoundEffects.Add(_ballHitSound.Resource);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Each frame first lowers Speed by 2 * FRICTION * elapsed seconds, then moves by Speed
            // * direction * elapsed. For example, with speed 100 after that cut, direction (0.6,
            // 0.8) and 0.1 s, the ball moves 6 px in X and 8 px in Y.
            if (Speed > 0)
            {
                Speed -= 2 * ButtonSoccerConstants.FRICTION * elapsed.TotalSeconds;
                _sprite.CurrentPosition.X += Speed * CurrentDirection.X * elapsed.TotalSeconds;
                _sprite.CurrentPosition.Y += Speed * CurrentDirection.Y * elapsed.TotalSeconds;
                _sprite.CanAnimate = true;
                IsMoving = true;
            }
            else
            {
                // Clamping to zero keeps a negative speed from carrying into later frames and
                // marks the ball as at rest.
                Speed = 0;
                IsMoving = false;
                _sprite.CanAnimate = false;
            }
        }

        public void PlayHitSound()
        {
            // Plays a fresh Sound built from the registered resource on each call.
            Velvetra.Device.Engine.ManagerHelper.Audio.Play(new Sound(_ballHitSound.Resource));
        }

        public void Reset()
        {
            MarkToGoal = false;
            _sprite.CurrentPosition = new Vector2D(StartPosition.X - Width / 2, StartPosition.Y - Height / 2, 3);
            Speed = 0;
            IsMoving = false;
        }
    }
}
