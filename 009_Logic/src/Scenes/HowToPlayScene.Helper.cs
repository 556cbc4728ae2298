/*
 * Runs the tutorial scene's helper logic: it checks whether the current player has placed all
 * their buttons and then sets up the move lesson, checks a drop spot against the player's half of
 * the field and against their other placed buttons, reports whether anything is still moving, and
 * bounces the ball off both goalkeepers. Update calls CheckPosition and CheckBallWithGoalies each
 * frame while the tutorial sits in WAIT. DefineTeams has to run before the scene builds its
 * elements, because it fills _player1 and _player2, whose goalkeeper, flag and button art the
 * setup reads.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public partial class HowToPlayScene
    {
        /// <summary>
        /// Runs each frame during PlayerPosition and keeps the placement hint visible. Only Player1
        /// is handled. Once every Player1 button is positioned, it hides the hint, points the hand
        /// at (300, 393), loads the move message, switches to MOVE and GamePlay, and puts all six
        /// buttons into the preset move layout.
        /// </summary>
        private void CheckPosition()
        {
            _positionMessage.IsVisible = true;
            var hasPositionedAllButtons = true;
            // FirstTimePosition latches, so this runs once, on the first placement. It puts the
            // tutorial back into POSITION so the "position your other buttons" message appears.
            if (!FirstTimePosition && OneButtonPositioned)
            {
                FirstTimePosition = true;
                _howToPlayStates = HowToPlayStates.POSITION;
                _messageBox.Visible = true;
            }

            switch (CurrentPlayer)
            {
                case Player.Player1:
                    // Any unplaced Player1 button clears the flag. The loop does not stop early.
                    foreach (var playerButton in Buttons)
                        if (playerButton.Owner == Player.Player1 && !playerButton.IsPositioned)
                            hasPositionedAllButtons = false;
                    if (!hasPositionedAllButtons)
                    {
                        // Keeps the scene waiting for more drags and skips the transition below.
                        IsAwaitingMovement = true;
                        break;
                    }

                    _positionMessage.IsVisible = false;

                    _messageBox.Visible = true;
                    _handMove.Visible = true;
                    _handMove.StarterPosition = new Vector2D(300, 393);
                    _messageBox.ChangeText(_messageTutorial);
                    _howToPlayStates = HowToPlayStates.MOVE;
                    ChangeGameState(GameState.GamePlay);
                    _canMoveButton = false;
                    // Needs at least six buttons and six entries in movePosState.
                    for (var j = 0; j < 6; j++)
                    {
                        Buttons[j].SetCurrentPosition(positionStates.movePosState[j]);
                    }

                    break;
            }
        }

        /// <summary>
        /// Stores the new state. The GamePlay case does no extra work.
        /// </summary>
        public void ChangeGameState(GameState newState)
        {
            GameState = newState;
            switch (GameState)
            {
                case GameState.GamePlay:
                    break;
            }
        }
        
        /// <summary>
        /// Adds two players to the shared controller, fixes their countries to Brazil and
        /// Argentina, and builds each side's country data. It reads back indices 0 and 1, which are
        /// the new entries only when the list starts out empty.
        /// </summary>
        private void DefineTeams()
        {
            ((ButtonSoccerController)Controller.Instance).Players.Add(new ButtonSoccerPlayer());
            ((ButtonSoccerController)Controller.Instance).Players.Add(new ButtonSoccerPlayer());
            ((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry = ButtonSoccerConstants.Countries.Brazil;
            ((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry = ButtonSoccerConstants.Countries.Argentina;

            _player1 = GenericCountry.CreateFromCountry(((ButtonSoccerPlayer) Controller.Instance.Players[0]).SelectedCountry);
            _player2 = GenericCountry.CreateFromCountry(((ButtonSoccerPlayer) Controller.Instance.Players[1]).SelectedCountry);

            CurrentPlayer = Player.Player1;
        }

        /// <summary>
        /// Returns true while the ball, or any of the first six buttons, has positive speed.
        /// StatesControl and Update treat a false result as the end of a shot.
        /// </summary>
        private bool HasMove()
        {
            if (Ball.Speed > 0)
                return true;
            for (var i = 0; i < 6; i++)
                if (Buttons[i].Speed > 0)
                    return true;
            return false;
        }

        public void EndGame()
        {
            Controller.Instance.ChangeScene(new EndMatchScene());
        }

        /// <summary>
        /// First requires the button's sprite rectangle at position to fit inside the current
        /// player's half. For Player1 that is the left half starting at FIELD_X; for anyone else it
        /// is the right half starting at FIELD_X + FIELD_WIDTH/2. Both halves span the full field
        /// height.
        /// </summary>
        public bool CheckPositionIsAvailable(Vector2D position, PlayerButton button)
        {
            var available = false;

            var nSprite = button.Sprites[0];
            if (CurrentPlayer == Player.Player1)
                available = MathHelper.RectangleContainsRetangle(position,
                    nSprite.Width, nSprite.Height,
                    new Vector2D(ButtonSoccerConstants.FIELD_X,
                        ButtonSoccerConstants.FIELD_Y),
                    ButtonSoccerConstants.FIELD_WIDTH/2,
                    ButtonSoccerConstants.FIELD_HEIGHT);
            else
                available = MathHelper.RectangleContainsRetangle(position,
                    nSprite.Width, nSprite.Height,
                    new Vector2D(
                        ButtonSoccerConstants.FIELD_X + ButtonSoccerConstants.FIELD_WIDTH/2,
                        ButtonSoccerConstants.FIELD_Y),
                    ButtonSoccerConstants.FIELD_WIDTH/2,
                    ButtonSoccerConstants.FIELD_HEIGHT);
            // The overlap test is an inclusive box test. It compares the moving sprite's current
            // rectangle with each other positioned button owned by the same player, and touching
            // edges count as overlap. Opposing buttons are ignored.
            if (available)
                foreach (var eButton in Buttons)
                {
                    if (eButton.Owner == CurrentPlayer && eButton.ID != button.ID)
                        if (eButton.IsPositioned)
                            available = !(nSprite.CurrentPosition.X + nSprite.Width >=
                                          eButton.Sprites[0].CurrentPosition.X &&
                                          nSprite.CurrentPosition.X <= eButton.Sprites[0].CurrentPosition.X +
                                          eButton.Sprites[0].Width && nSprite.CurrentPosition.Y + nSprite.Height >=
                                          eButton.Sprites[0].CurrentPosition.Y &&
                                          nSprite.CurrentPosition.Y <= eButton.Sprites[0].CurrentPosition.Y +
                                          eButton.Sprites[0].Height);
                    // Stops at the first conflict so a later button cannot reset the result to
                    // true.
                    if (!available)
                        break;
                }

            return available;
        }

        private void CheckBallWithGoalies()
        {
            // The left keeper's hit box is narrowed by 7 pixels on each side. For example, a
            // keeper 40 wide at x = 50 gives a box from 57 that is 26 wide.
            var goal = new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X + 7,
                _goalKeeperLeft.Sprites[0].CurrentPosition.Y);
            if (MathHelper.CheckRectangleCollision(Ball.Sprites[0].CurrentPosition, Ball.Sprites[0].Width,
                Ball.Sprites[0].Height,
                goal, _goalKeeperLeft.Sprites[0].Width - 14, _goalKeeperLeft.Sprites[0].Height))
            {
                // The sound plays only when the ball hits the keeper while moving.
                if (Ball.Speed > 0)
                    _goalKeeperLeft.PlaySound();
                // If the ball's top is at or above the keeper's top, this counts as a hit on the
                // top face, and a positive Y direction is flipped to negative.
                if (Ball.Sprites[0].CurrentPosition.Y <= goal.Y)
                {
                    if (Ball.CurrentDirection.Y > 0)
                        Ball.CurrentDirection = new Vector2D(Ball.CurrentDirection.X,
                            Ball.CurrentDirection.Y*-1);
                }
                else if (Ball.Sprites[0].CurrentPosition.Y >= goal.Y + _goalKeeperLeft.Sprites[0].Height - 14)
                {
                    // If the ball's top is within the bottom 14 pixels of the keeper, this counts
                    // as a bottom hit, and a negative Y direction is flipped to positive.
                    if (Ball.CurrentDirection.Y < 0)
                        Ball.CurrentDirection = new Vector2D(Ball.CurrentDirection.X,
                            Ball.CurrentDirection.Y * -1);
                }
                else
                {
                    // Otherwise it is a side hit, and a leftward X is flipped so the ball leaves
                    // to the right.
                    if (Ball.CurrentDirection.X < 0)
                        Ball.CurrentDirection = new Vector2D(Ball.CurrentDirection.X * -1,
                        Ball.CurrentDirection.Y);
                }
            }

            // The right keeper uses its full sprite box, with no narrowing.
            goal = new Vector2D(_goalKeeperRight.Sprites[0].CurrentPosition.X,
                _goalKeeperRight.Sprites[0].CurrentPosition.Y);
            if (MathHelper.CheckRectangleCollision(Ball.Sprites[0].CurrentPosition, Ball.Sprites[0].Width,
                Ball.Sprites[0].Height,
                goal, _goalKeeperRight.Sprites[0].Width, _goalKeeperRight.Sprites[0].Height))
            {
                // On top or bottom hits, Y is flipped whatever its sign. On side hits, only a
                // rightward X is flipped to negative.
                if (Ball.Sprites[0].CurrentPosition.Y <= goal.Y  ||
                    Ball.Sprites[0].CurrentPosition.Y >= goal.Y +
                    _goalKeeperRight.Sprites[0].Height - 14)
                {
                    Ball.CurrentDirection = new Vector2D(Ball.CurrentDirection.X,
                        Ball.CurrentDirection.Y * -1);
                }
                else if (Ball.CurrentDirection.X > 0)
                    Ball.CurrentDirection = new Vector2D(Ball.CurrentDirection.X*-1,
                        Ball.CurrentDirection.Y);
            }
        }
    }
}
