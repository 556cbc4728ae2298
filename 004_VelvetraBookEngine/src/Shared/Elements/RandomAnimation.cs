/*
 * Triggers a sprite animation at random moments. Elapsed time is summed on every update, and each
 * time it passes the threshold a single random draw decides whether to switch the sprite's
 * animation on.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    /// <summary>
    ///     Animação aleatoria
    /// </summary>
    public class RandomAnimation : SimpleAnimationElement
    {
        /// <summary>
        /// Queremos que a animação aconteça a cada tantos segundos
        /// </summary>
        private readonly double _timeRandom;

        /// <summary>
        /// guarda o tempo
        /// </summary>
        private double _time;
        /// <summary>
        /// Supplied by the caller, so several animations can share one generator.
        /// </summary>
        private Random _rdm;

        /// <summary>
        ///     RandomAnimation constructor
        /// </summary>
        public RandomAnimation(Sprite sprite, Vector2D tipPosition, double timeRandom, Random rdm, string sound,
                               double volume, int repeatTimes, double animationDuration = 0.035)
        {
            CreateSound(sound, volume, repeatTimes);
            _animationSprite = sprite;
            _animationSprite.AnimationDuration = animationDuration;
            _tipPosition = tipPosition;
            _timeRandom = timeRandom;
            _time = 0;
            _rdm = rdm;

        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Time is summed in milliseconds, so _timeRandom is compared as milliseconds; with
            // 3000 and 16 ms frames the draw comes on the 188th update (3008 ms).
            _time += elapsed.TotalMilliseconds;
            if (_time > _timeRandom)
            {
                // Next(1, 4) returns 1, 2 or 3, so only about one draw in three starts the
                // animation.
                var i = _rdm.Next(1, 4);
                switch (i)
                {
                    case 1:
                        if (!_animationSprite.CanAnimate)
                        {
                            _animationSprite.CanAnimate = true;
                        }
                        break;
                    default:
                        break;
                }
                // Reset whether or not the animation started, so the next draw waits a full
                // interval again.
                _time = 0;
            }
        }
    }
}
