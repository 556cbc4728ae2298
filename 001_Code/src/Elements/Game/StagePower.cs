/*
 * Lists five power stages followed by an off value, in declared order.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public enum StagePower
    {
        stage1,
        stage2,
        stage3,
        stage4,
        stage5,
        off
    }
}
