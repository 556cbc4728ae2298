/*
 * On click, hides every image sprite in the active scene and plays a sound. It then marks the game
 * as single-player, gives the controller a fresh list with one player and opens
 * TeamSelectionScene(1).
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
    public class PlayButton : Element
    {
        public PlayButton()
        {
            base.Sprites.Add(new Sprite("03-002-03-087", this));
            base.SoundEffects.Add("03-002-05-008");
            // Sprites[0] is the sprite added just above, and it gets the same position and size as
            // the element.
            base.Sprites[0].CurrentPosition = new Vector2D(630, 20);
            base.Sprites[0].Width = 298;
            base.Sprites[0].Height = 126;
            base.CurrentPosition = new Vector2D(630, 20);
            base.Width = 298;
            base.Height = 126;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            var spritesToReset = Controller.Instance.ActiveScene.Sprites.Where(x => x.Type == SpriteType.Image).ToList();
            foreach (var sprit in spritesToReset) { sprit.IsVisible = false; }
            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            ButtonSoccerConstants.ISSINGLEPLAYER = true;
            // A new list is assigned instead of clearing the old one, so code still holding the
            // previous list keeps its old players.
            Controller.Instance.Players = new List<Player>();
            Controller.Instance.Players.Add(new ButtonSoccerPlayer());
            Controller.Instance.ChangeScene(new Scenes.TeamSelectionScene(1));
        }
    }
}
