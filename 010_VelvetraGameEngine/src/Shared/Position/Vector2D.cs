using Velvetra.Game.Engine.Shared.Helpers;

namespace Velvetra.Game.Engine.Shared.Position
{
    /// <summary>
    /// A point in game coordinates (top-left origin); Z is the draw order. A class: callers move positions in place.
    /// </summary>
    public class Vector2D
    {
        public Vector2D()
        {
        }

        /// <summary>
        /// Z defaults to 0, the lowest draw layer.
        /// </summary>
        public Vector2D(double x, double y) : this(x, y, 0)
        {
        }

        public Vector2D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// Setters write in place: a sprite without its own position returns its parent's instance,
        /// so changing X through it moves the parent.
        /// </summary>
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector2D NormalizeVector2()
        {
            return MathHelper.NormalizeVector2D(this);
        }

        public double DistanceBetweenPoints(Vector2D other)
        {
            return MathHelper.DistanceBetweenPoints(this, other);
        }
    }
}
