/*
 * On click, plays a sound and marks the game as multiplayer in both ButtonSoccerConstants and the
 * controller. It then resets the player list to two new players and opens TeamSelectionScene(1).
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
    public class MultiPlayerButton : Element
    {
        private Sprite _sprite;
        public MultiPlayerButton ()
        {
            // The sprite gets the same position and size as the element itself.
            _sprite = new Sprite("03-002-03-088", this)
            {
                Width = 298,
                Height = 126,
                CurrentPosition = new Vector2D(630, 155)
            };

            base.Sprites.Add(_sprite);
            base.CurrentPosition = new Vector2D(630, 155);
            base.Width = 298;
            base.Height = 126;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));

            // The controller cast throws if the controller is not a ButtonSoccerController. The
            // player list is cleared in place, so existing references to it see the two new
            // players.
            ButtonSoccerConstants.ISSINGLEPLAYER = false;
            ((ButtonSoccerController)Engine.Shared.Controller.Instance).GameModeEnum = ButtonSoccerController.GameMode.Multiplayer;
            Engine.Shared.Controller.Instance.Players.Clear();
            Engine.Shared.Controller.Instance.Players.Add(new ButtonSoccerPlayer());
            Engine.Shared.Controller.Instance.Players.Add(new ButtonSoccerPlayer());

            Controller.Instance.ChangeScene(new Scenes.TeamSelectionScene(1));
        }
    }
}
