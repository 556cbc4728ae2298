/*
 * Draws a centered clickable button. Clicking it plays its sound and switches the controller to a
 * new HeadsOrTailsScene.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class ButtonPlayAgain : Element
    {
        private Sprite _sprite;

        public ButtonPlayAgain()
        {
            this._sprite = new Sprite("03-002-03-166", this);
            this._sprite.Width = 307;
            this._sprite.Height = 67;
            // Both positions center the 307-wide sprite horizontally. The element sits at y 380,
            // while the sprite itself is drawn at y 480 on layer 4.
            base.CurrentPosition = new Vector2D(((GameConstants.DefaultGameWidth - this._sprite.Width) / 2), 380, 4);
            this._sprite.CurrentPosition = new Vector2D(((GameConstants.DefaultGameWidth - this._sprite.Width) / 2), 480, 4);
            this._sprite.OnClick += new Sprite.ClickEvent(this._sprite_OnClick);
            base.Sprites.Add(this._sprite);
            // Lists the click sound among the element's sound effects; it is the same resource
            // that the click handler plays.
            base.SoundEffects.Add("03-002-05-008");
        }

        private void _sprite_OnClick(object sender, EventArgs e)
        {
            ManagerHelper.Audio.Play(new Sound("03-002-05-008"));
            Controller.Instance.ChangeScene(new HeadsOrTailsScene());
        }
    }
}
