/*
 * Adds a hidden menu button that returns to the main scene when clicked.
 */
#region Using Directives

using Velvetra.Game.Engine.Elements;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class MenuButton : Element
    {
        private Sprite _sprite;

        public MenuButton()
        {
            _sprite = new Sprite("03-002-03-181", this);
            _sprite.Width = 326;
            _sprite.Height = 96;
            _sprite.IsVisible = false;
            _sprite.OnClick += new Sprite.ClickEvent(_sprite_OnClick);
            // Horizontally centred. The vertical offset (DefaultGameHeight - 467) / 2 is shared
            // with the pause label and music button, placed at +0, +200 and +400 respectively, so
            // the three stack in one column.
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _sprite.Width) / 2, (GameConstants.DefaultGameHeight - 467) / 2 + 400, 10);
            Sprites.Add(_sprite);
        }

        /// <summary>
        /// Replaces the whole current scene with a new MainScene instance, so no state from the
        /// running match is kept.
        /// </summary>
        void _sprite_OnClick(object sender, System.EventArgs e)
        {
            Controller.Instance.ChangeScene(new Logic.Scenes.MainScene());
        }


        public override void Click(Vector2D position)
        {
            base.Click(position);
        }
    }
}
