/*
 * A fixed-position button on the team selection scene that commits the parent scene's chosen
 * country when clicked. In a one-player game it stores the choice on player 0 and starts the match
 * through the controller. With more players, the first commit stores player 0's country, advances
 * ActivePlayer and opens a new selection scene. The second commit stores player 1's country and
 * moves to the pre-match scene.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection {
    public class GoButton : Element {
        private Scenes.TeamSelectionScene _parent;

        public GoButton(Scenes.TeamSelectionScene parent) {
            SoundEffects.Add("03-002-05-008");

            _parent = parent;

            Sprites.Add(new Sprite("03-002-03-050", this));
            
            Width = 268;
            Height = 132;

            CurrentPosition = new Vector2D(935,673);
        }

        public override void Click(Vector2D position) {
            base.Click(position);

            // Clicks before the parent reports a selection do nothing beyond the base click
            // handling.
            if (_parent.Selected) {
                if (Controller.Instance.Players.Count == 1) {                    
                    ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry = _parent.SelectedCountry;
                    ((ButtonSoccerController)Controller.Instance).Initialize1PlayerGame(_parent.SelectedCountry);
                } else {
                    if (((ButtonSoccerController)Controller.Instance).ActivePlayer == 0) {
                        ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry = _parent.SelectedCountry;                        
                        ((ButtonSoccerController)Controller.Instance).ActivePlayer++;
                        // Player 0's choice is already saved, so the new scene only has to collect
                        // the second team.
                        Controller.Instance.ChangeScene(new Scenes.TeamSelectionScene(2));
                    } else {
                        // Player 1 may not take player 0's country. A matching choice is ignored,
                        // leaving the current scene open for another pick.
                        if (_parent.SelectedCountry != ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry) {
                            ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = _parent.SelectedCountry;
                            ((ButtonSoccerController)Controller.Instance).ChangeScene(new Scenes.PreMatchScene());
                        }
                    }
                }
            }
        }
    }
}
