/*
 * Draws one goal frame at the side of the pitch chosen by the constructor argument. It uses one of
 * two fixed images and is vertically centred on the game area.
 */
#region Using Directives

using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class GoalPost : Element
    {
        #region [ Constants ]
        private const string GOAL_POST_LEFT = "03-002-03-112";
        private const string GOAL_POST_RIGHT = "03-002-03-111";

        private readonly Sprite _sprite;
        private Vector2D _goalPostLeftPosition;
        private Vector2D _goalPostRightPosition;        
        #endregion

        /// <summary>
        /// Only the exact string "Left" selects the left goal. Any other value, including "left",
        /// gives the right goal.
        /// </summary>
        public GoalPost(string side)
            : base()
        {
            var edgeOffset = 12;
            Width = 53;
            Height = 213;
            // Both positions are vertically centred and then shifted 5 px down. The left post sits
            // 12 px past the left edge, and the right one 12 px past the right edge.
            _goalPostLeftPosition = new Vector2D(0 - edgeOffset, GameConstants.DefaultGameHeight / 2 - Height / 2+5);
            _goalPostRightPosition = new Vector2D(GameConstants.DefaultGameWidth - Width + edgeOffset, GameConstants.DefaultGameHeight / 2 - Height / 2+5);
            if (side.Equals("Left"))
            {
                _sprite = new Sprite(GOAL_POST_LEFT, this);
                // Depth 5 is copied onto the chosen position; the stored side positions carry no
                // depth.
                CurrentPosition = new Vector2D(_goalPostLeftPosition.X, _goalPostLeftPosition.Y, 5);
            }
            else
            {
                _sprite = new Sprite(GOAL_POST_RIGHT, this);
                CurrentPosition = new Vector2D(_goalPostRightPosition.X, _goalPostRightPosition.Y, 5);
            }
            Sprites.Add(_sprite);
        }
    }
}
