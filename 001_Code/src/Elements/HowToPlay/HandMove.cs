/*
 * Slides a hand sprite back and forth between two points. Update moves the sprite by Speed times
 * the current direction on each call. DoHandMoveX, DoHandMoveY and OnGoalkeeper only pick that
 * direction and flip _back when an end is reached, so one of them has to be called repeatedly
 * alongside Update for the hand to oscillate. All three share _back, so switching between them
 * carries over whichever leg was in progress.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay
{
    public class HandMove : UpdateableElement
    {
        public enum TutorialState
        {
            MOVE_BUTTON,
            KICK_GOAL,
            NONE
        }

        public TutorialState tutorialState;


        private Vector2D direction;

        private Sprite _hand;



        private bool _back;

        public bool Visible { get; set; }

        public string CurrentText { get; set; }

        public Vector2D StarterPosition
        {
            get { return base.CurrentPosition; }
            set { base.CurrentPosition = value; }
        }
        public double Speed { get; set; }

        public HandMove()
        {
            _hand = new Sprite("03-002-03-174", this);
            _hand.Width = 287;
            _hand.Height = 359;
            _hand.CurrentPosition = new Vector2D(0,0,10);

            Speed = 5;

            base.Sprites.Add(_hand);

            direction = new Vector2D();
            Visible = true;
            _back = false;
        }

        /// <summary>
        /// The step is fixed per call and ignores elapsed: with Speed 5 and a direction of (0.6,
        /// 0.8), each call adds 3 to X and 4 to Y. Z is reset to 10 every time, and visibility
        /// follows Visible.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            _hand.CurrentPosition.X += (Speed * this.direction.X);
            _hand.CurrentPosition.Y += (Speed * this.direction.Y);
            _hand.CurrentPosition.Z = 10 ;

            _hand.IsVisible = Visible;
        }

        /// <summary>
        /// The outbound leg runs while X is below the end X. The call that finds X at or past it
        /// only sets _back and leaves direction unchanged, so the hand takes one more outbound step
        /// before the return direction is set on the next call. The return leg ends once X is at or
        /// below the start X.
        /// </summary>
        public void DoHandMoveX(Vector2D startPosition, Vector2D endPositon)
        {
            if (!_back)
            {
                if (_hand.CurrentPosition.X < endPositon.X)
                {
                    direction = Game.Statics.DifferenceBetweenPoints(startPosition, endPositon);
                    direction = Game.Statics.NormalizeVector(direction);
                    return;
                }

                _back = true;
                return;

            }

            if (_hand.CurrentPosition.X > startPosition.X)
            {
                direction = Game.Statics.DifferenceBetweenPoints(endPositon, startPosition);
                direction = Game.Statics.NormalizeVector(direction);
            }
            else
            {
                _back = false; ;
            }
        }

        /// <summary>
        /// This is the same two-leg cycle on Y, with other comparisons. The first leg continues
        /// while Y is at or above endPositon.Y, and the second while Y is at or below
        /// startPosition.Y. The argument order to DifferenceBetweenPoints is swapped relative to
        /// DoHandMoveX.
        /// </summary>
        public void DoHandMoveY(Vector2D startPosition, Vector2D endPositon)
        {

            if (!_back)
            {
                if (_hand.CurrentPosition.Y >= endPositon.Y)
                {
                    direction = Game.Statics.DifferenceBetweenPoints(endPositon, startPosition);
                    direction = Game.Statics.NormalizeVector2(direction);
                    return;
                }

                _back = true;
                return;

            }

            if (_hand.CurrentPosition.Y <= startPosition.Y)
            {
                direction = Game.Statics.DifferenceBetweenPoints(startPosition, endPositon);
                direction = Game.Statics.NormalizeVector2(direction);
            }
            else
            {
                _back = false;
            }

        }

        /// <summary>
        /// This is the DoHandMoveY cycle on fixed points at X -100, Y 325 and 480. The first leg
        /// runs while Y is at or above 420, and the second while Y is at or below 325.
        /// </summary>
        public void OnGoalkeeper()
        {
            direction.X = 0;
            if (!_back)
            {
                if (_hand.CurrentPosition.Y >= 420)
                {
                    direction = Game.Statics.DifferenceBetweenPoints(new Vector2D(-100, 325), new Vector2D(-100, 480));
                    direction = Game.Statics.NormalizeVector2(direction);
                    return;
                }

                _back = true;
                return;

            }

            if (_hand.CurrentPosition.Y <= 325)
            {
                direction = Game.Statics.DifferenceBetweenPoints(new Vector2D(-100, 480), new Vector2D(-100, 325));
                direction = Game.Statics.NormalizeVector2(direction);
            }
            else
            {
                _back = false;
            }
        }
    }
}
