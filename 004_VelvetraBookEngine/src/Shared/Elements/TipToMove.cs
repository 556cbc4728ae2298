/*
 * Shows an animated arrow whose side and rotation follow the horizontal offset of a background,
 * which the owner supplies through BackgroundPosition. Each Update picks Right when that X is
 * below minus half the game width, and Left otherwise. ArrowDirection moves the sprite only when
 * the choice differs from the _right flag, so positions are written once per change rather than
 * every frame. The sprite's visibility is copied from the element's own IsVisible at the end of
 * each Update.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class TipToMove : UpdateableElement
    {
        enum ArrowDirectionEnum
        { 
            Right,
            Left
        }

        private Vector2D _backgroundPosition;
        private Sprite _sprite;
        /// <summary>
        /// Remembers the last direction applied, so ArrowDirection acts only on a change.
        /// </summary>
        private bool _right;
        /// <summary>
        /// Only the value 2 is tested; it selects the alternative placements in ArrowDirection.
        /// </summary>
        private int  _deviceType;

        /// <summary>
        /// animationDuration is handed straight to the sprite's AnimationDuration, 0.035 when
        /// omitted.
        /// </summary>
        public TipToMove(int deviceType, double animationDuration = 0.035)
        {
            _deviceType = deviceType;

            _sprite = new Sprite("02-999-03-046-001", this);
            _sprite.GenerateResources("02-999-03-046-", 1, 7);
            _sprite.CanAnimate = true;
            _sprite.IsAnimationAutoLoop = true;
            _sprite.AnimationDuration = animationDuration;
            _sprite.Width = 183;
            _sprite.Height = 100;
            _sprite.RotationCenter = new Vector2D(_sprite.Width / 2, _sprite.Height / 2);
            // Initial placement hugs the right edge at depth 15; it matches neither branch of
            // ArrowDirection exactly.
            _sprite.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth - _sprite.Width, GameConstants.DefaultGameHeight / 2 + _sprite.Height / 3, 15);
            Sprites.Add(_sprite);

            // Starting as right means the first Update with a background X at or above the
            // threshold runs the Left branch and repositions. If X starts below it, the Right
            // branch does nothing and the initial placement stays.
            _right = true;
            // Gives Update a non-null vector to read before the setter is ever used.
            _backgroundPosition = new Vector2D();
        }

        public Vector2D BackgroundPosition
        { 
            get { return _backgroundPosition; }
            set{ _backgroundPosition = value; }
        }

        public override void Update (TimeSpan elapsed)
        {
            base.Update(elapsed);

            // The comparison is strict, so an X of exactly minus half the game width still selects
            // Left.
            if (_backgroundPosition.X < -(GameConstants.DefaultGameWidth / 2))
            {
                ArrowDirection(ArrowDirectionEnum.Right);
            }
            else
            {
                ArrowDirection(ArrowDirectionEnum.Left);
            }

            _sprite.IsVisible = IsVisible;
        }

        private void ArrowDirection(ArrowDirectionEnum arrowDirection)
        {
            switch(arrowDirection)
            {
                case ArrowDirectionEnum.Right:
                {
                    if (!_right)
                    {
                        // The 180-degree turn flips the arrow relative to the Left state's 360,
                        // which equals no rotation.
                        _sprite.RotationAngle = 180;
                        if(_deviceType == 2)
                        {
                            // With the 183-pixel width, X becomes 122, leaving the arrow partly
                            // inside the left side.
                            _sprite.CurrentPosition.X = 2 * _sprite.Width / 3;
                            _sprite.CurrentPosition.Y = GameConstants.DefaultGameHeight / 2 + _sprite.Height / 3;
                        }
                        else
                        {
                            // On other device types the arrow sits flush at the left edge,
                            // vertically centered on its own height.
                            _sprite.CurrentPosition.X = 0;
                            _sprite.CurrentPosition.Y = GameConstants.DefaultGameHeight / 2 - _sprite.Height / 2;
                        }
                        _right = true;
                    }
                    break;
                }
                case ArrowDirectionEnum.Left:
                {
                    if (_right)
                    {
                        _sprite.RotationAngle = 360;
                        if(_deviceType == 2)
                        {
                            // Mirrors the device-type-2 Right case: X = game width − 122.
                            _sprite.CurrentPosition.X = GameConstants.DefaultGameWidth - 2 * _sprite.Width / 3;
                            _sprite.CurrentPosition.Y = GameConstants.DefaultGameHeight / 2 + _sprite.Height / 3;
                        }
                        else
                        {
                            // Flush with the right edge; Y is two thirds of the sprite height
                            // above the vertical middle.
                            _sprite.CurrentPosition.X = GameConstants.DefaultGameWidth - _sprite.Width;
                            _sprite.CurrentPosition.Y = GameConstants.DefaultGameHeight / 2 - 2 * _sprite.Height / 3;
                        }
                        _right = false;
                    }
                    break;
                }
            }
        }

    }
}
