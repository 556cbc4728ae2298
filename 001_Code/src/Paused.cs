/*
 * Builds the paused overlay: a full-screen 960x640 backdrop at depth 9 with a "paused" label at
 * depth 10 on top. Both start hidden.
 */
#region Using Directives

using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class Paused : Element
    {
        private Sprite _sprite;
        private Sprite _spriteBg;

        public Paused() : base()
        {
            _spriteBg = new Sprite("03-999-03-001", this);
            _spriteBg.Width = 960;
            _spriteBg.Height = 640;
            _spriteBg.IsVisible = false;
            _spriteBg.CurrentPosition = new Vector2D(0, 0, 9);
            Sprites.Add(_spriteBg);

            _sprite = new Sprite("03-002-03-186", this);
            _sprite.Width = 173;
            _sprite.Height = 63;
            // The label uses the same (DefaultGameHeight - 467) / 2 top offset as the music and
            // menu buttons, so it sits above them in the same column.
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _sprite.Width) / 2, (GameConstants.DefaultGameHeight - 467) / 2, 10);
            _sprite.IsVisible = false;
            Sprites.Add(_sprite);
        }
    }
}
