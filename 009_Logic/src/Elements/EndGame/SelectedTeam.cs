/*
 * Shows both players' chosen teams side by side, with a large button image and a round flag for
 * each. The constructor reads each selection from the controller's first two players. It resolves
 * each one through Statics.IdentifiesCountry into a GenericCountry, then draws that country's
 * ButtonUnderReflector and RoundFlag resources.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class SelectedTeam : Element
    {
        #region Members

        private ButtonSoccerPlayer _player1;
        private ButtonSoccerPlayer _player2;

        private GenericCountry _genericP1;
        private GenericCountry _genericP2;

        private Sprite _spriteP1;
        private Sprite _spriteP2;

        private Sprite _flagP1;
        private Sprite _flagP2;

        #endregion

        #region Constructors

        /// <summary>
        /// Delegates to the main constructor with false.
        /// </summary>
        public SelectedTeam() : this(false) 
        { 

        }

        public SelectedTeam(bool isEndMatch)
        {
            // Assigning SelectedCountry below sets these local player objects, not the
            // controller's players.
            this._player1 = new ButtonSoccerPlayer();
            this._player2 = new ButtonSoccerPlayer();

            // Requires Controller.Instance.Players to hold at least two entries, both castable to
            // ButtonSoccerPlayer, or the constructor throws.
            this._player1.SelectedCountry = ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry;      
            this._player2.SelectedCountry = ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry;

            this._genericP1 = Statics.IdentifiesCountry(this._player1.SelectedCountry);
            this._genericP2 = Statics.IdentifiesCountry(this._player2.SelectedCountry);

            this._spriteP1 = new Sprite(this._genericP1.ButtonUnderReflector, this);
            this._spriteP2 = new Sprite(this._genericP2.ButtonUnderReflector, this);

            // Each button image is 650 wide, placed at x 0 and x 630, so the two overlap by 20
            // units in the middle. Both sit on layer 1, beneath the flags on layer 2.
            this._spriteP1.CurrentPosition = new Vector2D(0, 120, 1);
            this._spriteP1.Width = 650;
            this._spriteP1.Height = 606;

            this._spriteP2.CurrentPosition = new Vector2D(630, 120, 1);
            this._spriteP2.Width = 650;
            this._spriteP2.Height = 606;

            this._flagP1 = new Sprite(this._genericP1.RoundFlag, this);
            // At x 159, the 344-wide flag spans x 159 to 503, over the left button image. The
            // second flag is placed the same way at x 790 over the right one.
            this._flagP1.CurrentPosition = new Vector2D(159, 124, 2);
            this._flagP1.Width = 344;
            this._flagP1.Height = 344;

            this._flagP2 = new Sprite(this._genericP2.RoundFlag, this);
            this._flagP2.CurrentPosition = new Vector2D(790, 124, 2);
            this._flagP2.Width = 344;
            this._flagP2.Height = 344;

            base.Sprites.Add(this._flagP1);
            base.Sprites.Add(this._flagP2);
            base.Sprites.Add(this._spriteP1);
            base.Sprites.Add(this._spriteP2);
        }

        #endregion
    }
}
