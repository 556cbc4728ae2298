using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// A part of a scene: its sprites, the sounds it uses and the input it gets.
    /// </summary>
    public class Element
    {
        public Element()
        {
            Sprites = new List<Sprite>();
            SoundEffects = new List<string>();
            CurrentPosition = new Vector2D();
            IsVisible = true;
        }

        public string Name { get; set; }
        public List<Sprite> Sprites { get; private set; }
        public List<string> SoundEffects { get; private set; }
        public Vector2D CurrentPosition { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public bool IsVisible { get; set; }
        public bool IsContainer { get; set; }
        public ElementAlign Alignment { get; set; }
        public bool CanDrag { get; set; }
        public bool IsDragging { get; set; }
        public List<Vector2D> ClickPoints { get; set; }
        public double RotationAngle { get; set; }
        public Vector2D RotationCenter { get; set; }

        public Sprite FindSprite(string name)
        {
            return Sprites.FirstOrDefault(s => s.Name == name);
        }

        /// <summary>
        /// Hit test: the ClickPoints polygon if set, else the element's rectangle if it has a size, else its visible sprites.
        /// </summary>
        public virtual bool CheckClick(Vector2D position)
        {
            // A polygon, when set, wins even if Width and Height are set too.
            if (ClickPoints != null && ClickPoints.Count > 0)
            {
                return MathHelper.PointInPolygon(position, ClickPoints.ToArray());
            }
            if (Width > 0 && Height > 0)
            {
                // Edges count as inside: for an element at (10, 10) with size 100x50, the point
                // (110, 60) hits.
                return position.X >= CurrentPosition.X && position.X <= CurrentPosition.X + Width
                    && position.Y >= CurrentPosition.Y && position.Y <= CurrentPosition.Y + Height;
            }
            // With no polygon and no size, an element without sprites is never hit.
            return Sprites.Any(s => s.Contains(position));
        }

        /// <summary>
        /// Raises OnClick of the visible sprites under the pointer; an element that can drag gets the drag that follows.
        /// </summary>
        public virtual void Click(Vector2D position)
        {
            // This is the only place that sets it. CanDrag turns dragging on, but a false CanDrag
            // leaves a drag already under way as it is.
            IsDragging = IsDragging || CanDrag;
            // The matches are copied first, so a click handler may add or remove sprites without
            // breaking the loop.
            foreach (var sprite in Sprites.Where(s => s.Contains(position)).ToList())
            {
                sprite.Click();
            }
        }

        public virtual void Drag(Vector2D position)
        {
        }

        /// <summary>
        /// Raises OnRelease of the visible sprites under the pointer.
        /// </summary>
        public virtual void Release(Vector2D position)
        {
            foreach (var sprite in Sprites.Where(s => s.Contains(position)).ToList())
            {
                sprite.Release();
            }
        }

        /// <summary>
        /// A text or password box of this element changed (GamePage keeps password texts to itself).
        /// </summary>
        public virtual void WarnTextChanged(string name, string text)
        {
            var sprite = FindSprite(name);
            // A name with no sprite in this element is ignored.
            if (sprite != null)
            {
                sprite.Text = text;
            }
        }

        public virtual void WarnBackButtonPressed()
        {
        }

        public virtual void WarnEnterPressed()
        {
        }
    }
}
