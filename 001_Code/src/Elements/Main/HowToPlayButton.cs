/*
 * On click, hides every image sprite in the active scene, plays the click sound and switches to a
 * new HowToPlayScene.
 */
using System;
using System.Linq;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
    public class HowToPlayButton : Element
    {
        public HowToPlayButton()
        {
            base.Sprites.Add(new Sprite("03-002-03-089", this));
            base.SoundEffects.Add("03-002-05-008");
            base.CurrentPosition = new Vector2D(630, 280);
            base.Width = 298;
            base.Height = 126;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            // Only image-type sprites are hidden; text sprites keep their current visibility until
            // the scene changes.
            var spritesToReset = Controller.Instance.ActiveScene.Sprites.Where(x => x.Type == SpriteType.Image).ToList();
            foreach (var sprit in spritesToReset) { sprit.IsVisible = false; }
            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            Controller.Instance.ChangeScene(new Scenes.HowToPlayScene());
        }
    }
}
