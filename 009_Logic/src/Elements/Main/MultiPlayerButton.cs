/*
 * Menu button that sets up a two-player match. On click it plays the click sound, clears the
 * static single-player flag, sets the controller's game mode to Multiplayer, refills the player
 * list with two new players and opens TeamSelectionScene(1).
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
    public class MultiPlayerButton : Element
    {
        Sprite _sprite;

        public MultiPlayerButton()
        {
            _sprite = new Sprite("03-002-03-088", this);
            _sprite.Width = 298;
            _sprite.Height = 126;
            // The sprite and the element share (889, 175) and 298x126, so the drawn image and the
            // hit area match.
            _sprite.CurrentPosition = new Vector2D(889, 175);

            Sprites.Add(_sprite);

            SoundEffects.Add("03-002-05-008");
            CurrentPosition = new Vector2D(889, 175);
            Width = 298;
            Height = 126;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);

            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            ButtonSoccerConstants.ISSINGLEPLAYER = false;
            ((ButtonSoccerController)Controller.Instance).GameModeEnum = ButtonSoccerController.GameMode.Multiplayer;
            // Empties the existing list in place rather than replacing it, unlike PlayButton; the
            // cast above throws InvalidCastException unless the controller is a
            // ButtonSoccerController.
            Controller.Instance.Players.Clear();

            Controller.Instance.Players.Add(new ButtonSoccerPlayer());
            Controller.Instance.Players.Add(new ButtonSoccerPlayer());

            Controller.Instance.ChangeScene(new TeamSelectionScene(1));

        }
    }
}
