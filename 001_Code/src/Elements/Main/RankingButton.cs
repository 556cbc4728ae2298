/*
 * On click, hides every image sprite in the active scene, plays a sound and shows MainScene's
 * Score, without changing scene.
 */
using System;
using System.Linq;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Main
{
    public class RankingButton : Element
    {
        public RankingButton()
        {
            base.Sprites.Add(new Sprite("03-002-03-090", this));
            base.SoundEffects.Add("03-002-05-008");
            base.CurrentPosition = new Vector2D(630, 415);
            base.Width = 298;
            base.Height = 126;
        }
        public override void Click(Vector2D position)
        {
            var spritesToReset = Controller.Instance.ActiveScene.Sprites.Where(x => x.Type == SpriteType.Image).ToList();
            foreach (var sprit in spritesToReset) { sprit.IsVisible = false; }
            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            MainScene.Instance.Score.Show();
            // Unlike the other buttons here, base.Click runs last, after the score is shown.
            base.Click(position);
        }
    }
}
