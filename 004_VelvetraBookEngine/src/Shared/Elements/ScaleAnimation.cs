/*
 * Grows a sprite from its current size toward a target scale while keeping it centered on the
 * screen. The first update only records the sprite's size and position and arms the INCREASE
 * state. Later updates raise the scale with elapsed seconds until it reaches the end size, then
 * rest in WAIT. Reset restores the size and position recorded on that first update.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class ScaleAnimation : SimpleAnimationElement
    {
        /// <summary>
        /// Scale possible states
        /// </summary>
        public enum ScaleState
        {
            INCREASE,
            DECREASE,
            WAIT
        }


        /// <summary>
        /// Scale units gained per elapsed second; going from 1 to an end size of 2 takes 4 seconds
        /// of updates.
        /// </summary>
        private const double SCALE_VARIATION = 0.25;
        private ScaleState _scaleState;
        private readonly double _initialSize;
        private readonly double _endSize;
        /// <summary>
        /// Multiplier applied to the size captured in _currentSize; it starts at 1, the sprite's
        /// own size.
        /// </summary>
        private double _scale;
        private double _width;
        private double _height;

        public ScaleAnimation(Sprite sprite, Vector2D tipPosition, double initialSize, double endSize,
                              string sound, double volume, int repeatTimes, double animationDuration = 0.035)
        {
            CreateSound(sound, volume, repeatTimes);
            _animationSprite = sprite;
            _animationSprite.AnimationDuration = animationDuration;
            _tipPosition = tipPosition;
            _initialSize = initialSize;
            _endSize = endSize;
            _scaleState = ScaleState.WAIT;
            _scale = 1;
            // Keeps the first Update in its capture step; nothing is measured from the sprite
            // until then.
            _start = false;
        }

        //o objetivo desta função no momento eh apenas resetar o tamanho do elemento

        public void Reset()
        {
            // Uses the values recorded by the first Update; before that update the width, height
            // and position fields have not been set.
            _animationSprite.Width = _width;
            _animationSprite.Height = _height;
            _animationSprite.CurrentPosition = _initialPosition;
        }

        private bool _start;
        private Vector2D _currentSize;
        private Vector2D _initialPosition;

        public override void Update(TimeSpan elapsed)
        {
            // Runs once, capturing size and position before any scaling, and returns without
            // scaling on that frame.
            if (!_start)
            {
                _width = _animationSprite.Width;
                _height = _animationSprite.Height;
                _initialPosition = new Vector2D(_animationSprite.CurrentPosition.X, _animationSprite.CurrentPosition.Y,
                                      _animationSprite.CurrentPosition.Z);
                // Setting INCREASE here starts growth on the next update, without waiting for a
                // click.
                _scaleState = ScaleState.INCREASE;

                _currentSize = new Vector2D(_animationSprite.Width, _animationSprite.Height);

                _start = true;
                return;
            }


            switch (_scaleState)
            {
                case ScaleState.INCREASE:
                    IncreaseScale(elapsed.TotalSeconds);
                    break;
                case ScaleState.DECREASE:
                    DecreaseScale(elapsed.TotalSeconds);
                    break;
                case ScaleState.WAIT:
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public override void Click(Vector2D position)
        {
            // A click only has an effect in WAIT, where it sets growth going again.
            if (_scaleState == ScaleState.WAIT)
            {
                _scaleState = ScaleState.INCREASE;
            }
        }

        /// <summary>
        /// aumenta o scale
        /// </summary>
        /// <param name="elapsed">tempo decorrido</param>
        private void IncreaseScale(double elapsed)
        {
            // The check comes before the step, so one frame can pass the end size; at 1.99 a 0.1 s
            // frame gives 2.015, and the next update clamps it to exactly the end size.
            if (_scale < _endSize)
            {
                _scale += (elapsed * SCALE_VARIATION);
                _animationSprite.Width = _currentSize.X * _scale;
                _animationSprite.Height = _currentSize.Y * _scale;

                // Centers on the default game area: the left edge is half the game width minus
                // half the sprite width, so a 400-wide sprite starts 200 left of center.
                _animationSprite.CurrentPosition.X = GameConstants.DefaultGameWidth /2 - (_animationSprite.Width / 2);
                _animationSprite.CurrentPosition.Y = GameConstants.DefaultGameHeight/2 - (_animationSprite.Height / 2);
            }
            else
            {
                _scale = _endSize;
                _animationSprite.Width = _currentSize.X * _scale;
                _animationSprite.Height = _currentSize.Y * _scale;

                _scaleState = ScaleState.WAIT;
                _animationSprite.CurrentPosition.X = GameConstants.DefaultGameWidth / 2 - (_animationSprite.Width / 2);
                _animationSprite.CurrentPosition.Y = GameConstants.DefaultGameHeight / 2 - (_animationSprite.Height / 2);
            }
        }

        private void DecreaseScale(double elapsed)
        {
            // Stays in DECREASE while the scale is above _initialSize; otherwise it switches to
            // WAIT.
            if (_scale > _initialSize)
            {
                _scale += (elapsed * SCALE_VARIATION);
            }
            else
            {
                _scaleState = ScaleState.WAIT;
            }
        }
    }
}
