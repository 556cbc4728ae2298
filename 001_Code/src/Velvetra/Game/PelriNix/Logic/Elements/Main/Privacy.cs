/*
 * An element with a single 83 by 84 image at (190, 10), the same size as the music and sound icons
 * at X 10 and 100. It has no click handling.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.PelriNix.Logic.Elements.Main
{
    public class Privacy : Element
    {
        public Privacy()
        {
            Sprite spriteDesc = new Sprite("03-002-03-199", this);           

            spriteDesc.Width = 83;
            spriteDesc.Height = 84;

            spriteDesc.CurrentPosition = new Vector2D(190, 10, 5);

            Sprites.Add(spriteDesc);

        
            
        }
    }
}
