/*
 * Single-player entry. A click hides every image sprite of the active scene, plays the click
 * sound, sets ISSINGLEPLAYER to true, gives the controller a fresh list holding one
 * ButtonSoccerPlayer and opens TeamSelectionScene(1).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
    public class PlayButton : Element
    {
        public PlayButton()
        {
            Sprites.Add(new Sprite("03-002-03-087", this));
            SoundEffects.Add("03-002-05-008");
            // The sprite and the element both sit at (889, 40) with size 298x126.
            Sprites[0].CurrentPosition = new Vector2D(889, 40);
            Sprites[0].Width = 298;
            Sprites[0].Height = 126;
            CurrentPosition = new Vector2D(889, 40);
            Width = 298;
            Height = 126;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            List<Sprite> sprites = Controller.Instance.ActiveScene.Sprites.Where(x => x.Type == SpriteType.Image).ToList();

            foreach (Sprite s in sprites)
            {
                s.IsVisible = false;
            }

            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            // Static flag read later, for example by WinnerMessage when it builds the next
            // GameScene.
            ButtonSoccerConstants.ISSINGLEPLAYER = true;
            // GameModeEnum is not touched here, so it keeps whatever value it already had.
            Controller.Instance.Players = new List<Velvetra.Game.Engine.Shared.Player>();
            Controller.Instance.Players.Add(new ButtonSoccerPlayer());
            Controller.Instance.ChangeScene(new TeamSelectionScene(1));
        }
    }
}
