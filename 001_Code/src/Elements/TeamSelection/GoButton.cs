/*
 * Handles the confirm button of the team selection screen. It passes the country chosen on the
 * parent TeamSelectionScene to the players and advances the game flow. With one player it starts
 * the quarter-final. With two players it records the first choice and opens a second selection
 * scene, then records the second choice and moves to the pre-match scene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection
{
    public class GoButton : Element
    {
        private TeamSelectionScene _parent;

        public GoButton(TeamSelectionScene parent)
        {
            this.SoundEffects.Add("03-002-05-008");//BUTTON CLICK SOUND

            this._parent = parent;

            this.Sprites.Add(new Sprite("03-002-03-050", this));
            this.Width = 268 ;
            this.Height = 132;
            this.CurrentPosition = new Vector2D(55, 510, 2);
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);

            ButtonSoccerController buttonSoccerController = ((ButtonSoccerController)ButtonSoccerController.Instance);

            // Clicks do nothing until the parent scene reports a selection.
            if (_parent.Selected)
            {
                if (Controller.Instance.Players.Count == 1)
                {
                    ((ButtonSoccerPlayer)buttonSoccerController.Players[0]).SelectedCountry = _parent.SelectedCountry;
                    buttonSoccerController.InitializeQuarterFinal(_parent.SelectedCountry);
                }
                else
                {
                    // ActivePlayer 0 marks the first pick; incrementing it before the scene change
                    // routes the next confirm click to the else branch below.
                    if (((ButtonSoccerController)ButtonSoccerController.Instance).ActivePlayer == 0)
                    {
                        ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry = _parent.SelectedCountry;
                        ((ButtonSoccerController)ButtonSoccerController.Instance).ActivePlayer += 1;
                        Controller.Instance.ChangeScene(new TeamSelectionScene(2));
                    }
                    else
                    {
                        // The second player cannot take the first player's country; a matching
                        // pick leaves the scene as it is and waits for another choice.
                        if (_parent.SelectedCountry != ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry)
                        {
                            ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = _parent.SelectedCountry;
                            ((ButtonSoccerController)ButtonSoccerController.Instance).ChangeScene(new PreMatchScene());
                        }
                    }
                }
            }
        }
    }
}
