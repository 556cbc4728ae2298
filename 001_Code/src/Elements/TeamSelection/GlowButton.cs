/*
 * Builds a two-sprite element holding a flag image and a glow image, each with a fixed size and
 * position and both created hidden.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection
{
    public class GlowButton : Element
    {
        public GlowButton(string glowResource, string flagResource)
        {
            Sprite s1 = new Sprite(flagResource, this);
            s1.CurrentPosition = new Vector2D(141, 93);
            s1.Width = 344;
            s1.Height = 344;
            // Neither sprite is made visible anywhere in this class.
            s1.IsVisible = false;
            this.Sprites.Add(s1);

            Sprite s2 = new Sprite(glowResource, this);
            s2.Width = 650;
            s2.Height = 606;
            s2.CurrentPosition = new Vector2D(53, 442);
            s2.IsVisible = false;
            this.Sprites.Add(s2);
        }
    }
}
