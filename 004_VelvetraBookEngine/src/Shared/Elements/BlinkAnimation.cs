/*
 * Runs a hide-then-show cycle for a sprite, driven by Update and restarted by clicks. NOTSHOW
 * hides the sprite and moves to SHOW; once more than the blink duration in milliseconds has passed
 * in SHOW, the sprite is shown again and the state stays in WAIT until a click sets NOTSHOW.
 */
using System;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class BlinkAnimation : SimpleAnimationElement
    {
        private BlinkStatus _blinkStatus;
        /// <summary>
        /// This value is compared with accumulated milliseconds, so the default of 1 ends the
        /// hidden phase on the first frame longer than 1 ms after it starts.
        /// </summary>
        private readonly double _blinkDuration;
        private int _time;
        
        public enum BlinkStatus
        {
            SHOW,
            NOTSHOW,
            WAIT,
        }

        public BlinkAnimation(Sprite sprite, Vector2D tipPosition, string sound, double volume, int repeatTimes,
            double blinkDuration = 1): base()
        {
            CreateSound(sound, volume, repeatTimes);
            _blinkDuration = blinkDuration;
            _tipPosition = tipPosition;
            _animationSprite = sprite;
            // Starting in NOTSHOW makes the first Update run one blink without any click.
            _blinkStatus = BlinkStatus.NOTSHOW;
            _time = 0;
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (_blinkStatus != BlinkStatus.WAIT)
            {
                _time += (int)elapsed.TotalMilliseconds;
                BlinkControl(_time);
            }
            else
            {
                // In WAIT the timer is held at 0, so the next cycle counts from zero.
                _time = 0;
            }
        }

        private void BlinkControl(int time)
        {
            if (_blinkStatus == BlinkStatus.NOTSHOW)
            {
                _animationSprite.IsVisible = false;
                _blinkStatus = BlinkStatus.SHOW;
                _time = 0;
            }
            else if (_time > _blinkDuration && _blinkStatus == BlinkStatus.SHOW)
            {
                _animationSprite.IsVisible = true;
                _blinkStatus = BlinkStatus.WAIT;
                _time = 0;
            }
        }
        
        public override void Click(Vector2D position)
        {
            base.Click(position);
            if (_blinkStatus == BlinkStatus.WAIT)
            {
               _blinkStatus = BlinkStatus.NOTSHOW;
            }
        }
    }
}
