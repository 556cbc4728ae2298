/*
 * Declares the seven Rules values, from Foul to GoldenGoal, including None.
 */
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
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
}
