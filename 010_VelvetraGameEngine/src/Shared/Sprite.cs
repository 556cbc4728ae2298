/*
 * Keeps what is needed to draw one part of an element: resources, text, font and ad fields, plus
 * hit testing, click events and a frame animation. Position, size and rotation come from the
 * parent element through nullable backing fields until a value is set on the sprite. Update only
 * moves the frame index. SelectResource copies the matching resource into CurrentResource, so the
 * resource shown changes once SelectResource runs after Update.
 */
using System;
using System.Collections.Generic;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// A drawable of an element: an image (one resource per animation frame), a text or an ad.
    /// Position, size and rotation follow the parent element until they are set on the sprite.
    /// </summary>
    public class Sprite
    {
        public delegate void ClickEvent(object sender, EventArgs e);
        public delegate void ReleaseEvent(object sender, EventArgs e);

        public event ClickEvent OnClick;
        public event ReleaseEvent OnRelease;
        public event EventHandler OnMouseLeave;

        /// <summary>
        /// Each nullable field stays null until set, and its getter below then falls back to the
        /// parent.
        /// </summary>
        private Vector2D _position;
        private Vector2D _rotationCenter;
        private double? _width;
        private double? _height;
        private double? _rotationAngle;
        /// <summary>
        /// _frame indexes Resources; _step is +1 forward and -1 while reversing; _plays counts
        /// finished runs against AnimationRepeatCount.
        /// </summary>
        private int _frame;
        private int _step = 1;
        private int _plays;

        public Sprite(string resource, Element parent)
        {
            Parent = parent;
            Name = resource;
            Resources = new List<string> { resource };
            CurrentResource = resource;
            Type = SpriteType.Image;
            IsVisible = true;
            Opacity = 1;
            FontColor = "#000000";
            AnimationDuration = 0.035;
            AnimationRepeatCount = 1;
        }

        public string Name { get; set; }
        public Element Parent { get; set; }
        public SpriteType Type { get; set; }
        public virtual List<string> Resources { get; protected set; }
        public virtual string CurrentResource { get; set; }
        public bool IsVisible { get; set; }
        public double Opacity { get; set; }
        public Flip Flip { get; set; }

        public Vector2D CurrentPosition
        {
            // Without a parent the sprite creates and keeps its own origin. With a parent nothing
            // is stored, so it follows the parent until a position is set.
            get { return _position ?? (Parent != null ? Parent.CurrentPosition : _position = new Vector2D()); }
            set { _position = value; }
        }

        public double Width
        {
            // Falls back to the parent, or to 0 without one; a sprite with no size then has a
            // zero-area click box.
            get { return _width ?? (Parent != null ? Parent.Width : 0); }
            set { _width = value; }
        }

        public double Height
        {
            get { return _height ?? (Parent != null ? Parent.Height : 0); }
            set { _height = value; }
        }

        public double RotationAngle
        {
            get { return _rotationAngle ?? (Parent != null ? Parent.RotationAngle : 0); }
            set { _rotationAngle = value; }
        }

        public Vector2D RotationCenter
        {
            // Unlike the other fallbacks this can stay null when neither the sprite nor its parent
            // has a center.
            get { return _rotationCenter ?? (Parent != null ? Parent.RotationCenter : null); }
            set { _rotationCenter = value; }
        }

        public Vector2D Center
        {
            // Example: position (100, 50) and size 40×20 give center (120, 60).
            get { return new Vector2D(CurrentPosition.X + Width / 2, CurrentPosition.Y + Height / 2); }
        }

        public double Radius
        {
            // Uses the width alone, so a 40×20 sprite has radius 20.
            get { return Width / 2; }
        }

        public Vector2D[] GetSquareClickRange()
        {
            var p = CurrentPosition;
            // Corners of the unrotated box in path order for the polygon test; RotationAngle is
            // not applied.
            return new[] { new Vector2D(p.X, p.Y), new Vector2D(p.X + Width, p.Y), new Vector2D(p.X + Width, p.Y + Height), new Vector2D(p.X, p.Y + Height) };
        }

        internal bool Contains(Vector2D position)
        {
            return IsVisible && MathHelper.PointInPolygon(position, GetSquareClickRange());
        }

        public void Click()
        {
            if (OnClick != null)
            {
                OnClick(this, EventArgs.Empty);
            }
        }

        internal void Release()
        {
            if (OnRelease != null)
            {
                OnRelease(this, EventArgs.Empty);
            }
        }

        internal void MouseLeave()
        {
            if (OnMouseLeave != null)
            {
                OnMouseLeave(this, EventArgs.Empty);
            }
        }

        #region Animation

        public bool CanAnimate { get; set; }
        public double AnimationDuration { get; set; }
        public int AnimationRepeatCount { get; set; }
        public bool IsAnimationAutoLoop { get; set; }
        public bool IsAnimationAutoReverse { get; set; }
        public double ElapsedTime { get; set; }

        public int CurrentFrame
        {
            get { return _frame; }
            set
            {
                // Setting the frame also restarts the direction and the play count, so the next
                // run starts forward with no plays counted.
                _frame = value;
                _step = 1;
                _plays = 0;
            }
        }

        /// <summary>
        /// Appends the frames prefix + 001.., first to last.
        /// </summary>
        public void GenerateResources(string prefix, int first, int last)
        {
            // Example: prefix "run" with 1..3 appends run001, run002 and run003; numbers above 999
            // get more digits. The constructor's resource stays at index 0.
            for (var i = first; i <= last; i++)
            {
                Resources.Add(prefix + i.ToString("000"));
            }
        }

        /// <summary>
        /// Moves to the next frame once AnimationDuration (seconds per frame) has passed; a run plays
        /// forward (then back when auto reverse), loops or repeats AnimationRepeatCount times, then stops at frame 0.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
            if (!CanAnimate)
            {
                ElapsedTime = 0;
                return;
            }
            if (ElapsedTime < AnimationDuration || Resources.Count == 0)
            {
                return;
            }
            ElapsedTime = 0;
            var next = _frame + _step;
            // Example with 3 frames and auto reverse: 0, 1, 2, 1, 0; the step to -1 then falls to
            // the loop-or-repeat test.
            if (next < 0 || next >= Resources.Count)
            {
                if (_step > 0 && IsAnimationAutoReverse)
                {
                    _step = -1;
                    // With a single frame, _frame - 1 is -1, and Math.Max keeps the index at 0.
                    next = Math.Max(_frame - 1, 0);
                }
                else if (IsAnimationAutoLoop || ++_plays < AnimationRepeatCount)
                {
                    // Auto loop short-circuits, so _plays grows only without it. With
                    // AnimationRepeatCount 2, the second end makes ++_plays 2 and the animation
                    // stops.
                    _step = 1;
                    next = 0;
                }
                else
                {
                    // Going through CurrentFrame also resets the step and play count for the next
                    // start.
                    CurrentFrame = 0;
                    CanAnimate = false;
                    return;
                }
            }
            _frame = next;
        }

        /// <summary>
        /// Shows the current frame while animating; a resource set by hand stays otherwise.
        /// </summary>
        public virtual void SelectResource()
        {
            // Skips a frame index at or past the end of Resources, which the CurrentFrame setter
            // allows.
            if (CanAnimate && _frame < Resources.Count)
            {
                CurrentResource = Resources[_frame];
            }
        }

        #endregion

        #region Text, ad and remote images (read by GamePage)

        public string Text { get; set; }
        public string FontType { get; set; }
        public int FontSize { get; set; }
        public string FontColor { get; set; }
        public FontWeight FontWeight { get; set; }
        public TextAligment TextAlignment { get; set; }
        public bool WordWrap { get; set; }
        public int CharactersNumber { get; set; }
        public int AdIndex { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public Sprite Children { get; set; }
        public bool StillLoading { get; set; }
        public bool DebugMode { get; set; }

        #endregion
    }
}
