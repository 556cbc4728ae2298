using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Animations;


namespace Velvetra.Game.ButtonSoccer.Logic
{
	/// <summary>
	/// Button of the CPU
	/// </summary>
	public class CpuButton
	{
		#region Properties
        /// <summary>
        /// Gets or sets the index of the button.
        /// </summary>
        /// <value>The button index.</value>
        public int ButtonIndex
        {
            // This is kept apart from ButtonId. Both default to 0, and nothing here keeps the two
            // in step.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the button identifier.
        /// </summary>
        /// <value>The button identifier.</value>
        public int ButtonId
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is collided with button.
        /// </summary>
        /// <value>The button collided.</value>
        public bool IsCollidedWithButton
        {
            // Stays false until set, and this class never clears it, so a true value remains until
            // a caller resets it.
            get;
            set;
        }
		#region MACHINE LEARNING - CPU
		/// <summary>
		/// Gets or sets the position of the player.
		/// </summary>
		/// <value>
		/// The position.
		/// </value>
		public Velvetra.Game.Engine.Shared.Position.Vector2D Position
        {
            // Stored as given. Setting Position does not recompute the directions, distances or
            // angles below; callers must refresh them together.
            get;
            set;
        }
		
		/// <summary>
		/// Gets or sets the direction to ball.
		/// </summary>
		/// <value>
		/// The direction to ball.
		/// </value>
		public Velvetra.Game.Engine.Shared.Position.Vector2D DirectionToBall
        {
            get;
            set;
        }

		/// <summary>
		/// Gets or sets the direction to goal.
		/// </summary>
		/// <value>
		/// The direction to goal.
		/// </value>
		public Velvetra.Game.Engine.Shared.Position.Vector2D DirectionToGoal
        {
            get;
            set;
        }

		/// <summary>
		/// Gets or sets the distance to ball.
		/// </summary>
		/// <value>
		/// The distance to ball.
		/// </value>
		public double DistanceToBall
        {
            // This is not derived from Position. It reads 0 until assigned, which looks like a
            // button touching the ball.
            get;
            set;
        }

		/// <summary>
		/// Gets or sets the angle to ball.
		/// </summary>
		/// <value>
		/// The angle to ball.
		/// </value>
		public double AngleToBall
        {
            // No unit or range is enforced; the value is kept exactly as assigned.
            get;
            set;
        }
		
		/// <summary>
		/// Gets or sets the distance to goal.
		/// </summary>
		/// <value>
		/// The distance to goal.
		/// </value>
		public double DistanceToGoal
        {
            get;
            set;
        }
		
		/// <summary>
		/// Gets or sets the angle to goal.
		/// </summary>
		/// <value>
		/// The angle to goal.
		/// </value>
		public double AngleToGoal
        {
            get;
            set;
        }
		
		/// <summary>
		/// Gets or sets a value indicating whether this instance has clean path to ball.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance has clean path to ball; otherwise, <c>false</c>.
	    /// </value>
	    public bool HasCleanPathToBall 
        {
            // Defaults to false, so a button whose data was never filled in reports a blocked
            // path.
            get;
            set;
        }

		/// <summary>
		/// Gets or sets a value indicating whether this instance goes back.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance go back; otherwise, <c>false</c>.
		/// </value>
		public bool GoBack
        {
            get;
            set;
        }

		/// <summary>
        /// Gets or sets the goal ball direction diff.
        /// </summary>
        /// <value>
        /// The goal ball direction diff.
        /// </value>
        public double GoalBallDirectionDiff
        {
            // Stored, not computed from DirectionToGoal and DirectionToBall, so it goes stale if
            // only those are updated.
            get;
            set;
        }
#endregion
#endregion
	}
}
