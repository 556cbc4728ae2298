/*
 * Plain auto-property record for one button: its index and id, position, direction vectors,
 * distances and angles to ball and goal, and flags. Nothing here derives one value from another,
 * so whatever code fills it must keep the values consistent.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic
{
    public class CpuButton
    {
        public int ButtonIndex { get; set; }
        public int ButtonId { get; set; }
        public bool IsCollidedWithButton { get; set; }
        public Vector2D Position { get; set; }
        public Vector2D DirectionToBall { get; set; }
        public Vector2D DirectionToGoal { get; set; }
        public double DistanceToBall { get; set; }
        public double AngleToBall { get; set; }
        public double DistanceToGoal { get; set; }
        public double AngleToGoal { get; set; }
        public bool HasCleanPathToBall { get; set; }
        public bool GoBack { get; set; }
        public double GoalBallDirectionDiff { get; set;}
    }
}
