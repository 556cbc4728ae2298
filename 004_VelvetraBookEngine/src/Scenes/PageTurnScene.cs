/*
 * Drives a page-curl animation by stepping an index through a list of frames and passing it to a
 * PageTurn element as its sprite frame. NextPage and PreviousPage start scripted runs that move
 * one frame per Update and raise a completion event at the end. A drag that starts in the
 * top-right corner instead lets the pointer's X pick the frame, and release hands off to the same
 * per-Update stepping. CurrentMask, IsAnimating and the direction are the shared state, all read
 * by PageAnimationControl, while page bounds come from the BookController singleton's active scene
 * as a PageContainerScene.
 */
using System;
using System.Collections.Generic;
using Velvetra.Book.Engine.Shared.Metro.Elements;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Interfaces;

namespace Velvetra.Book.Engine.Scenes
{
    public class PageTurnScene : Scene
    {
        #region Members

        /// <summary>
        /// Set only by PreviousPage and cleared when OnPreviousPageCompleted fires, so a Back run
        /// that follows a drag release ends without raising that event.
        /// </summary>
        private bool _previousRequest = false;

        public enum AnimationDirection
        {
            Next,
            Back
        }

        /// <summary>
        /// Determines if the page is flipping
        /// </summary>
        private bool _isFlipping = false;

        /// <summary>
        /// The page turn element.
        /// </summary>
        private PageTurn _element;

        /// <summary>
        /// BookController singleton that supplies the orientation, the page-turn frames and the
        /// page count.
        /// </summary>
        private BookController _controller;        

        /// <summary>
        /// Sets the direction that a page is turning
        /// </summary>
        private AnimationDirection _animationDirection;

        /// <summary>
        /// Only the Count of this list is read here; it sets how many frames a run steps through
        /// and how the screen width is sliced during a drag.
        /// </summary>
        public List<Mask> Masks
        {
            get;
            set;
        }

        /// <summary>
        /// Index of the frame shown, kept in 0..Masks.Count - 1 and copied to the element's
        /// CurrentSprite on each Update and during drags.
        /// </summary>
        public int CurrentMask
        {
            get;
            set;
        }

        public bool IsAnimating
        {
            get;
            set;
        }

        public bool Enabled
        {
            get
            {
                return _element.Enabled;
            }
        }

        /// <summary>
        /// When true, Update returns right after base.Update, which freezes the animation and skips
        /// the visibility rules.
        /// </summary>
        private bool _hide;
       

        public delegate void NextPageCompleted(object sender, EventArgs e);

        /// <summary>
        /// Raised with null EventArgs, so handlers must not read e.
        /// </summary>
        private NextPageCompleted _onNextPageCompleted = null;
        public event NextPageCompleted OnNextPageCompleted
        {
            add
            {
                _onNextPageCompleted += value;
            }
            remove
            {
                _onNextPageCompleted -= value;
            }
        }

        public delegate void PreviousPageCompleted(object sender, EventArgs e);

