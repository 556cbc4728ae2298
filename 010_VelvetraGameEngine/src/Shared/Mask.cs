/*
 * Integer-sized rectangular area anchored at a Vector2D; both constructors set Position, and the
 * parameterless one leaves Width and Height at zero.
 */
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    public class Mask
    {
        #region Public Properties

        public int Width { get; set; }
        public int Height { get; set; }
        public Vector2D Position { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public Mask()
        {
            Position = new Vector2D();
        }

        public Mask(int x, int y, int width, int height)
        {
            Width = width;
            Height = height;
            // Unlike Rectangle, the position takes a third argument, fixed at 49.
            Position = new Vector2D(x, y, 49);
        }
        #endregion Public Constructors
    }
}
