/*
 * Identifies which of the two players, Player1 or Player2, is meant.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public enum Player
    {
        Player1,
        Player2
    }
}
