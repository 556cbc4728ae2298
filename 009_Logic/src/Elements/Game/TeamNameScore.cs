/*
 * Shows one sprite from the given resource as a fixed 140 by 52 element, placed 60 units left of
 * the given position with Y and depth unchanged.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class TeamNameScore : Element
    {
        public TeamNameScore(string resource, Vector2D position)
        {
            this.Sprites.Add(new Sprite(resource, this));
            this.Width = 140;
            this.Height = 52;

            this.CurrentPosition = new Vector2D(position.X - 60, position.Y, position.Z);
        }
    }
}
