/*
 * Rocks a sprite's rotation angle each time it is triggered. A click moves it from WAIT to GOING,
 * where each update lowers the angle toward the end value; BACK then raises it to the start value.
 * The sweep repeats until the sprite's AnimationRepeatCount is reached, then rests in WAIT. Angle
 * steps come from each frame's elapsed milliseconds, and on devices whose type code is not 2 the
 * sprite is also held at its starting position and turned about its own center.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class RotateAnimation : SimpleAnimationElement
    {
        /// <summary>
        /// Degrees of change per elapsed millisecond; a 33 ms frame steps 3 degrees, and a frame
        /// under 10 ms truncates to 0.
        /// </summary>
        private const double VARIATION = 0.1;
        private RotationState _rotationState;
        private readonly double _start;
        private readonly double _end;
        /// <summary>
        /// Extra sweeps done since the last trigger; Back compares it with AnimationRepeatCount
        /// minus 1.
        /// </summary>
        private int _countRepate;
        /// <summary>
        /// Only set when the device type code is not 2, which matches its only use in Update.
        /// </summary>
        private Vector2D _initialPosition;

        public RotateAnimation(Sprite sprite, Vector2D tipPosition, double start, double end, 
            Vector2D rotationCenter, string sound, double volume, int repeatTimes, double animationDuration = 0.035)
        {
            CreateSound(sound, volume, repeatTimes);
            _animationSprite = sprite;
            _animationSprite.AnimationDuration = animationDuration;
            _tipPosition = tipPosition;
            _start = start;
            _end = end;
            _animationSprite.RotationCenter = rotationCenter;
            _rotationState = RotationState.WAIT;
            // Clicks on the sprite and on the element both start the animation, and only from
            // WAIT, so clicking mid-sweep changes nothing.
            _animationSprite.OnClick += _animationSprite_OnClick;
            _time = 0;
            _countRepate = 0;
            if (EvritroConstants.DeviceTypeCode != 2)
            {
                // Replaces the passed rotation center with the sprite's center; a sprite at (100,
                // 200) sized 50 by 80 turns about (125, 240).
                _animationSprite.RotationCenter = new Vector2D(_animationSprite.CurrentPosition.X + sprite.Width / 2,
                                                               _animationSprite.CurrentPosition.Y + sprite.Height / 2,
                                                               sprite.CurrentPosition.Z);
                _initialPosition = new Vector2D( _animationSprite.CurrentPosition.X, _animationSprite.CurrentPosition.Y, sprite.CurrentPosition.Z);
            }
        }

        void _animationSprite_OnClick(object sender, EventArgs e)
        {
            if (_rotationState == RotationState.WAIT)
            {
                _rotationState = RotationState.GOING;
            }
        }

        private int _time;
        /// <summary>
        /// Faz o update da animação
        /// </summary>
        /// <param name="elapsed">tempo decorrido</param>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (EvritroConstants.DeviceTypeCode != 2)
            {
                // Restores the captured position every frame, so the rotation cannot leave the
                // sprite displaced.
                _animationSprite.CurrentPosition = new Vector2D(_initialPosition.X, _initialPosition.Y,
                                                                _initialPosition.Z);
            }
            // _time is cleared after every state step, so each step uses only this frame's elapsed
            // time.
            _time += (int)elapsed.TotalMilliseconds;
            switch (_rotationState)
            {
                case RotationState.GOING:
                    Going(_time);
                    _time = 0;
                    break;
                case RotationState.BACK:
                    Back(_time);
                    _time = 0;
                    break;
                case RotationState.WAIT:
                    _time = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Metodo que vai tratar do click
        /// </summary>
        /// <param name="position"></param>
        public override void Click(Vector2D position)
        {
            base.Click(position);
             if (_rotationState == RotationState.WAIT)
            {
                _rotationState = RotationState.GOING;
            }
        }

        /// <summary>
        /// Metodo que atualiza a info
        /// </summary>
        /// <param name="elapsed"></param>
        public void Going(int elapsed)
        {
            //seta o angulo e verifica o tempo decorrido, para gerar um charme na animação

            var variation = (int)(elapsed * VARIATION);
            if (_animationSprite.RotationAngle > _end)
            {
                // Clamps to _end instead of overshooting; at 52 degrees with end 50 and a 3 degree
                // step, the angle becomes 50.
                if (_animationSprite.RotationAngle - variation < _end)
                {
                    _animationSprite.RotationAngle = (int)_end;
                }
                else
                {
                    _animationSprite.RotationAngle -= variation;
                }
            }
            else
            {
                // The switch to BACK happens on the first update after the angle reaches _end, not
                // in the same update.
                _rotationState = RotationState.BACK;
            }
        }

        /// <summary>
        /// Metodo que back 
        /// </summary>
        /// <param name="elapsed"></param>
        public void Back(double elapsed)
        {
            var variation = (int)(elapsed * VARIATION);
            if (_animationSprite.RotationAngle < _start)
            {

                if (_animationSprite.RotationAngle + variation > _start)
                {
                    _animationSprite.RotationAngle = (int)_start;
                }
                else
                {
                    _animationSprite.RotationAngle += variation;
                }
            }
            else
            {
                // With AnimationRepeatCount 3 this starts two more sweeps (counter 0 and 1) and
                // then rests, for three sweeps in total. Going is called at once, so the
                // turnaround frame also moves the angle, using the same _time that Back received.
                if (_countRepate < _animationSprite.AnimationRepeatCount - 1)
                {
                    _rotationState = RotationState.GOING;
                    Going(_time);
                    _countRepate++;
                }
                else
                {
                    _rotationState = RotationState.WAIT;
                    _countRepate = 0;

                }
            }
        }

        /// <summary>
        /// Estados da rotação
        /// </summary>
        private enum RotationState
        {
            GOING, BACK, WAIT
        }
    }
}
