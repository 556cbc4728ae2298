/*
 * Places a single-sprite element sized 179×26 for a team name or score, shifting the given
 * position 60 units left while keeping its Y and Z.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class TeamNameScore : Element
    {
        public TeamNameScore(string resource, Vector2D position)
        {
            Sprites.Add(new Sprite(resource, this));

            Width = 179f;
            Height = 26f;
            CurrentPosition = new Vector2D(position.X - 60, position.Y, position.Z);
        }

    }
}
