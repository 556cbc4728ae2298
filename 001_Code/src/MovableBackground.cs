/*
 * Provides a draggable 1920 by 640 background image anchored at the origin, wrapped as one
 * updateable element. Its Position property reads and writes the sprite's position directly, so
 * moving the element means moving that sprite.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class MovableBackground : UpdateableElement
    {
        private enum Direction
        {
            STOP,
            LEFT,
            RIGHT
        }
        private Direction _direction;
        private Sprite _sprite;
        private double _currentX;
        private bool _canMove;

        #region Properties
        private string currentDirection;

        /// <summary>
        /// Plain string storage; setting it does not change the _direction field.
        /// </summary>
        public string CurrentDirection
        {
            get { return currentDirection; }
            set { currentDirection = value; }
        }

        public bool HasMoved
        {
            get;
            set;
        }

        public Vector2D Position
        {
            get
            {
                return _sprite.CurrentPosition;
            }
            set
            {
                _sprite.CurrentPosition = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// This element represents the background that should move based on user interactions. 
        /// This new element has been created to avoid unecessary message transmissions between movement cycles.
        /// </summary>
        public MovableBackground()
        {
            this._sprite = new Sprite("03-002-02-004", this);
            this._sprite.CurrentPosition = new Vector2D(0, 0, 1);
            this._sprite.Width = 1920;
            this._sprite.Height = 640;
            Sprites.Add(this._sprite);
            // Dragging is turned on here, while HasMoved starts false and nothing in this class
            // sets it.
            CanDrag = true;
            _canMove = true;
            HasMoved = false;
        }
        #endregion

        #region Base overrides
        private double _elapsed;
        /// <summary>
        /// Update only forwards to the base element, so per-frame behaviour comes entirely from
        /// UpdateableElement.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
        }
        #endregion
    }
}
