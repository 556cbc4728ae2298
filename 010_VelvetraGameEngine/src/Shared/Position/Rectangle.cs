/*
 * Rectangle with double width and height anchored at a Vector2D position; constructors either
 * default the position, take a given Vector2D, or build one from integer coordinates.
 */
namespace Velvetra.Game.Engine.Shared.Position
{
    public class Rectangle
    {
        #region Public Properties

        public Vector2D Position { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }

        #endregion Public Properties

        #region Public Constructors

        public Rectangle()
        {
            Position = new Vector2D();
        }

        public Rectangle(Vector2D position, double width, double height)
        {
            Position = position;
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Coordinates are whole numbers here even though the size is fractional.
        /// </summary>
        public Rectangle(int x, int y, double width, double height)
        {
            Position = new Vector2D(x, y);
            Width = width;
            Height = height;
        }

        #endregion Public Constructors
    }
}
