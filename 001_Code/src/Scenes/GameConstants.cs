/*
 * Declares shared game enums: the two game phases, the rule results such as foul, kick, goal and
 * golden goal, and the two players.
 */
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Shared;
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public enum GameState
    {
        PlayerPosition,
        GamePlay
    }


    public enum Rules
    {
        Foul,
        Kick,
        None,
        BallOff,
        NotAnnounced,
        Goal,
        GoldenGoal
    }

    public enum Player
    {
        Player1,
        Player2
    }

}
