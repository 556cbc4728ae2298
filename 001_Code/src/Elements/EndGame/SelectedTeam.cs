/*
 * Shows each player's chosen country as a large button image with its round flag, player 1 on the
 * left and player 2 on the right. The countries are read once, in the constructor, from the first
 * two entries of the controller's player list. Statics.IdentifiesCountry turns each one into a
 * GenericCountry that supplies the two image names. The end-of-match layout is the same picture
 * moved 70 px higher.
 */
#region

using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class SelectedTeam : Element
    {
        private ButtonSoccerPlayer _player1;
        private ButtonSoccerPlayer _player2;
        private GenericCountry _genericP1;
        private GenericCountry _genericP2;

        private Sprite _spriteP1;
        private Sprite _spriteP2;

        private Sprite _flagP1;
        private Sprite _flagP2;

        /// <summary>
        /// The parameterless form uses the layout that is not the end-of-match one.
        /// </summary>
        public SelectedTeam() : this(false)
        {
        }

        public SelectedTeam(bool isEndMatch)
        {
            _player1 = new ButtonSoccerPlayer();
            _player2 = new ButtonSoccerPlayer();
            // Requires the controller to hold at least two players, both of type
            // ButtonSoccerPlayer, or the index or the cast fails.
            _player1.SelectedCountry = ((ButtonSoccerPlayer)Engine.Shared.Controller.Instance.Players[0]).SelectedCountry;
            _player2.SelectedCountry = ((ButtonSoccerPlayer)Engine.Shared.Controller.Instance.Players[1]).SelectedCountry;
            _genericP1 = Statics.IdentifiesCountry(_player1.SelectedCountry);
            _genericP2 = Statics.IdentifiesCountry(_player2.SelectedCountry);

            _spriteP1 = new Sprite(_genericP1.ButtonUnderReflector, this);
            _spriteP2 = new Sprite(_genericP2.ButtonUnderReflector, this);


            // Flags get depth 2 and buttons depth 1. Flags are 344 px square and buttons 531 by
            // 495 px, with player 2's button 520 px and flag 522 px to the right of player 1's.
            if (!isEndMatch)
            {
                _spriteP1.CurrentPosition = new Vector2D(-50, 140, 1);
                _spriteP1.Width = 531;
                _spriteP1.Height = 495;

                _spriteP2.CurrentPosition = new Vector2D(470, 140, 1);
                _spriteP2.Width = 531;
                _spriteP2.Height = 495;

                _flagP1 = new Sprite(_genericP1.RoundFlag, this);
                _flagP1.CurrentPosition = new Vector2D(45, 85, 2);
                _flagP1.Width = 344;
                _flagP1.Height = 344;

                _flagP2 = new Sprite(_genericP2.RoundFlag, this);
                _flagP2.CurrentPosition = new Vector2D(567, 85, 2);
                _flagP2.Width = 344;
                _flagP2.Height = 344;
            }
            else
            {
                _spriteP1.CurrentPosition = new Vector2D(-50, 70, 1);
                _spriteP1.Width = 531;
                _spriteP1.Height = 495;

                _spriteP2.CurrentPosition = new Vector2D(470, 70, 1);
                _spriteP2.Width = 531;
                _spriteP2.Height = 495;

                _flagP1 = new Sprite(_genericP1.RoundFlag, this);
                _flagP1.CurrentPosition = new Vector2D(45, 10, 2);
                _flagP1.Width = 344;
                _flagP1.Height = 344;

                _flagP2 = new Sprite(_genericP2.RoundFlag, this);
                _flagP2.CurrentPosition = new Vector2D(567, 10, 2);
                _flagP2.Width = 344;
                _flagP2.Height = 344;
            }

            Sprites.Add(_flagP1);
            Sprites.Add(_flagP2);
            Sprites.Add(_spriteP1);
            Sprites.Add(_spriteP2);
        }
    }
}
