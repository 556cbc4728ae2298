/*
 * Builds a two-sprite element from a flag resource and a glow resource, each with a fixed pixel
 * size and position. Both start hidden, so other code must set IsVisible before either is drawn.
 */
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection {
    public class GlowButton : Element {
        public GlowButton(string glowResource, string flagResource) {
            // The flag is added before the glow, which fixes their order in Sprites.
            Sprite flagSprite = new Sprite(flagResource, this);
            flagSprite.CurrentPosition = new Vector2D(141, 93);
            flagSprite.Width = 344;
            flagSprite.Height = 344;
            flagSprite.IsVisible = false;
            this.Sprites.Add(flagSprite);
            Sprite glowSprite = new Sprite(glowResource, this);
            glowSprite.Width = 650;
            glowSprite.Height = 606;
            glowSprite.CurrentPosition = new Vector2D(53, 442);
            glowSprite.IsVisible = false;
            this.Sprites.Add(glowSprite);
        }
    }
}
