/*
 * Sizes an intro animation element to 300 by 386 and centres it in the default game area.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared.Animations
{
    public class AnimationIntro : Element
    {
        public AnimationIntro()
        {
            Width = 300;
            Height = 386;
            // Width and Height must be set first because centring reads them; for a default width
            // of 800, X is 400 - 150 = 250.
            CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth/2 - (Width/2), GameConstants.DefaultGameHeight/2 - (Height/2));
        }
    }
}
