/*
 * Shifts a set of elements horizontally as the user drags across the scene, producing a
 * parallax-like background. A press records the starting X, each drag event moves every listed
 * element by a fifth of the distance from that start, and release ends the motion. Presses are
 * ignored until the first Update has run.
 */
using System;
using System.Collections.Generic;
using Velvetra.Book.Engine.Shared.Elements;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Scenes
{
    public class MoveableBackgroundScene : Scene
    {
        public List<MoveableElement> ElementsToMoveWith { get; set; }
        double _initialX;
        bool _isMoving;
        bool _canMove;

        public MoveableBackgroundScene()
        {
            ElementsToMoveWith = new List<MoveableElement>();
        }

        #region Scene

        public override void WarnElementsOfClick(Vector2D position)
        {
            if (_canMove)
            {
                base.WarnElementsOfClick(position);
                // Drag offsets are measured from this press point, not from the previous drag
                // event.
                _initialX = position.X;
                _isMoving = true;
            }
        }

        public override void WarnElementsOfDrag(Vector2D position)
        {
            base.WarnElementsOfDrag(position);

            if (_isMoving)
            {
                foreach (var element in ElementsToMoveWith)
                {
                    // Pressing at X 100 and dragging to 150 calls Move(10) on each element.
                    element.Move((position.X - _initialX) * 0.2);
                }
            }
        }

        public override void WarnElementsOfRelease(Vector2D position)
        {
            base.WarnElementsOfRelease(position);
            _isMoving = false;
        }

        public override void Update(TimeSpan elapsed)
        {
            // Set on every Update, so clicks before the first frame do not start a move.
            _canMove = true;
            base.Update(elapsed);
        }

        #endregion
    }
}