        /// <summary>
        /// Raised only when a Back run started by PreviousPage reaches frame 0, also with null
        /// EventArgs.
        /// </summary>
        private PreviousPageCompleted _onPreviousPageCompleted = null;
        public event PreviousPageCompleted OnPreviousPageCompleted
        {
            add
            {
                _onPreviousPageCompleted += value;
            }
            remove
            {
                _onPreviousPageCompleted -= value;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="PageTurnScene"/> class.
        /// </summary>
        public PageTurnScene()
        {            
            // Must be assigned before CreateMasks, which reads IsPortrait from the controller.
            _controller = (BookController)BookController.Instance;
            CanDrag = true;
            CreateMasks();            
                        
            _element = new PageTurn(_controller.FramesPageTurn);
            this.Elements.Add(_element);
            RegisterForUpdate(_element);
        }

        private void CreateMasks()
        {
            Masks = new List<Mask>();
            // Portrait builds 17 entries and landscape builds 27, and that count alone fixes the
            // length of a run.
            if (_controller.IsPortrait)
            {
                // 0 to 1024,768
                Masks.Add(new Mask(36, 0, 732, 1024));
                Masks.Add(new Mask(72, 0, 696, 1024));
                Masks.Add(new Mask(107, 0, 661, 1024));
                Masks.Add(new Mask(143, 0, 625, 1024));
                Masks.Add(new Mask(179, 0, 589, 1024));
                Masks.Add(new Mask(214, 0, 554, 1024));
                Masks.Add(new Mask(250, 0, 518, 1024));
                Masks.Add(new Mask(286, 0, 482, 1024));
                Masks.Add(new Mask(321, 0, 446, 1024));
                Masks.Add(new Mask(378, 0, 389, 893));
                Masks.Add(new Mask(435, 0, 333, 763));
                Masks.Add(new Mask(493, 0, 274, 632));
                Masks.Add(new Mask(550, 0, 217, 502));
                Masks.Add(new Mask(620, 0, 147, 346));
                Masks.Add(new Mask(680, 0, 88, 110));
                Masks.Add(new Mask(739, 0, 28, 53));
                Masks.Add(new Mask(739, 0, 28, 53));
            }
            else
            {
                // 0 to 1280, 800
                Masks.Add(new Mask(98, 0, 1181, 800));
                Masks.Add(new Mask(148, 0, 1131, 800));
                Masks.Add(new Mask(197, 0, 1082, 800));
                Masks.Add(new Mask(246, 0, 1033, 800));
                Masks.Add(new Mask(296, 0, 983, 800));
                Masks.Add(new Mask(345, 0, 934, 800));
                Masks.Add(new Mask(395, 0, 884, 800));
                Masks.Add(new Mask(444, 0, 835, 800));
                Masks.Add(new Mask(493, 0, 786, 800));
                Masks.Add(new Mask(543, 0, 736, 800));
                Masks.Add(new Mask(592, 0, 687, 800));
                Masks.Add(new Mask(642, 0, 637, 800));
                Masks.Add(new Mask(683, 0, 596, 748));
                Masks.Add(new Mask(723, 0, 556, 697));
                Masks.Add(new Mask(764, 0, 515, 646));
                Masks.Add(new Mask(805, 0, 474, 594));
                Masks.Add(new Mask(846, 0, 433, 543));
                Masks.Add(new Mask(887, 0, 392, 492));
                Masks.Add(new Mask(928, 0, 351, 440));
                Masks.Add(new Mask(969, 0, 310, 389));
                Masks.Add(new Mask(1010, 0, 269, 338));
                Masks.Add(new Mask(1051, 0, 228, 286));
                Masks.Add(new Mask(1092, 0, 188, 235));
                Masks.Add(new Mask(1132, 0, 147, 184));
                Masks.Add(new Mask(1173, 0, 106, 133));
                Masks.Add(new Mask(1214, 0, 65, 81));
                Masks.Add(new Mask(1214, 0, 65, 81));
            }
        }

        /// <summary>
        /// Starts forward from frame 0. With 17 portrait masks, 16 updates bring the index to 16,
        /// and the following update ends the run and raises OnNextPageCompleted.
        /// </summary>
        public void NextPage()
        {
            CurrentMask = 0;            
            _animationDirection = AnimationDirection.Next;
            IsAnimating = true;
        }

        /// <summary>
        /// Starts from the last frame and counts down, and the flag set here is what lets the
        /// completion event fire at frame 0.
        /// </summary>
        public void PreviousPage()
        {
            _previousRequest = true;
            CurrentMask = Masks.Count - 1;
            _animationDirection = AnimationDirection.Back;
            IsAnimating = true; 
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (_hide)
                return;

            // Moves at most one frame per call, so the animation speed follows the update rate,
            // not elapsed time.
            this.PageAnimationControl();
            _element.CurrentSprite = this.CurrentMask;
            // This is a direct cast, so the active scene must be a PageContainerScene here or an
            // InvalidCastException is thrown.
            var scene = (PageContainerScene)BookController.Instance.ActiveScene;

            // Shown while animating or on a page strictly between 0 and TotalPages; the check
            // below overrides this and hides the element whenever there is no next page scene.
            if (this.IsAnimating || (scene.CurrentPage > 0 && scene.CurrentPage < _controller.TotalPages))
                _element.Show();
            else                
                _element.Hide();

            if (scene.NextPageScene == null)
                _element.Hide();
        }
        public void Hide()
        {
            _element.Hide();
            _hide = true;
        }
        public void Show()
        {
            // Only lifts the freeze; the element becomes visible again through the rules in the
            // next Update.
            _hide = false;
        }
        private void PageAnimationControl()
        {
            switch (_animationDirection)
            {
                case AnimationDirection.Next:
                    if (IsAnimating)
                    {
                        // At the last index the run ends: the index goes back to 0 so a later drag
                        // or NextPage starts clean, and the next-page event fires.
                        if (CurrentMask < Masks.Count - 1)
                        {
                            CurrentMask++;
                        }
                        else
                        {
                            IsAnimating = false;
                            this.CurrentMask = 0;
                            if (_onNextPageCompleted != null)
                                _onNextPageCompleted(this, null);
                        }
                    }
                    break;

                case AnimationDirection.Back:
                    // The index steps down whenever it is above 0, even while IsAnimating is
                    // false; only the finishing step checks IsAnimating.
                    if (CurrentMask > 0)
                    {
                        CurrentMask--;
                    }
                    else
                    {
                        if (IsAnimating)
                        {
                            IsAnimating = false;
                            this.CurrentMask = 0;

                            if (_previousRequest)
                            {
                                _previousRequest = false;
                                if (_onPreviousPageCompleted != null)
                                    _onPreviousPageCompleted(this, null);
                            }
                        }
                    }
                    break;
            }
        }

        public override void WarnElementsOfClick(Vector2D position)
        {
            if (BookController.Instance.ActiveScene is PageContainerScene)
            {
                var scene = (PageContainerScene)BookController.Instance.ActiveScene;

                // Clicks during a run, or on or past the last page, are swallowed before they
                // reach the elements.
                if (IsAnimating || scene.CurrentPage >= scene.TotalPages)
                    return;
            }
            base.WarnElementsOfClick(position);

            // A press inside the 90-unit square at the top-right corner arms a drag-driven flip.
            if (position.X > GameConstants.DefaultGameWidth - 90 && position.Y < 90)
                _isFlipping = true;
        }

        public override void WarnElementsOfDrag(Vector2D position)
        {
            var scene = (PageContainerScene)BookController.Instance.ActiveScene;

            if (scene.CurrentPage >= scene.TotalPages)
                return;
            
            base.WarnElementsOfDrag(position);

            if (_isFlipping)
            {
                var widthSlice = GameConstants.DefaultGameWidth / Masks.Count;
                // The left edge maps to the last frame and the right edge to frame 0. With 27
                // masks and a slice of 50, X = 100 gives a ceiling of 2 and frame 25, while X = 0
                // gives 27, which is clamped to 26.
                CurrentMask = Masks.Count - (int)Math.Ceiling((position.X / widthSlice));
                if (CurrentMask >= Masks.Count)
                    CurrentMask = Masks.Count - 1;

                if (CurrentMask < 0)
                    CurrentMask = 0;

                _element.CurrentSprite = CurrentMask;
            }
        }

        public override void WarnElementsOfRelease(Vector2D position)
        {
            if (BookController.Instance.ActiveScene is PageContainerScene)
            {
                var scene = (PageContainerScene)BookController.Instance.ActiveScene;

                if (scene.CurrentPage >= scene.TotalPages)
                    return;
                
                base.WarnElementsOfRelease(position);

                if (_isFlipping)
                {
                    var xPos = position.X;

                    // A release on the right half plays Back down from the dragged frame, and one
                    // on the left half plays Next up to the end. Neither path sets
                    // _previousRequest, so only the Next path raises a completion event.
                    if (xPos > GameConstants.DefaultGameWidth / 2)
                        _animationDirection = AnimationDirection.Back;
                    else
                        _animationDirection = AnimationDirection.Next;

                    IsAnimating = true;
                    _isFlipping = false;
                }
            }
        }
        
        #endregion
    }
}
