/*
 * Shows a referee panel that shoots up from below the screen, holds for a second, drops back out,
 * and then ends the match. Play makes the sprite visible and resets the state. Update then runs
 * the rise, hold and fall while the sprite is visible. When the panel has dropped out, End hides
 * it and switches to the end-of-match scene.
 */
#region Using Directives

using System;

using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.UnityPhone.Elements.Game
{
    class JudgeMessage : UpdateableElement
    {
        private Sprite _judgeMessage;
        /// <summary>
        /// Hold timer in milliseconds, counted only after the panel reaches its resting height.
        /// </summary>
        private double _time;
        /// <summary>
        /// False while rising. True once the panel has reached its rest height, which starts the
        /// hold and the fall.
        /// </summary>
        private bool _move;

        #region [ Properties ]

        public Sound Whistle { get; set; }

        public double Time
        {
            get
            {
                return _judgeMessage.AnimationDuration;
            }
        }

        public bool Visible
        {
            get
            {
                return _judgeMessage.IsVisible;
            }
        }
        #endregion

        public JudgeMessage()
            : base()
        {
            _judgeMessage = new Sprite("03-002-03-194-0001", this);
            // A short, non-looping animation of four generated frames.
            _judgeMessage.GenerateResources("03-002-03-194-0", 1, 4);
            _judgeMessage.Width = 280;
            _judgeMessage.Height = 800;
            // Starts horizontally centred with its top at DefaultGameHeight, fully below the
            // visible area.
            _judgeMessage.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _judgeMessage.Width) / 2, GameConstants.DefaultGameHeight, 10);
            _judgeMessage.IsVisible = false;
            _judgeMessage.IsAnimationAutoLoop = false;

            Sprites.Add(_judgeMessage);
            _move = false;          
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            
            if (_judgeMessage.IsVisible)
            {
                if (!_move)
                {
                    // Rest height is DefaultGameHeight - 800 + 80, so the bottom 80 px of the 800
                    // px panel hang below the screen. Rising from DefaultGameHeight covers 720 px,
                    // about 0.36 s at 2000 px per second.
                    if (_judgeMessage.CurrentPosition.Y >= GameConstants.DefaultGameHeight - _judgeMessage.Height + 80)
                    {
                        _judgeMessage.CurrentPosition.Y -= 2000 * elapsed.TotalSeconds;
                    }
                    else
                    {
                        _move = true;
                        // Snaps to the exact rest height to cancel overshoot from the last step.
                        _judgeMessage.CurrentPosition.Y = GameConstants.DefaultGameHeight - _judgeMessage.Height + 80;
                    }
                }
                else
                {
                    _time += elapsed.TotalMilliseconds;

                    // After one second at rest, the panel falls at 2000 px per second. As soon as
                    // its top is below DefaultGameHeight, End runs on that frame.
                    if (_time >= 1000)
                    {
                        if (_judgeMessage.CurrentPosition.Y <= GameConstants.DefaultGameHeight)
                        {
                            _judgeMessage.CurrentPosition.Y += 2000 * elapsed.TotalSeconds;
                        }
                        else
                        {
                            End();
                        }
                    }
                }
            }
        }

        public bool IsPlaying { get; set; }

        /// <summary>
        /// Resets the frame, the movement flag and the timer, so a replay starts again from the
        /// rise. The position is not reset, so the panel rises from wherever it is.
        /// </summary>
        public void Play()
        {
            IsPlaying = true;
            _judgeMessage.CurrentFrame = 0;
            _judgeMessage.CanAnimate = true;
            _judgeMessage.IsVisible = true;
            _move = false;
            _judgeMessage.CanAnimate = true;
            _time = 0;
        }

        public void End()
        {
            _judgeMessage.IsVisible = false;
            // Leaving the match is the final step of the sequence. Play therefore leads to the
            // end-of-match scene once the panel has dropped out.
            Controller.Instance.ChangeScene(new Logic.Scenes.EndMatchScene());
        }
    }
}
