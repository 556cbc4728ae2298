using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection {
    public class GlowButton : Element {
        public GlowButton(string glowResource, string flagResource) {
            Sprite glowSprite = new Sprite(flagResource, this);
            glowSprite.CurrentPosition = new Vector2D(141, 93);
            glowSprite.Width = 344;
            glowSprite.Height = 344;
            glowSprite.IsVisible = false;
            this.Sprites.Add(glowSprite);
            Sprite unglowedSprite = new Sprite(glowResource, this);
            unglowedSprite.Width = 650;
            unglowedSprite.Height = 606;
            unglowedSprite.CurrentPosition = new Vector2D(53, 442);
            unglowedSprite.IsVisible = false;
            this.Sprites.Add(unglowedSprite);
        }
    }
}
