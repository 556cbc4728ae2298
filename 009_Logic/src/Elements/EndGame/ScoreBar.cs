/*
 * Places a single 1050 by 103 bar sprite, centered horizontally and resting one unit above the
 * bottom edge of the default game area, on layer 2.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame
{
    public class ScoreBar : Element
    {
        public ScoreBar()
        {
            AddScoreBar();
        }

        private void AddScoreBar()
        {
            Sprite sprite = new Sprite("03-002-03-165",this);
            sprite.Width = 1050;
            sprite.Height = 103;
            sprite.CurrentPosition = new Vector2D(((GameConstants.DefaultGameWidth - sprite.Width) / 2), GameConstants.DefaultGameHeight - sprite.Height - 1, 2);
            base.Sprites.Add(sprite);
        }
    }
}
