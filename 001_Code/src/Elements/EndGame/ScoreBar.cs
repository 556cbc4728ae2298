/*
 * Places the 1050 by 103 px end-game score bar image once, at construction: centered horizontally,
 * resting 1 px above the bottom edge of the screen, at depth 2.
 */
#region

using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

#endregion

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
            Sprite barSprite = new Sprite("03-002-03-165", this);
            barSprite.Width = 1050;
            barSprite.Height = 103;
            barSprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - barSprite.Width) / 2f, 
                                                     GameConstants.DefaultGameHeight - barSprite.Height - 1, 2);

            Sprites.Add(barSprite);
        }
    }
}
