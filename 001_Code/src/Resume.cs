/*
 * Provides a hidden resume button that turns a click into a flag: clicking the sprite sets
 * ResumeGame, which other code reads to continue the game. The button is 326 by 96 px, centered
 * horizontally, and placed 100 px below the top of a 467 px tall area centered on the screen, at
 * depth 10.
 */
#region

using System;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Actions;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using GameConstants = Velvetra.Game.Engine.Shared.GameConstants;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class Resume : Element
    {
        private Sprite _sprite;
        public bool ResumeGame { get; set; }
        public Resume()
        {
            _sprite = new Sprite("03-002-03-180", this);
            _sprite.Width = 326;
            _sprite.Height = 96;
            _sprite.IsVisible = false;
            _sprite.OnClick += new Sprite.ClickEvent(_sprite_OnClick);
            _sprite.CurrentPosition = new Vector2D(
                            (Engine.Shared.GameConstants.DefaultGameWidth - _sprite.Width) / 2,
                            ((Engine.Shared.GameConstants.DefaultGameHeight - 467) / 2) + 100, 10
                            );
            Sprites.Add(_sprite);
        }

        void _sprite_OnClick(object sender, EventArgs e)
        {
            // Nothing here clears the flag or shows the sprite; both are left to the code that
            // uses this element.
            ResumeGame = true;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);   
        }
    }
}
