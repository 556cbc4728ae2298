/*
 * Places the winner and loser labels under the two teams, chosen from the shared goal counters at
 * construction time, so a new instance is needed to reflect a later score.
 */
#region

using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class WinnerLoser : Element
    {
        private Sprite _winnner;
        private Sprite _loser;
        /// <summary>
        /// The P1 pair puts the winner on the left at x 118 and the loser on the right at x 640;
        /// the P2 pair is the same two spots swapped.
        /// </summary>
        private Vector2D _winnerPositionP1;
        private Vector2D _loserPositionP1;
        private Vector2D _winnerPositionP2;
        private Vector2D _loserPositionP2;

        public WinnerLoser()
        {
            _winnner = new Sprite("03-002-03-163", this);
            _winnner.Width = 209;
            _winnner.Height = 70;
            _loser = new Sprite("03-002-03-164", this);
            _loser.Width = 209;
            _loser.Height = 70;
            _winnerPositionP1 = new Vector2D(118, 370);
            _loserPositionP1 = new Vector2D(640, 370);
            _winnerPositionP2 = new Vector2D(640, 370);
            _loserPositionP2 = new Vector2D(118, 370);

            // Only a strict lead for team 1 uses the P1 layout; a draw falls to the else branch
            // and shows team 2 as winner.
            if (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2)
            {
                _winnner.CurrentPosition = new Vector2D(_winnerPositionP1.X, _winnerPositionP1.Y, 3); 
                _loser.CurrentPosition = new Vector2D(_loserPositionP1.X, _loserPositionP1.Y, 3); 
                
            }
            else
            {
                _winnner.CurrentPosition = new Vector2D(_winnerPositionP2.X, _winnerPositionP2.Y, 3);
                _loser.CurrentPosition = new Vector2D(_loserPositionP2.X, _loserPositionP2.Y, 3);
                
            }


            Sprites.Add(_winnner);
            Sprites.Add(_loser);
        }

      
    }
}
