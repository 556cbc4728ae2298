/*
 * Drives the computer opponent of a button soccer match by steering the buttons whose Owner is
 * Player2 in a button list shared with the rest of the game. The constructor records those buttons
 * as CpuButton entries that keep their index into that list. PositionButton then places them
 * during setup, and Think, called repeatedly, waits until the ball and every button are still and
 * a thinking delay has passed before it runs one routine. Each routine measures distances and
 * angles to the ball and to GoalPostLeft, picks a button, and gives it a direction and speed
 * before calling SetMovementStart. Random spread in aims and placements comes from Deviate and is
 * narrowed by the win factor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Player = Velvetra.Game.ButtonSoccer.Logic.Scenes.Player;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Position;


namespace Velvetra.Game.ButtonSoccer.Logic
{
    /// <summary>
    /// Reads GoalPostLeft and TurnTime during a turn, so the caller has to assign them before Think
    /// runs. The button list passed in is kept, not copied, so moves written here act on the game's
    /// own buttons.
    /// </summary>
    public class CpuPlayer
    {
        public GoalPost GoalPostLeft { get; set; }
        public GoalPost GoalPostRight { get; set; }
        public TurnTime TurnTime { get; set; }
        /// <summary>
        /// Cleared once Think gets past the IsStopped check and set only after a routine has issued
        /// a move, so callers can tell whether the last Think call moved a button.
        /// </summary>
        public bool HasMoved { get; set; }
        /// <summary>
        /// Set by OffensiveRoutine when it takes the strategic move around the ball; nothing here
        /// resets it.
        /// </summary>
        public bool TryForward { get; set; }
        public bool PlaceGoalKeeper { get; set; }
        
        /// <summary>
        /// Selects which routine Think runs. ChangeTheStyle sets Offensive in the constructor and
        /// after every acting turn, so the value given to the constructor does not last.
        /// </summary>
        public enum GameStyle
        {
            Defensive,
            Offensive,
            Neutral
        }

        private GameStyle myStyle;
        private readonly List<PlayerButton> _buttons;
        private Ball _ball;
        private Random _random;
        private List<CpuButton> _myButtons;
        /// <summary>
        /// Time of the last completed move or placement round; HasThinkDelay measures the delay
        /// from here and ResetThinkingDelay restarts it.
        /// </summary>
        private DateTime _lastMovement;
        private int _rivalWinFactor;
        /// <summary>
        /// Read by Deviate; larger values narrow the random spread applied to positions and aims.
        /// </summary>
        private int _myWinFactor;

        /// <summary>
        /// While true, the offensive and neutral routines move the entry whose ButtonIndex is 4,
        /// the same list slot that FoulPosition places.
        /// </summary>
        public bool IsFoul;

        public CpuPlayer(GameStyle style, List<PlayerButton> buttons, Ball ball, int rivalWinFactor, int myWinFactor)
        {
            _random = new Random();
            _myButtons = new List<CpuButton>();

            // List with the initial positions of the buttons

            _initialVectors = new List<Vector2D>
            {
                new Vector2D(968, 180, 1),
                new Vector2D(968, 620, 1),
                new Vector2D(830, 440, 1)
            };

            myStyle = style;
            _buttons = buttons;
            _ball = ball;

            // Index i is stored with the ID so later code reaches the PlayerButton through
            // _buttons[ButtonIndex] instead of searching by ID.
            for (var i = 0; i < _buttons.Count; i++)
            {
                if (_buttons[i].Owner == Player.Player2)
                {
                    _myButtons.Add(new CpuButton()
                    {
                        ButtonIndex = i,
                        ButtonId = _buttons[i].ID
                    });
                }
            }
            _lastMovement = DateTime.Now;

            _myWinFactor = myWinFactor;
            _rivalWinFactor = rivalWinFactor;

            // Overrides the style argument, because ChangeTheStyle always sets Offensive.
            ChangeTheStyle();
        }

        /// <summary>
        /// True while fewer than CPU_THINKING_SECONDS have passed since _lastMovement; this makes
        /// PositionButton and Think return without acting.
        /// </summary>
        private bool HasThinkDelay()
        {

            if ((DateTime.Now - _lastMovement).TotalSeconds < ButtonSoccerConstants.CPU_THINKING_SECONDS)
            {
                return true;
            }
            return false;
        }

        public bool IsStopped { get; set; }

        /// <summary>
        /// Indexed by button ID minus 3, so the Player2 buttons are expected to carry IDs 3, 4 and
        /// 5, one per entry. Example: ID 4 maps to (968, 620) before Deviate scales it.
        /// </summary>
        private readonly List<Vector2D> _initialVectors;

        /// <summary>
        /// Places at most one unpositioned Player2 button per call, at its _initialVectors entry
        /// scaled by Deviate. The timer is left alone while buttons remain, so the next call can
        /// place the next one at once. Only when every button is positioned does _lastMovement
        /// reset, and the first Think then waits a full delay.
        /// </summary>
        public void PositionButton()
        {

            IsStopped = false;
            if (HasThinkDelay())
            {
                return;
            }
            foreach (var button in _buttons)
            {
                if (button.Owner == Player.Player2 && !button.IsPositioned)
                {
                    button.SetCurrentPosition(DeviateVector(_initialVectors[button.ID - 3]));
                    return;
                }
            }
            _lastMovement = DateTime.Now;
        }

        public void Think()
        {
            if(IsStopped)
            {
                return;
            }
            // Cleared before the motion checks, so a call that returns early reports no move.
            HasMoved = false;
            if(_ball.Speed > 0)
            {
                return;
            }

            // Any button on either side still sliding means the turn's motion has not settled, so
            // analysis waits rather than reading positions mid-motion.
            foreach (var button in _buttons)
            {
                if (button.Speed > 0)
                {
                    return;
                }
            }

            if (HasThinkDelay()) return;

            switch (myStyle)
            {
                case GameStyle.Neutral:
                    NeutralRoutine();
                    break;
                case GameStyle.Defensive:
                    DefensiveRoutine();
                    break;
                case GameStyle.Offensive:
                    OffensiveRoutine();
                    break;
            }

            // ChooseBestButtonOffensive may have switched the style to Defensive inside the
            // routine; this call sets Offensive again.
            ChangeTheStyle();
            _lastMovement = DateTime.Now;
            HasMoved = true;
        }

        /// <summary>
        /// Puts the button in slot 4 at 100 units past the ball's top-left X, lowered by half the
        /// ball sprite's height.
        /// </summary>
        public void FoulPosition()
        {
            _buttons[4].SetCurrentPosition(new Vector2D(_ball.CurrentPosition.X + 100, _ball.CurrentPosition.Y + _ball.Sprites[0].Height / 2));
        }

        /// <summary>
        /// Folds the absolute difference into 0–180 so angles on either side of the 0/360 seam
        /// compare correctly; for 350 and 10 the raw 340 becomes 20.
        /// </summary>
        private double CalculateAngleDiff(double angle1, double angle2)
        {
            var diff = Math.Abs(angle1 - angle2);
            if (diff > 180)
            {
                diff = 360 - diff;
            }
            return diff;
        }

        /// <summary>
        /// Refreshes every CpuButton snapshot from the live sprites. The chooser methods rank
        /// buttons by these values, so this has to run first in each routine.
        /// </summary>
        private void AnalyzeMyButtons()
        {
            foreach (var cpuButton in _myButtons)
            {
                var position = _buttons[cpuButton.ButtonIndex].Sprites[0].Center;
                cpuButton.DistanceToBall = MathHelper.DistanceBetweenPoints(position, _ball.Center);
                cpuButton.AngleToBall = MathHelper.CalculateAngle(_ball.Center, position);
                cpuButton.DirectionToBall = MathHelper.DifferenceBetweenPoints(position, _ball.Center);
                cpuButton.DirectionToBall = MathHelper.NormalizeVector(cpuButton.DirectionToBall);

                cpuButton.DistanceToGoal = MathHelper.DistanceBetweenPoints(position, GoalPostLeft.Sprites[0].Center);
                cpuButton.DirectionToGoal = MathHelper.DifferenceBetweenPoints(position, GoalPostLeft.Sprites[0].Center);
                cpuButton.DirectionToGoal = MathHelper.NormalizeVector(cpuButton.DirectionToGoal);
                cpuButton.AngleToGoal = MathHelper.CalculateAngle(GoalPostLeft.Sprites[0].Center, position);

                cpuButton.GoalBallDirectionDiff = CalculateAngleDiff(cpuButton.AngleToBall, cpuButton.AngleToGoal);
                // The CheckButtonCollisions result is stored inverted, so IsCollidedWithButton is
                // true when that check finds no match.
                cpuButton.IsCollidedWithButton = !CheckButtonCollisions(_buttons[cpuButton.ButtonIndex]);
                // Position and DirectionToBall must be set before CheckCleanPathToBall, which
                // starts its probe at Position and steps by DirectionToBall.
                cpuButton.Position = _buttons[cpuButton.ButtonIndex].Sprites[0].CurrentPosition;
                cpuButton.HasCleanPathToBall = CheckCleanPathToBall(cpuButton);
            }

        }

        /// <summary>
        /// Returns true at the first entry of _buttons that passes CheckCircleCollision against
        /// this button, using half the sprite width for this button and 100 for the other, and
        /// whose left edge has a smaller X than the ball's left edge.
        /// </summary>
        private bool CheckButtonCollisions(PlayerButton cpuButton)
        {
            foreach (var element in _buttons)
            {
                if (MathHelper.CheckCircleCollision(cpuButton.Sprites[0].Center, cpuButton.Sprites[0].Width/2, element.Sprites[0].Center, 100)
                    && element.Sprites[0].CurrentPosition.X  < _ball.Sprites[0].CurrentPosition.X)
                {
                    return true;
                }
            }
                
            return false;
        }

        /// <summary>
        /// Walks a probe point from the button's Position toward the ball, one DirectionToBall step
        /// at a time. Reaching the ball or leaving the OUTERFIELD rectangle counts as a clean path;
        /// touching any other button, matched by ID, first counts as blocked. A button closer to
        /// the ball than its own width is accepted without walking.
        /// </summary>
        private bool CheckCleanPathToBall(CpuButton cpuButton)
        {

            var myButton = _buttons[cpuButton.ButtonIndex].Sprites[0];
            if (cpuButton.DistanceToBall < myButton.Width) return true;

            // Built as a new vector so the steps below do not move the stored Position.
            var direction = new Vector2D(cpuButton.Position.X, cpuButton.Position.Y);

            while (true)
            {
                if (MathHelper.CheckCircleCollision(_ball.Center, _ball.Radius, direction, myButton.Radius)) { return true; }

                if (direction.X < ButtonSoccerConstants.OUTERFIELD_X || direction.Y < ButtonSoccerConstants.OUTERFIELD_Y || direction.X > ButtonSoccerConstants.OUTERFIELD_X + ButtonSoccerConstants.OUTERFIELD_WIDTH || direction.Y > ButtonSoccerConstants.OUTERFIELD_Y + ButtonSoccerConstants.OUTERFIELD_HEIGHT) { return true; }

                foreach (var button in _buttons)
                {
                    if (button.ID != cpuButton.ButtonId && MathHelper.CheckCircleCollision(direction, myButton.Radius, button.Center, myButton.Radius))
                    {
                        return false;
                    }
                }

                // The loop ends only on a ball hit, a block or leaving the field, so it depends on
                // this step moving the probe.
                direction.X += cpuButton.DirectionToBall.X;
                direction.Y += cpuButton.DirectionToBall.Y;
            }

        }

        /// <summary>
        /// Starts from the first entry and keeps the nearest button that has a clean path and
        /// stands right of the ball's center. If none qualifies, the first entry is returned
        /// whatever its path, so _myButtons must not be empty.
        /// </summary>
        private CpuButton ChooseBestButton()
        {
            var best = _myButtons[0];
            foreach (var cpuButton in _myButtons)
            {
                if (cpuButton.HasCleanPathToBall)
                {
                    if (cpuButton.DistanceToBall < best.DistanceToBall && cpuButton.Position.X > _ball.Center.X)
                    {
                        best = cpuButton;
                    }
                }
            }
            return best;
        }

        private CpuButton ChooseBestButtonOffensive()
        {
            double distance = 0;
            var cpuButton = _myButtons[0];

            //Best button for scoring
            foreach (var button in _myButtons)
            { 
                if(button.DistanceToGoal > distance)
                {
                    cpuButton = button;
                    distance = cpuButton.DistanceToGoal;
                }
            }

            //Best button to boost achieve the ball

            var buttons = _myButtons.OrderBy(button => button.DistanceToBall);

            // Over the nearest-first order, index ends at the first button whose X exceeds the
            // ball's left edge, or stays 0 when none does.
            int index = 0; 

            for (int k = 0; k < buttons.ToList().Count(); k++)
            {
                if (buttons.ToList()[k].Position.X > _ball.CurrentPosition.X)
                {
                    index = k;
                    break;
                }
            }
            
            // Example: if the second-nearest button is the first one past the ball and has a clean
            // path, it is returned; otherwise the nearest button overall comes back from
            // ChooseBestButtonDefensive.
            if (buttons.ToList()[index].HasCleanPathToBall)
            {
                return buttons.ToList()[index];
            }
            return ChooseBestButtonDefensive(index);
        }

        /// <summary>
        /// Returns the button nearest the ball and switches the style to Defensive; Think resets
        /// the style to Offensive once the routine ends.
        /// </summary>
        private CpuButton ChooseBestButtonDefensive(int index)
        {
           
            myStyle = GameStyle.Defensive;
            var buttons = _myButtons.OrderBy(p => p.DistanceToBall);
            return buttons.ToList()[0];
        }

        private void OffensiveRoutine()
        {
            AnalyzeMyButtons();
            //choose buttton closer to ball
            var bestButton = ChooseBestButtonOffensive();
            

            // A button marked GoBack makes a plain backward move with potency 100 and has the flag
            // cleared, skipping the attack logic for this turn.
            if (!bestButton.GoBack)
            {
                if(IsFoul)
                {
                    // First throws if no Player2 entry has ButtonIndex 4.
                    bestButton = _myButtons.First(cpuButton => cpuButton.ButtonIndex == 4);
                }

                //Take ball forward when the ball is on the attacking field
                if (_ball.Sprites[0].CurrentPosition.X > bestButton.Position.X && _ball.Sprites[0].CurrentPosition.X > ButtonSoccerConstants.BALL_INITIAL_X)
                {
                    // The ball is ahead of the chosen button and past BALL_INITIAL_X, so the
                    // button is steered to the ball's top or bottom edge instead of striking it
                    // directly.
                    MoveButtonStrategic(bestButton, true);
                    TryForward = true;
                }
                else 
                {
                    // Go to goal if close else attack the ball
                    if (bestButton.DistanceToGoal < 550 || ( bestButton.IsCollidedWithButton && bestButton.DistanceToGoal < 700 ))
                    {
                        // Chosen when DistanceToGoal is under 550, or under 700 with
                        // IsCollidedWithButton set. Passing 390 as distanceToGoal forces the
                        // goal-distance speed rule (390 < 400), giving 390 × 4 = 1560 before the
                        // clamp, and toGoal aims at the ball's bottom edge.
                        MoveButtonToBall(_buttons[bestButton.ButtonIndex], bestButton.DistanceToBall, 390, true);
                        
                    }
                    else
                    {
                        // Far from goal, speed follows the real distances and the aim at the ball
                        // is randomised by Deviate.
                        MoveButtonToBall(_buttons[bestButton.ButtonIndex], bestButton.DistanceToBall, bestButton.DistanceToGoal);
                        
                    }
                }
            }
            else
            {
                MoveBackward(bestButton.ButtonIndex, 100);
                bestButton.GoBack = false;
            }
        }

        /// <summary>
        /// Follows the offensive flow without the strategic or goal shots: it analyses, takes
        /// ChooseBestButton (or slot 4 during a foul), and sends that button at the ball.
        /// </summary>
        private void NeutralRoutine()
        {
            AnalyzeMyButtons();
            var bestButton = ChooseBestButton();
            if(IsFoul)
            {
                bestButton = _myButtons.First(cpuButton => cpuButton.ButtonIndex == 4);
            }
            MoveButtonToBall(_buttons[bestButton.ButtonIndex], bestButton.DistanceToBall, bestButton.DistanceToGoal);
            
        }

        /// <summary>
        /// Scales X and Y by separate random percentages, so a unit direction both stretches and
        /// tilts slightly; (0.6, 0.8) at 95% and 105% becomes (0.57, 0.84). Z is not carried into
        /// the result.
        /// </summary>
        private Vector2D DeviateVector(Vector2D originalVector)
        {
            var x = Deviate(originalVector.X);
            var y = Deviate(originalVector.Y);
            return new Vector2D(x, y);
        }

        /// <summary>
        /// Picks a percentage from Random.Next(90 + f, 110 - f), whose upper bound is exclusive,
        /// with f = _myWinFactor. With f = 0 the factor is 0.90–1.09, so 968 can become 919.6 at
        /// 95%; f = 5 gives 0.95–1.04 and f = 10 gives exactly 1.00. Above 10 the lower bound
        /// passes the upper and Random.Next throws ArgumentOutOfRangeException.
        /// </summary>
        private double Deviate(double originalValue)
        {
            var rangeMax = _myWinFactor;
            var rangeMin = 90 + rangeMax;
            var rangeMaxAll = 110 - rangeMax;
            var devPercent = _random.Next(rangeMin, rangeMaxAll);
            
            return originalValue * (devPercent/100.0);
        }

        /// <summary>
        /// Works on _buttons slots 3 to 5 directly. The first of them whose center is within 150 of
        /// the ball's center, but farther than their two half widths, is sent at the ball.
        /// Otherwise the leftmost of the three pushes forward when all three stand at X 800 or
        /// more, and makes a backward move of random strength when they do not.
        /// </summary>
        private void DefensiveRoutine()
        {
            var moved = false;
            for (int i = 3; i < 6; i++)
            {
                var distance = _buttons[i].Sprites[0].Center.DistanceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X + (_ball.Sprites[0].Width / 2), _ball.Sprites[0].CurrentPosition.Y + (_ball.Sprites[0].Height / 2)));
                if (distance < 150 && distance > _buttons[i].Sprites[0].Width / 2 + _ball.Sprites[0].Width / 2)
                {
                    // A gap under 90 becomes 200, so when MoveButtonToBall takes speed from the
                    // ball distance it computes 200 × 2 = 400 instead of under 180.
                    if (distance < 90) { distance = 200; }
                    MoveButtonToBall(_buttons[i], distance, MathHelper.DistanceBetweenPoints(_buttons[i].Sprites[0].Center, GoalPostLeft.Sprites[0].Center));
                    moved = true;
                }
                if (moved)
                {
                    break;
                }
            }

            if (!moved)
            {
                var closer = -1;
                var xPos = 0.0;
                // Keeps the smallest X, and a tie keeps the earlier slot, so closer always ends as
                // 3, 4 or 5.
                for (int i = 3; i < 6; i++)
                {
                    if (i == 3)
                    {
                        closer = 3;
                        xPos = _buttons[i].Sprites[0].CurrentPosition.X;
                    }
                    else if (xPos > _buttons[i].Sprites[0].CurrentPosition.X)
                    {
                        closer = i;
                        xPos = _buttons[i].Sprites[0].CurrentPosition.X;
                    }
                }

                var havePassedHorizontalMiddle = true;
                for (int i = 3; i < 6; i++)
                {
                    if (_buttons[i].Sprites[0].CurrentPosition.X < 800)
                    {
                        havePassedHorizontalMiddle = false;
                    }
                }

                if (havePassedHorizontalMiddle)
                {
                    MoveForward(closer);
                }
                else
                {
                    // Potency is 10–149 and MoveBackward multiplies it by 1–4, so the speed lands
                    // between 10 and 596.
                    MoveBackward(closer, _random.Next(10, 150));
                }
            }
        }

        /// <summary>
        /// Aims the button along the line between its center and the ball's center at a fixed speed
        /// of 300. The ball center here uses _ball.Width for X but the sprite's Height for Y.
        /// </summary>
        private void MoveForward(int id)
        {
            _buttons[id].CurrentDirection = Statics.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X + _ball.Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height / 2), _buttons[id].Sprites[0].Center);
            _buttons[id].CurrentDirection = Statics.NormalizeVector2(_buttons[id].CurrentDirection);
            _buttons[id].Speed = 300;
            _buttons[id].IsMoving = true;
            _buttons[id].SetMovementStart();
        }

        /// <summary>
        /// Zeroes the speed of every Player2 button and leaves IsMoving and direction as they are.
        /// </summary>
        public void ForceStop()
        {
            
            foreach (var button in _buttons)
            {
                if (button.Owner == Player.Player2)
                {
                    button.Speed = 0;
                }

            }
            
        }

       

        /// <summary>
        /// Speed is distanceToGoal × 4 when the goal is under 400 away or the turn clock's seconds
        /// are below 8, and distanceToBall × 2 otherwise. It is capped at MIN_BUTTON_SPEED + 5 ×
        /// SPEED_COEFICIENT and then raised to at least twice MIN_BUTTON_SPEED. Example: a ball 150
        /// away with the goal 600 away and time left gives 300 before those limits.
        /// </summary>
        private void MoveButtonToBall(PlayerButton button, double distanceToBall, double distanceToGoal, bool toGoal = false)
        {
            button.IsMoving = true;

            double velocity;

            // TimeSpan.Seconds is the 0–59 seconds component, not TotalSeconds.
            if (distanceToGoal < 400 || TurnTime.RemainingTime.Seconds < 8)
            {
                velocity = distanceToGoal * 4;
            }
            else
            {
                velocity = distanceToBall * 2;
            }

            button.Speed = Math.Max(ButtonSoccerConstants.MIN_BUTTON_SPEED, Math.Min(velocity, ButtonSoccerConstants.MIN_BUTTON_SPEED + (ButtonSoccerConstants.SPEED_COEFICIENT * 5)));
            if (button.Speed < ButtonSoccerConstants.MIN_BUTTON_SPEED * 2)
            {
                button.Speed = ButtonSoccerConstants.MIN_BUTTON_SPEED * 2;
            }

            if (toGoal == false)
            {
                // Plain approach: a deviated direction between the ball's center and the button's
                // center.
                button.CurrentDirection = DeviateVector(MathHelper.DifferenceBetweenPoints(_ball.Sprites[0].Center, button.Sprites[0].Center).NormalizeVector2());
            }
            else
            {
                // Every goal branch aims at the same point, the middle of the ball's bottom edge,
                // and they differ only in the flag set on the ball. MarkToGoal is set for an
                // upper-half button with the ball's Y smaller than its own, or a lower-half button
                // with the ball level or lower; DirectToGoal is set in the other two cases.
                // Neither flag is cleared here.
                if (button.Sprites[0].CurrentPosition.Y < ButtonSoccerConstants.FIELD_HEIGHT /2)
                {
                    //can kick to goal
                    if (_ball.Sprites[0].CurrentPosition.Y < button.Sprites[0].CurrentPosition.Y)
                    {
                        _ball.MarkToGoal = true;
                        button.CurrentDirection = DeviateVector(MathHelper.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X + _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height), button.Sprites[0].Center).NormalizeVector2());
                    }
                    // Cant kick to goal
                    else
                    {
                        button.CurrentDirection = DeviateVector(
                            MathHelper.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X + _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height), button.Sprites[0].Center).NormalizeVector2());
                        _ball.DirectToGoal = true;
                    }
                }
                else
                {
                    if (_ball.Sprites[0].CurrentPosition.Y < button.Sprites[0].CurrentPosition.Y)
                    {
                        button.CurrentDirection = DeviateVector(
                            MathHelper.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X + _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height), button.Sprites[0].Center).NormalizeVector2());
                        _ball.DirectToGoal = true;
                    }
                    else
                    {
                        _ball.MarkToGoal = true;
                        button.CurrentDirection = DeviateVector(MathHelper.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X + _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height), button.Sprites[0].Center).NormalizeVector2());
                    }
                }
            }


            // Any direction with a positive X replaces the distance-based speed with the fixed
            // max(SPEED_COEFICIENT × 5 / 2, MIN_BUTTON_SPEED + SPEED_COEFICIENT × 5).
            if (button.CurrentDirection.X > 0)
            {
                button.Speed = Math.Max(ButtonSoccerConstants.SPEED_COEFICIENT * 5 / 2, ButtonSoccerConstants.MIN_BUTTON_SPEED + (ButtonSoccerConstants.SPEED_COEFICIENT * 5));
            }
            

            button.SetMovementStart();
        }

        /// <summary>
        /// Acts only when goingBack is true. A button with a smaller Y than the ball's top edge
        /// aims at the ball's top-middle, one past its bottom edge aims at the bottom-middle, and
        /// one level with the ball falls back to MoveButtonToBall. The first two aims skip Deviate.
        /// The fixed speed set afterwards overrides any speed MoveButtonToBall chose, and
        /// SetMovementStart then runs again.
        /// </summary>
        private void MoveButtonStrategic(CpuButton bestButton, bool goingBack = false)
        {
            // Move back to take the ball forward
            if (goingBack == true)
            {
                if (_buttons[bestButton.ButtonIndex].Sprites[0].CurrentPosition.Y < _ball.Sprites[0].CurrentPosition.Y)
                {
                    _buttons[bestButton.ButtonIndex].CurrentDirection = MathHelper.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X +
                      _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y),
                      _buttons[bestButton.ButtonIndex].Sprites[0].Center).NormalizeVector2();
                }
                else
                if (_buttons[bestButton.ButtonIndex].Sprites[0].CurrentPosition.Y > _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height)
                {
                    _buttons[bestButton.ButtonIndex].CurrentDirection = MathHelper.DifferenceBetweenPoints(new Vector2D(_ball.Sprites[0].CurrentPosition.X +
                    _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height),
                    _buttons[bestButton.ButtonIndex].Sprites[0].Center).NormalizeVector2();
                }
                else
                {
                    MoveButtonToBall(_buttons[bestButton.ButtonIndex], bestButton.DistanceToBall, bestButton.DistanceToGoal);
                }

                _buttons[bestButton.ButtonIndex].Speed = Math.Max(ButtonSoccerConstants.SPEED_COEFICIENT * 5 / 2, ButtonSoccerConstants.MIN_BUTTON_SPEED + (ButtonSoccerConstants.SPEED_COEFICIENT * 5));
                

                _buttons[bestButton.ButtonIndex].SetMovementStart();
            }
        }

        /// <summary>
        /// Restarts the timer so the next Think or PositionButton waits a full
        /// CPU_THINKING_SECONDS.
        /// </summary>
        public void ResetThinkingDelay()
        {
            _lastMovement = DateTime.Now;
        }

        /// <summary>
        /// Speed is potency times a random 1–4, so potency 100 gives 100, 200, 300 or 400. Only X
        /// of the existing direction is set to 1, so the Y left from the previous move carries
        /// over.
        /// </summary>
        private void MoveBackward(int i, int potency)
        {
            _buttons[i].IsMoving = true;
            _buttons[i].Speed = potency * _random.Next(1, 5);
            _buttons[i].CurrentDirection.X = 1;
            _buttons[i].SetMovementStart();
        }

        /// <summary>
        /// Sets the ball's normalised direction between its center and one of four fixed spots,
        /// chosen by its top Y: up to 124 uses (958, 124), 124 to BALL_INITIAL_Y uses (868, 124),
        /// then up to 685 uses (920, 685), and beyond that (865, 685). Speed is left to the caller.
        /// </summary>
        public void TakeBallForward()
        {

            var middleAreas = new List<Vector2D>
            {
                new Vector2D(868, 124),
                new Vector2D(958, 124),
                new Vector2D(865, 685),
                new Vector2D(920, 685)
            };

            if (_ball.Sprites[0].CurrentPosition.Y <= middleAreas[0].Y)
            {
                _ball.CurrentDirection = MathHelper.DifferenceBetweenPoints(middleAreas[1], _ball.Sprites[0].Center);
            }
            else if (_ball.Sprites[0].CurrentPosition.Y >= middleAreas[0].Y && _ball.Sprites[0].CurrentPosition.Y <= ButtonSoccerConstants.BALL_INITIAL_Y)
            {
                _ball.CurrentDirection = MathHelper.DifferenceBetweenPoints(middleAreas[0], _ball.Sprites[0].Center);
            }
            else if (_ball.Sprites[0].CurrentPosition.Y <= middleAreas[2].Y)
            {
                _ball.CurrentDirection = MathHelper.DifferenceBetweenPoints(middleAreas[3], _ball.Sprites[0].Center);
            }
            else
            {
                _ball.CurrentDirection = MathHelper.DifferenceBetweenPoints(middleAreas[2], _ball.Sprites[0].Center);
            }
            _ball.CurrentDirection = _ball.CurrentDirection.NormalizeVector2();
        }

        /// <summary>
        /// Always sets Offensive; it is called from the constructor and at the end of every Think
        /// that acts.
        /// </summary>
        private void ChangeTheStyle()
        {
            myStyle = GameStyle.Offensive;
            
        }
    }
}
