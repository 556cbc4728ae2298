/*
 * Drives a hidden-by-default marker sprite that, while visible, spins and pulses in size on every
 * Update. Rotation advances a fixed 2 degrees per call, while scale moves time-based at 0.5 per
 * second between 0.5 and 1. A full shrink-and-grow cycle therefore takes 2 seconds. After each
 * Update the sprite is resized from the 82-pixel base, and its rotation center is recomputed
 * relative to the sprite when DeviceTypeCode is 2, and from its absolute position otherwise.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;


namespace Velvetra.Book.Engine.Shared.Elements
{
    public class Tip : UpdateableElement
    {
        /// <summary>
        /// Direction of the pulse; it flips whenever _scale reaches 0.5 or 1.
        /// </summary>
        private ScaleStates _scaleStates;
        private Sprite _sprite;
        /// <summary>
        /// Multiplier on the 82-pixel base size, kept within 0.5..1 by Update.
        /// </summary>
        private double _scale;

        enum ScaleStates
        { 
            degrease = 0, // Diminuir
            increase = 1  // Aumentar
        }

        public bool Visible
        { 
            get { return _sprite.IsVisible; }
            set { _sprite.IsVisible = value; }
        }

        public Tip(Vector2D position)
        {
            // A null position falls back to (0, 0) at depth 12, the same value Update compares
            // against to hide the tip.
            if(position == null)
                position = new Vector2D(0, 0, 12);

            _sprite = new Sprite ("02-999-03-072", this);
            _sprite.Width = 82;
            _sprite.Height = 82;
            // Depth is forced to 12 whatever Z the caller passed.
            _sprite.CurrentPosition = new Vector2D(position.X, position.Y, 12);

            if(EvritroConstants.DeviceTypeCode == 2)
                _sprite.RotationCenter = new Vector2D(_sprite.Width / 2, _sprite.Height / 2);
            else
                _sprite.RotationCenter = new Vector2D(_sprite.CurrentPosition.X + _sprite.Width / 2, _sprite.CurrentPosition.Y + _sprite.Height / 2);

            _sprite.IsVisible = false;

            _scale = 1;
            // Starting at full size in the increase state means the first visible Update clamps
            // back to 1 and switches to shrinking.
            _scaleStates = ScaleStates.increase;

            Sprites.Add (_sprite);
        }

        public override void Update (TimeSpan elapsed)
        {
            base.Update(elapsed);

            // A tip left at the fallback origin is forced hidden each frame, so showing it needs a
            // real position.
            if (_sprite.CurrentPosition == new Vector2D(0, 0, 12))
                Visible = false;

            if (Visible) 
            {
                // The step is per call, not per second, so spin speed depends on frame rate; the
                // angle runs 0, 2, …, 360 and then resets to 0.
                if (_sprite.RotationAngle < 360)
                    _sprite.RotationAngle += 2;
                else
                    _sprite.RotationAngle = 0;

                switch (_scaleStates) 
                {
                case ScaleStates.degrease:
                    // Example: elapsed 0.1 s lowers _scale by 0.05, so 1 → 0.5 takes 1 second
                    // before clamping and reversing.
                    _scale -= 0.5 * elapsed.TotalSeconds;
                    if (_scale < 0.5) 
                    {
                        _scale = 0.5;
                        _scaleStates = ScaleStates.increase;
                    }
                    break;
                case ScaleStates.increase:
                    _scale += 0.5 * elapsed.TotalSeconds;
                    if (_scale > 1) 
                    {
                        _scale = 1;
                        _scaleStates = ScaleStates.degrease;
                    }
                    break;   
                }
            }

            // Applied even while hidden, so the tip reappears at whatever scale it last had; at
            // 0.75 the size is 61.5.
            _sprite.Width  = 82 * _scale;
            _sprite.Height = 82 * _scale;

            if (EvritroConstants.DeviceTypeCode == 2) 
            {
                _sprite.RotationCenter = new Vector2D(_sprite.Width  / 2, _sprite.Height / 2);
            }
            else
            {
                _sprite.RotationCenter = new Vector2D(_sprite.CurrentPosition.X + _sprite.Width / 2, _sprite.CurrentPosition.Y + _sprite.Height / 2);
            }
        }

    }
}
