/*
 * Wraps one 1920 by 640 background sprite in a draggable element, exposing the sprite's position
 * and two flags that other code can set and read.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic {
    public class MovableBackground : UpdateableElement {

        private enum Direction {
            STOP,
            LEFT,
            RIGHT,
        }

        private Direction _direction;

        private Sprite _sprite;

        double _currentX;
        bool _canMove;

        private string currentDirection;

        public string CurrentDirection {
            get { return currentDirection; }
            set { currentDirection = value; }
        }
        bool hasMoved;

        public bool HasMoved {
            get { return hasMoved; }
            set { hasMoved = value; }
        }

        /// <summary>
        /// Reads and writes the sprite's CurrentPosition directly, so this property and the drawn
        /// sprite always report the same position.
        /// </summary>
        public Vector2D Position {
            get { return _sprite.CurrentPosition; }
            set { _sprite.CurrentPosition = value; }
        }

        public MovableBackground() {
            _sprite = new Sprite("03-002-02-004", this);
            _sprite.CurrentPosition = new Vector2D(0, 0, 1);
            _sprite.Width = 1920;
            _sprite.Height = 640;

            Sprites.Add(_sprite);
            CanDrag = true;
            _canMove = true;

            // Starts false and changes only through the HasMoved setter; nothing in this class
            // sets it.
            hasMoved = false;
        }

        double _elapsed; 

        /// <summary>
        /// Adds nothing to the base update, so per-frame behaviour is whatever UpdateableElement
        /// provides.
        /// </summary>
        public override void Update(TimeSpan elapsed) {
            base.Update(elapsed);
        }
    }
}
