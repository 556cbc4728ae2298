/*
 * Main-menu button whose click hides every image sprite of the active scene, plays its click sound
 * and switches to a new HowToPlayScene.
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
    public class HowToPlayButton : Element
    {
        public HowToPlayButton()
        {
            Sprites.Add(new Sprite("03-002-03-089", this));
            SoundEffects.Add("03-002-05-008");
            // The hit area comes from the element's position and size; the sprite itself gets no
            // position here.
            CurrentPosition = new Vector2D(889, 310);
            Width = 298;
            Height = 126;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
            // Only Image sprites are hidden; label sprites keep their visibility.
            List<Sprite> sprites = Controller.Instance.ActiveScene.Sprites.Where(x => x.Type == SpriteType.Image).ToList();

            foreach (Sprite s in sprites)
            {
                s.IsVisible = false;
            }

            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));

            Controller.Instance.ChangeScene(new HowToPlayScene());
        }
    }
}
