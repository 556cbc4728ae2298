using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    /// <summary>
    /// Draws a hidden 326×96 button and passes its clicks to a callback given to the constructor,
    /// with the button itself as the sender. Its Y, (DefaultGameHeight - 467) / 2 + 400, places it
    /// in a column with the pause label at offset 0 and the music button at offset 200. Click only
    /// forwards to the base implementation.
    /// </summary>
    public class MenuButton : Element
    {
        Sprite _sprite;

        public delegate void MainMenuClick(Object sender);
        private MainMenuClick _mainMenuClick;

        public MenuButton(MainMenuClick mainMenuClick)
        {
            _sprite = new Sprite("03-002-03-181", this);
            _sprite.Width = 326;
            _sprite.Height = 96;
            _sprite.IsVisible = false;
            _sprite.OnClick += new Sprite.ClickEvent(_sprite_OnClick);
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _sprite.Width) / 2, (GameConstants.DefaultGameHeight - 467) / 2 + 400, 10);
            Sprites.Add(_sprite);

            _mainMenuClick = mainMenuClick;
        }

        void _sprite_OnClick(Object sender, EventArgs e)
        {
            // If the constructor received a null callback, this call throws on the first click.
            _mainMenuClick(this);
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
        }
    }
}
