/*
 * Places a fixed goal post sprite on the left or right edge of the pitch at Y 297 and depth 5. The
 * constructor takes the side as a string: only the exact, case-sensitive "Left" picks the left
 * post, and any other value gives the right one. A null side throws when Equals is called on it.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class GoalPost : Element
    {

        readonly Sprite _sprite;
        Vector2D _goalPostLeftPosition;
        Vector2D _goalPostRightPosition;

        public GoalPost(string side)
        {
            Width = 62;
            Height = 215;

            _goalPostLeftPosition = new Vector2D(0, 297);
            _goalPostRightPosition = new Vector2D(GameConstants.DefaultGameWidth - 56, 297);


            if (side.Equals("Left"))
            {
                _sprite = new Sprite("03-002-03-112", this);
                CurrentPosition = new Vector2D(_goalPostLeftPosition.X, _goalPostLeftPosition.Y, 5);
            }
            else
            {
                _sprite = new Sprite("03-002-03-111", this);
                CurrentPosition = new Vector2D(_goalPostRightPosition.X, _goalPostRightPosition.Y, 5);
            }


            Sprites.Add(_sprite);
        }
    }
}
