/*
 * Plays the goal celebration: a centred, animated goal banner and a strip of animated fans that
 * slides up from below the screen, holds, then slides back down. Play resets both sprites and the
 * timer and starts the whistle and goal sounds. Update then runs the slide-in, hold and slide-out
 * on each frame while the fans are visible. End hides everything and sets HasFinishedPlaying,
 * which callers can poll.
 */
#region Using Directives

using System;

using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    /// <summary>
    /// UpdateableElement is what lets the engine call Update each frame to drive the fans'
    /// movement.
    /// </summary>
    public class GoalMessage : UpdateableElement
    {
        private Sprite _fans;
        private Sprite _goalMessage;
        /// <summary>
        /// Milliseconds counted only after the fans reach their resting height; it times the hold
        /// before they slide out.
        /// </summary>
        private double _time;
        /// <summary>
        /// False while the fans are rising. True once they have reached their resting height and
        /// the hold and slide-out phase has begun.
        /// </summary>
        private bool _move;

        #region [ Properties ]
        
        public Sound Whistle { get; set; }

        public Sound GoalSound { get; set; }

        public bool IsPlaying { get; set; }

        public bool HasFinishedPlaying { get; set; }

        /// <summary>
        /// The banner sprite's animation duration, not the elapsed play time.
        /// </summary>
        public double Time
        {
            get
            {
                return _goalMessage.AnimationDuration;
            }
        }

        public bool Visible
        {
            get
            {
                return _goalMessage.IsVisible;
            }
        }
        #endregion

        public GoalMessage()
            : base()
        {
            _goalMessage = new Sprite("03-002-03-192-0001", this);
            _goalMessage.GenerateResources("03-002-03-192-0", 1, 26);
            _goalMessage.Width = 625;
            _goalMessage.Height = 157;
            // Centred on screen at depth 10; with integer sizes, (width - 625) / 2 gives the left
            // edge.
            _goalMessage.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _goalMessage.Width) / 2, (GameConstants.DefaultGameHeight - _goalMessage.Height) / 2, 10);
            _goalMessage.IsVisible = false;
            // Auto-reverse plays the banner forward and then back toward its first frame, which
            // Update uses to know when to hide it.
            _goalMessage.IsAnimationAutoReverse = true;
            _goalMessage.IsAnimationAutoLoop = false;

            _fans = new Sprite("03-002-03-193-0001", this);
            _fans.GenerateResources("03-002-03-193-0", 1, 20);
            _fans.Width = 960;
            _fans.Height = 323;
            // Starts just below the bottom edge so the first Update frames slide it up into view.
            _fans.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight, 10);
            _fans.IsVisible = false;
            _fans.IsAnimationAutoLoop = true;

            Sprites.Add(_fans);
            Sprites.Add(_goalMessage);
            _move = false;

            Whistle = new Sound("03-002-05-001");
            Whistle.IsMusic = false;
            Whistle.IsAutoLoop = false;
            // Registering the resources here lets the element's sound effects be prepared before
            // Play uses them.
            this.SoundEffects.Add(Whistle.Resource);

            GoalSound = new Sound("03-002-05-006");
            GoalSound.IsMusic = false;
            GoalSound.IsAutoLoop = false;
            this.SoundEffects.Add(GoalSound.Resource);       
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            
            // All motion is keyed to the fans' visibility, so nothing happens until Play shows
            // them.
            if (_fans.IsVisible)
            {
                _fans.IsVisible = true;
                _fans.CanAnimate = true;
                if (!_move)
                {
                    // Rest height is DefaultGameHeight - 323 + 30, so the top 30 px of the strip
                    // stay off screen. Rising from DefaultGameHeight covers 293 px, about 1.5 s at
                    // 200 px per second.
                    if (_fans.CurrentPosition.Y >= GameConstants.DefaultGameHeight - _fans.Height + 30)
                    {
                        _fans.CurrentPosition.Y -= 200 * elapsed.TotalSeconds;
                    }
                    else
                    {
                        // Snaps exactly to the rest height, because the last frame may overshoot
                        // by up to one frame's step.
                        _fans.CurrentPosition.Y = GameConstants.DefaultGameHeight - _fans.Height + 30;
                        _move = true;
                    }
                }
                else
                {
                    // Once the reversed banner is back on a resource ending in "0001", the same
                    // suffix as its starting resource, it is hidden, while the fans carry on.
                    if (_goalMessage.CurrentResource.EndsWith("0001"))
                    {
                        _goalMessage.IsVisible = false;
                    }

                    _time += elapsed.TotalMilliseconds;

                    // After a one-second hold, the fans drop at 200 px per second. When their top
                    // passes DefaultGameHeight they are fully off screen and End is called.
                    if (_time >= 1000)
                    {
                        if (_fans.CurrentPosition.Y <= GameConstants.DefaultGameHeight)
                        {
                            _fans.CurrentPosition.Y += 200 * elapsed.TotalSeconds;
                        }
                        else
                        {
                            End();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Restarts the sequence from frame 0 with the fans' movement flag and hold timer cleared.
        /// Each call plays fresh Sound objects built from the two registered resources.
        /// </summary>
        public void Play()
        {
            IsPlaying = true;
            _goalMessage.CurrentFrame = 0;
            _goalMessage.CanAnimate = true;
            _goalMessage.IsVisible = true;
            _move = false;
            _fans.CurrentFrame = 0;
            _fans.IsVisible = true;
            _goalMessage.CanAnimate = true;
            _time = 0;
            ManagerHelper.Audio.Play(new Sound(Whistle.Resource));
            ManagerHelper.Audio.Play(new Sound(GoalSound.Resource));
        }

        public void End()
        {
            IsPlaying = false;
            HasFinishedPlaying = true;
            _goalMessage.IsVisible = false;
            // Puts the fans back below the screen so the next Play slides them in from the same
            // place.
            _fans.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight, 10);
            _fans.IsVisible = false;
        }
    }
}
