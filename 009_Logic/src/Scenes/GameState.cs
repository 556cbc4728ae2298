/*
 * Declares the two states a match can be in: PlayerPosition and GamePlay.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public enum GameState
    {
        PlayerPosition,
        GamePlay
    }
}
