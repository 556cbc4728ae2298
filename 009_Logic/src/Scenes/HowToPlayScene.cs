/*
 * Tutorial scene for button soccer. It builds a field with six buttons, a ball, two goalkeepers, a
 * hand pointer and a message box, then walks the player through four steps: placing buttons,
 * taking a shot, moving the goalkeeper, and a closing message. Update drives a state machine
 * stored in _howToPlayStates. ControlTutorial shows each step's message and hand animation until
 * the box is dismissed, then switches to WAIT. During WAIT the game logic runs, checking placement
 * and collisions, and eventually picks the next step. Clicks reach all elements only while
 * _canMoveButton is true. The constructor must call DefineTeams, then AddElements, then
 * Initialize.
 */
using System;
using System.Collections.Generic;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using MessageBox = Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay.MessageBox;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public partial class HowToPlayScene : Scene
    {
        /// <summary>
        /// In WAIT the message has been dismissed and the player is acting. Every other value shows
        /// its step's message and hand hint.
        /// </summary>
        public enum HowToPlayStates
        {
            WAIT, POSITION, MOVE, GOALKEEPER_MOVE, END
        }

        /// <summary>
        /// Portuguese texts of the five tutorial messages, in step order.
        /// </summary>
        private readonly List<string> TUTORIAL_TEXTS = new List<string> {
            "Vamos lá. Primeiro você deve posicionar seus botões. Para posicioná-los, arraste e solte-os dentro do campo. Perceba que só é possivel posicionar seus botões na área clara do campo...",

            "Ótimo! Agora posicione seus outros botões...",

            "Muito bem. Para movimentar seu botão pelo campo, puxe-o até você ver o indicador de força. Quanto mais longe você puxar, maior será a força aplicada no seu botão. Agora é sua vez...",

            "É possivel mover o seu goleiro durante seu turno. Lembre-se sempre de posicionar o goleiro em lugares estratégicos para evitar gols do time adversário!",

            "Parabéns!! Seu técnico está orgulhoso de você. Agora teste suas habilidades na Copa Velvetra!!"
        };

        /// <summary>
        /// The current tutorial step. Update runs gameplay checks only while this is WAIT.
        /// </summary>
        private HowToPlayStates _howToPlayStates;

        private HandMove _handMove;
        private MessageBox _messageBox;
        public GameState GameState { get; set; }
        /// <summary>
        /// Holds preset layouts indexed by button: positionState for start spots, movePosState for
        /// the shot lesson, and foulState for the final step.
        /// </summary>
        private PositionStates positionStates;
        /// <summary>
        /// Indices 0 to 2 belong to Player1 and 3 to 5 to Player2. Each button's ID equals its
        /// index.
        /// </summary>
        public List<PlayerButton> Buttons;

        public bool HasToTouchBall { get; set; }

        public bool HasTouchedBall { get; set; }

        public Player CurrentPlayer { get; set; }
        public Ball Ball;
        public PowerIndicator PowerIndicator { get; set; }
        private PositionMessage _positionMessage;
        private Goalkeeper _goalKeeperLeft;
        private Goalkeeper _goalKeeperRight;
        private GenericCountry _player1;
        private GenericCountry _player2;
        private ShieldTeam _team1;
        private ShieldTeam _team2;
        public int MoveCount { get; set; }
        /// <summary>
        /// Decides whether clicks reach every element or only the left keeper and the message box.
        /// </summary>
        private bool _canMoveButton;
        public bool IsAwaitingMovement { get; set; }
        public bool HasCountedBallHit { get; set; }
        public bool EndGoalkeeperMove { get; set; }
        public bool KickPositioned { get; set; }
        /// <summary>
        /// Read to choose between the first and second placement messages, and to trigger the
        /// second prompt in CheckPosition.
        /// </summary>
        public bool OneButtonPositioned { get; set; }
        public bool FirstTimePosition { get; set; }
        public bool LastKick { get; set; }
        private Sprite _player1Overlay;
        /// <summary>
        /// Remembers that something moved in an earlier frame. StatesControl uses it to catch the
        /// first frame in which everything has stopped.
        /// </summary>
        private bool _hasMove;
        private bool _beforeFoul;
        /// <summary>
        /// Set when the goalkeeper step finishes. From then on, StatesControl no longer reacts to
        /// movement stopping.
        /// </summary>
        private bool _foulState;
        private bool _noClick;
        private double _delay;
        private string _messageTutorial = "";
        private Vector2D _playerOverlayPosition1;
        private Vector2D _sizeOverlay1;
        private double _opacityOverlay;
        private Vector2D _ballPosition;
        private Vector2D _buttonsInitialP1;
        private Vector2D _buttonsInitialP2;

        /// <summary>
        /// Order matters here. AddElements reads _player1 and _player2 from DefineTeams, and
        /// Initialize uses _handMove and Buttons from AddElements.
        /// </summary>
        public HowToPlayScene()
        {
            IsAppBarEnabled = true;
            Background = "03-002-02-008";
            MusicResource = "03-002-04-002";
            positionStates = new PositionStates();
            DefineTeams();
            AddElements();
            AddSprites();
            Initialize();
            GameConstants.ShareText = @"I'm playing Button Soccer #velvetra #buttonsoccer ";
        }

        /// <summary>
        /// Builds a 1177×567 overlay at 40% opacity, offset by (-2, -4) from the field origin. It
        /// starts hidden, and Update shows it only in WAIT during PlayerPosition.
        /// </summary>
        private void AddSprites()
        {
            _playerOverlayPosition1 = new Vector2D(ButtonSoccerConstants.FIELD_X - 2,
                ButtonSoccerConstants.FIELD_Y - 4);
            _sizeOverlay1 = new Vector2D(1177, 567);
            _opacityOverlay = 0.4;
            _player1Overlay = new Sprite("03-002-03-178", this);
            _player1Overlay.Width = _sizeOverlay1.X;
            _player1Overlay.Height = _sizeOverlay1.Y;
            _player1Overlay.CurrentPosition = new Vector2D(_playerOverlayPosition1.X, _playerOverlayPosition1.Y);
            _player1Overlay.Name = "overlay1";
            _player1Overlay.Opacity = _opacityOverlay;
            _player1Overlay.IsVisible = false;
            Sprites.Add(_player1Overlay);
        }

        /// <summary>
        /// Copies each button's StartPosition from positionState by index, so positionState needs
        /// at least Buttons.Count entries. The tutorial then opens in POSITION with the hand at
        /// (200, 769).
        /// </summary>
        private void Initialize()
        {
            _canMoveButton = false;
            _noClick = false;
            _handMove.StarterPosition = new Vector2D(200, 769);
            _howToPlayStates = HowToPlayStates.POSITION;
            for (var i = 0; i < Buttons.Count; i++) Buttons[i].StartPosition = positionStates.positionState[i];
            CurrentPlayer = Player.Player1;
        }


        /// <summary>
        /// Adds eight scene sound resources to the base list.
        /// </summary>
        public override List<string> GetSounds()
        {
            var sounds = base.GetSounds();
            sounds.Add("03-002-05-001");
            sounds.Add("03-002-05-002");
            sounds.Add("03-002-05-003");
            sounds.Add("03-002-05-004");
            sounds.Add("03-002-05-005");
            sounds.Add("03-002-05-006");
            sounds.Add("03-002-05-007");
            sounds.Add("03-002-05-008");
            return sounds;
        }

        /// <summary>
        /// Most elements are added to Elements and registered for updates. The power indicator and
        /// both goal posts are added but not registered.
        /// </summary>
        private void AddElements()
        {
            _buttonsInitialP1 = new Vector2D(120, 715);
            _buttonsInitialP2 = new Vector2D(440, 715);
            _ballPosition = new Vector2D(ButtonSoccerConstants.BALL_INITIAL_X, ButtonSoccerConstants.BALL_INITIAL_Y);
            _handMove = new HandMove();
            Elements.Add(_handMove);
            RegisterForUpdate(_handMove);

            _messageBox = new MessageBox();
            Elements.Add(_messageBox);
            RegisterForUpdate(_messageBox);

            _positionMessage = new PositionMessage();
            Elements.Add(_positionMessage);
            RegisterForUpdate(_positionMessage);

            Ball = new Ball(new Vector2D(_ballPosition.X, _ballPosition.Y));
            Elements.Add(Ball);
            RegisterForUpdate(Ball);
            // Both keepers are placed with (height - 91) / 2, which centres a 91-pixel-tall sprite
            // vertically. The left keeper sits at x = 50 and the right one 80 pixels from the
            // right edge.
            _goalKeeperLeft = new Goalkeeper(
                new Vector2D(50, (GameConstants.DefaultGameHeight - 91) / 2), _player1.GoalKeeper, Player.Player1);
            Elements.Add(_goalKeeperLeft);
            RegisterForUpdate(_goalKeeperLeft);
            _goalKeeperRight = new Goalkeeper(
                new Vector2D(GameConstants.DefaultGameWidth - 80, (GameConstants.DefaultGameHeight - 91) / 2), _player2.GoalKeeper, Player.Player2);
            Elements.Add(_goalKeeperRight);
            RegisterForUpdate(_goalKeeperRight);

            PowerIndicator = new PowerIndicator();
            PowerIndicator.AllOff();
            Elements.Add(PowerIndicator);
            _team1 = new ShieldTeam(_player1.RoundFlag, "Left");
            Elements.Add(_team1);
            RegisterForUpdate(_team1);
            _team2 = new ShieldTeam(_player2.RoundFlag, "Right");
            Elements.Add(_team2);
            RegisterForUpdate(_team2);

            Elements.Add(new GoalPost("Left"));
            Elements.Add(new GoalPost("Right"));

            Buttons = new List<PlayerButton>();
            // Button x is the side's base x plus (i + 1) × 90. Player1 buttons land at 210, 300
            // and 390; Player2 buttons (i = 3, 4, 5) land at 800, 890 and 980, all at y = 715.
            for (var i = 0; i < 6; i++)
            {
                Buttons.Add(i < 3 ? new PlayerButton(i,
                        new Vector2D(_buttonsInitialP1.X + (i + 1) * 90, _buttonsInitialP1.Y, 2), _player1.ButtonOnGame,
                        Player.Player1)
                    : new PlayerButton(i,
                        new Vector2D(_buttonsInitialP2.X + (i + 1) * 90, _buttonsInitialP2.Y, 2), _player2.ButtonOnGame,
                        Player.Player2));
                // Every button gets a reference to this scene and to the shared power indicator.
                Buttons[i].HowToPlayScene = this;
                Buttons[i].PowerIndicator = PowerIndicator;
                Elements.Add(Buttons[i]);
                RegisterForUpdate(Buttons[i]);
            }

            var adSprite = new Sprite("", this) {AdIndex = 2,
                Type = SpriteType.Image, VerticalAlignment = VerticalAlignment.TOP,
                HorizontalAlignment = HorizontalAlignment.CENTER, Width = 320, Height = 50,
                CurrentPosition = new Vector2D(
                    GameConstants.DefaultGameWidth / 2 - Width / 2, GameConstants.DefaultGameHeight - 65)
            };
            adSprite.IsVisible = false;
        }

        /// <summary>
        /// Each frame, the current player is pushed to the placement hint and every button, and the
        /// tutorial step runs. Collisions and placement checks run only in WAIT, and then the base
        /// scene updates.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            elapsed = UpdatesCall(elapsed);
            _positionMessage.CurrentPlayer = CurrentPlayer;

            foreach (var playerButton in Buttons) playerButton.CurrentPlayer = CurrentPlayer;

            ControlTutorial(elapsed);

            if (_howToPlayStates == HowToPlayStates.WAIT)
            {
                switch (GameState)
                {
                    case GameState.PlayerPosition:
                        _player1Overlay.IsVisible = true;
                        CheckPosition();
                        break;
                    case GameState.GamePlay:
                        // After LastKick is set, the tutorial moves to END once the ball and
                        // buttons have all stopped.
                        if (LastKick && !HasMove())
                        {
                            _howToPlayStates = HowToPlayStates.END;
                            _messageBox.Visible = true;
                        }

                        break;
                }

                CheckBallCollision();
                CheckBallWithGoalies();
                CheckMovingButtons();
            }
            else
            {
                _player1Overlay.IsVisible = false;
            }

            base.Update(elapsed);
        }


        private TimeSpan UpdatesCall(TimeSpan elapsed)
        {
            return elapsed;
        }

        /// <summary>
        /// Treats the ball and each button as circles, using the sprite centre and half the sprite
        /// width as the radius, and resolves contacts between them. It then checks the ball against
        /// the field rectangle.
        /// </summary>
        private void CheckBallCollision()
        {
            var ball = new Vector2D(Ball.Sprites[0].CurrentPosition.X + Ball.Sprites[0].Width / 2.0,
                Ball.Sprites[0].CurrentPosition.Y + Ball.Sprites[0].Height / 2.0);
            var ballRadius = Ball.Sprites[0].Width / 2.0;

            foreach (var button in Buttons)
            {
                // A button being dragged neither hits nor is hit by the ball.
                if (button.IsDragging)
                    continue;
                // Skips the pair when both are moving and already heading apart, so they do not
                // collide again while separating.
                if (MathHelper.GoingOppositeDirection(Ball.Sprites[0].CurrentPosition,
                    button.Sprites[0].CurrentPosition, Ball.CurrentDirection) && Ball.Speed > 0 && button.Speed > 0)
                    continue;

                var buttonPos = new Vector2D(button.Sprites[0].CurrentPosition.X + button.Sprites[0].Width / 2.0,
                    button.Sprites[0].CurrentPosition.Y + button.Sprites[0].Height / 2.0);
                var buttonRadius = button.Sprites[0].Width / 2.0;
                if (MathHelper.CheckCircleCollision(buttonPos, buttonRadius, ball, ballRadius))
                {
                    // If both are still, the ball is pushed along one axis picked from the angle
                    // bucket, at speed 300. For example, 30° gives Y = +1, 90° gives X = -1, 180°
                    // gives Y = -1 and 270° gives X = +1.
                    if (button.Speed <= 0 && Ball.Speed <= 0)
                    {
                        var angle = MathHelper.CalculateAngle(buttonPos, ball);
                        var direction = new Vector2D(0, 0);
                        if (angle > 315 || angle <= 45)
                            direction.Y = 1;
                        else if (angle > 45 && angle <= 135)
                            direction.X = -1;
                        else if (angle > 135 && angle <= 225)
                            direction.Y = -1;
                        else if (angle > 225 && angle <= 315)
                            direction.X = 1;
                        Ball.CurrentDirection = direction;
                        Ball.Speed = 300;
                    }
                    else
                    {
                        // Otherwise the ball takes the normalised difference between the two
                        // centres as its new direction.
                        var diff = MathHelper.DifferenceBetweenPoints(buttonPos, ball);
                        diff = MathHelper.NormalizeVector(diff);
                        Ball.CurrentDirection.X = diff.X;
                        Ball.CurrentDirection.Y = diff.Y;
                        // A moving button passes its full speed to the ball and keeps 20%; for
                        // example, a button at 500 gives the ball 500 and drops to 100. A still
                        // button is pushed the opposite way at 20% of the ball's speed.
                        if (button.Speed > 0)
                        {
                            Ball.Speed = button.Speed;
                            button.Speed = 0.2 * button.Speed;
                        }
                        else
                        {
                            button.CurrentDirection.X = diff.X * -1;
                            button.CurrentDirection.Y = diff.Y * -1;
                            button.Speed = Ball.Speed * 0.2;
                        }
                    }
                }
            }

            // When the box check against the field rectangle reports a hit, the ball plays its hit
            // sound and its direction is reflected by CollisionReflect.
            if (MathHelper.CheckBoxCollision(Ball.Sprites[0].CurrentPosition, Ball.Sprites[0].Width,
                Ball.Sprites[0].Height,
                new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y),
                ButtonSoccerConstants.FIELD_WIDTH,
                ButtonSoccerConstants.FIELD_HEIGHT))
            {
                Ball.PlayHitSound();
                Ball.CurrentDirection = MathHelper.CollisionReflect(Ball.CurrentDirection,
                    Ball.Sprites[0].CurrentPosition, Ball.Sprites[0].Width, Ball.Sprites[0].Height,
                    new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y),
                    ButtonSoccerConstants.FIELD_WIDTH,
                    ButtonSoccerConstants.FIELD_HEIGHT);
            }
        }

        /// <summary>
        /// Collects the moving, non-dragged buttons first, then tests each one against every
        /// button, so one button can take part in several contacts in the same frame.
        /// </summary>
        private void CheckMovingButtons()
        {
            var movingElements = new List<PlayerButton>();
            foreach (var button in Buttons)
            {
                if (button.Speed > 0 && !button.IsSpriteDragging)
                    movingElements.Add(button);
            }

            foreach (var button in movingElements)
            {
                var buttonPos = new Vector2D(button.Sprites[0].CurrentPosition.X + button.Sprites[0].Width / 2.0,
                    button.Sprites[0].CurrentPosition.Y + button.Sprites[0].Height / 2.0);
                var buttonRadius = button.Sprites[0].Width / 2.0;
                foreach (var collidebutton in Buttons) CollideButtons(buttonPos, buttonRadius, button, collidebutton);
            }
        }

        /// <summary>
        /// On contact, the moving button turns back along the line between the centres, and the
        /// struck button moves forward along it. Order matters: the struck button gets half of the
        /// moving speed before that speed is cut to 20%. For example, 400 gives 200 to the struck
        /// button and leaves 80 on the moving one.
        /// </summary>
        private static void CollideButtons(Vector2D movingButtonCenter, double movingButtonRadius,
            PlayerButton movingButton,
            PlayerButton collidedButton)
        {
            // Skips a button tested against itself, and any pair where either button is being
            // dragged.
            if (movingButton.ID == collidedButton.ID || movingButton.IsSpriteDragging || collidedButton.IsSpriteDragging)
                return;
            if (MathHelper.GoingOppositeDirection(movingButton.Sprites[0].CurrentPosition,
                    collidedButton.Sprites[0].CurrentPosition, movingButton.CurrentDirection) && movingButton.Speed > 0 &&
                collidedButton.Speed > 0)
                return;
            var collidadButtonCenter = new Vector2D(
                collidedButton.Sprites[0].CurrentPosition.X + collidedButton.Sprites[0].Width / 2.0,
                collidedButton.Sprites[0].CurrentPosition.Y + collidedButton.Sprites[0].Height / 2.0);
            var collidedButtonRadius = collidedButton.Sprites[0].Width / 2.0;
            if (!MathHelper.CheckCircleCollision(movingButtonCenter, movingButtonRadius, collidadButtonCenter,
                    collidedButtonRadius))
                return;
            // The normalised difference between the centres is the contact normal both new
            // directions are taken from.
            var diff = MathHelper.DifferenceBetweenPoints(movingButtonCenter, collidadButtonCenter);
            diff = MathHelper.NormalizeVector(diff);

            movingButton.CurrentDirection.X =
                -diff.X;
            movingButton.CurrentDirection.Y =
                -diff.Y;

            collidedButton.CurrentDirection.X = diff.X;
            collidedButton.CurrentDirection.Y = diff.Y;
            collidedButton.Speed = 0.5 * movingButton.Speed;
            movingButton.Speed = 0.2 * movingButton.Speed;
        }


        /// <summary>
        /// Runs StatesControl first, then sets the current step's message text and the box's
        /// vertical position, and hands off to that step's handler. WAIT has no case, so nothing
        /// here runs during play.
        /// </summary>
        private void ControlTutorial(TimeSpan elapsed)
        {
            elapsed = StatesControl(elapsed);

            switch (_howToPlayStates)
            {
                case HowToPlayStates.POSITION:
                    if (!OneButtonPositioned)
                    {
                        _messageTutorial =
                            "First, you will need to position your buttons. To do it, just drag and drop it on the field. Note that you cant position your button in darker areas of the field...";
                        _messageBox.Sprites[0].CurrentPosition.Y = 118;
                    }
                    else
                    {
                        _messageTutorial = "Great! Now position your other buttons...";
                        _messageBox.Sprites[0].CurrentPosition.Y = 154;
                    }

                    ControlHowToPlayPosition();
                    break;
                case HowToPlayStates.MOVE:
                    _messageTutorial =
                        "Well done. To move your button through the field, pull it until you see a power indicator. As far as you pull it, stronger you will launch the button. Now give it a try...";
                    _messageBox.Sprites[0].CurrentPosition.Y = 125;
                    ControlHowToPlayMove();
                    break;
                case HowToPlayStates.GOALKEEPER_MOVE:
                    _messageTutorial =
                        "During your turn, you can move your goalkeeper. Always remember to position it on a good place to avoid the other team goals!!";
                    _messageBox.Sprites[0].CurrentPosition.Y = 125;
                    ControlGoalKeeperPosition(elapsed);
                    break;
                case HowToPlayStates.END:
                    _messageTutorial =
                        "Congratulations, your coach is proud of you. Now go check if you have what it takes to be a Velvetra Cup Champion!!!";
                    _messageBox.Sprites[0].CurrentPosition.Y = 130;
                    ControlEndHowToPlay();
                    break;
            }
        }

        /// <summary>
        /// Catches the falling edge of movement. The first frame with nothing moving, after frames
        /// with movement, sends the tutorial to GOALKEEPER_MOVE and resets the buttons to
        /// movePosState. This check stops once _foulState is set.
        /// </summary>
        private TimeSpan StatesControl(TimeSpan elapsed)
        {
            if (!_foulState && !_beforeFoul)
            {
                if (HasMove())
                {
                    _hasMove = true;
                }
                else if (_hasMove)
                {
                    _messageBox.Visible = true;
                    _handMove.Visible = true;
                    _canMoveButton = false;
                    _handMove.StarterPosition = new Vector2D(-180, 480);
                    _howToPlayStates = HowToPlayStates.GOALKEEPER_MOVE;
                    for (var j = 0; j < 6; j++)
                        Buttons[j].SetCurrentPosition(positionStates.movePosState[j]);
                    _hasMove = false;
                }
            }

            // LastKick is set once the final kick has been positioned and something starts moving.
            if (KickPositioned && HasMove())
                LastKick = true;
            return elapsed;
        }

        /// <summary>
        /// When the closing message is dismissed, this asks the controller to change scene with a
        /// null argument.
        /// </summary>
        private void ControlEndHowToPlay()
        {
            _messageBox.ChangeText(_messageTutorial);
            if (_messageBox.Visible == false)
                Controller.Instance.ChangeScene(null);
        }

        /// <summary>
        /// The hand animates over the left keeper, and button input stays blocked. After the
        /// message is dismissed, the step ends once the left keeper reports HasMoved. The buttons
        /// then jump to the foulState layout and END is shown.
        /// </summary>
        private void ControlGoalKeeperPosition(TimeSpan elapsed)
        {
            EndGoalkeeperMove = _goalKeeperLeft.HasMoved;
            _handMove.Speed = 5;
            _handMove.OnGoalkeeper();
            _canMoveButton = false;
            _messageBox.ChangeText(_messageTutorial);
            if (_messageBox.Visible == false)
            {
                _handMove.Visible = false;
                if (EndGoalkeeperMove)
                {
                    _foulState = true;
                    _howToPlayStates = HowToPlayStates.END;
                    _messageBox.Visible = true;
                    for (var j = 0; j < 6; j++)
                        Buttons[j].SetCurrentPosition(positionStates.foulState[j]);
                }
            }
        }

        /// <summary>
        /// Before any button is placed, the hand moves between y = 720 and y = 500 at x = 200, and
        /// button 2 follows it 250 pixels to the right as a demonstration.
        /// </summary>
        private void ControlHowToPlayPosition()
        {
            _messageBox.ChangeText(_messageTutorial);
            if (!OneButtonPositioned)
            {
                _handMove.Visible = true;
                _handMove.DoHandMoveY(new Vector2D(200, 720), new Vector2D(200, 500));
                Buttons[2].SetCurrentPosition(new Vector2D(_handMove.CurrentPosition.X + 250, _handMove.CurrentPosition.Y));
            }

            _canMoveButton = false;
            // Dismissing the message enables input and stops every button and the ball. If no
            // button has been placed yet, it also resets the buttons, undoing the demonstration
            // drag, and then hands control to WAIT.
            if (_messageBox.Visible == false)
            {
                _canMoveButton = true;
                _handMove.Visible = false;
                for (var j = 0; j < 6; j++)
                {
                    Buttons[j].Speed = 0;
                }

                Ball.Speed = 0;
                Ball.Reset();
                if (!OneButtonPositioned)
                    foreach (var button in Buttons)
                        button.Reset();
                _howToPlayStates = HowToPlayStates.WAIT;
            }
        }

        /// <summary>
        /// The hand wiggles between x = 300 and x = 320 at y = 393 to hint at pulling a button.
        /// Once the message is dismissed, the buttons go to the move layout and Player1 takes a
        /// GamePlay turn in WAIT.
        /// </summary>
        private void ControlHowToPlayMove()
        {
            _messageBox.ChangeText(_messageTutorial);
            _handMove.Speed = 1;
            GameState = GameState.GamePlay;
            _handMove.DoHandMoveX(new Vector2D(300, 393), new Vector2D(320, 393));
            _canMoveButton = false;
            if (_messageBox.Visible == false)
            {
                _canMoveButton = true;
                _handMove.Visible = false;
                for (var j = 0; j < Buttons.Count; j++) Buttons[j].SetCurrentPosition(positionStates.movePosState[j]);
                CurrentPlayer = Player.Player1;
                GameState = GameState.GamePlay;
                _howToPlayStates = HowToPlayStates.WAIT;
            }
        }

        /// <summary>
        /// Lets the base scene handle the back press, then returns to the main scene.
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            Controller.Instance.ChangeScene(new MainScene());
        }

        /// <summary>
        /// While buttons are locked, only the left keeper and the message box get clicks. That lets
        /// the player dismiss messages and move the keeper without touching the buttons.
        /// </summary>
        public override void WarnElementsOfClick(Vector2D position)
        {
            if (_noClick == false)
            {
                if (_canMoveButton)
                {
                    base.WarnElementsOfClick(position);
                }
                else
                {
                    _goalKeeperLeft.Click(position);
                    _messageBox.Click(position);
                }
            }
        }

        public override void WarnElementsOfDrag(Vector2D position)
        {
            base.WarnElementsOfDrag(position);
        }

        public override void WarnElementsOfRelease(Vector2D position)
        {
            base.WarnElementsOfRelease(position);
        }
    }
}
