/*
 * Places winner and loser labels over the two team sides by comparing the goal counts in
 * ButtonSoccerConstants once, at construction. Left-side positions use x 238 and right-side
 * positions x 850, both at y 493, and player 1 owns the left side. The labels keep their places
 * even if the counts change later.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class WinnerLoser : Element
    {
        #region Private fields

        private Sprite _winnner;
        private Sprite _loser;

        private Vector2D _winnerPositionP1;
        private Vector2D _loserPositionP1;

        private Vector2D _winnerPositionP2;
        private Vector2D _loserPositionP2;

        #endregion

        #region Constructors

        public WinnerLoser()
        {
            this._winnner = new Sprite("03-002-03-163", this);
            this._winnner.Width = 209;
            this._winnner.Height = 70;
            this._loser = new Sprite("03-002-03-164", this);
            this._loser.Width = 209;
            this._loser.Height = 70;

            // The P2 positions mirror the P1 ones, swapping the two sides.
            this._winnerPositionP1 = new Vector2D(238, 493);           
            this._loserPositionP1 = new Vector2D(850, 493);

            this._winnerPositionP2 = new Vector2D(850, 493);

            this._loserPositionP2 = new Vector2D(238, 493);

            // Only a strictly higher player 1 count takes this branch. A draw falls to the else
            // branch and shows the winner label on the right side.
            if (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2)
            {
                this._winnner.CurrentPosition = new Vector2D(this._winnerPositionP1.X, this._winnerPositionP1.Y, 3);
                this._loser.CurrentPosition = new Vector2D(this._loserPositionP1.X, this._loserPositionP1.Y, 3);
            }
            else
            {
                this._winnner.CurrentPosition = new Vector2D(this._winnerPositionP2.X, this._winnerPositionP2.Y, 3);
                this._loser.CurrentPosition = new Vector2D(this._loserPositionP2.X, this._loserPositionP2.Y, 3);
            }
            
            base.Sprites.Add(this._winnner);
            base.Sprites.Add(this._loser);
        }

        #endregion

    }
}
