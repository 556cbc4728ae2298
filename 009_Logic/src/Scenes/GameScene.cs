/*
 * Runs one match of button soccer: two countries are built from the controller's selected players,
 * then the ball, two goalkeepers, six buttons, clocks, messages, invisible post rectangles and, in
 * single-player games, a CPU opponent for player 2. Each frame Update drives a two-phase state
 * machine held in GameState. In PlayerPosition each side drags its three buttons into its own
 * half, checked by CheckPositionIsAvailable. In GamePlay the collision checks for ball, buttons,
 * goalkeepers, posts and walls run, goals are counted in static counters, and turns switch once
 * nothing is moving. CurrentPlayer, HasToTouchBall, HasTouchedBall and _lastTouch carry the turn
 * rules between frames, and the buttons read CurrentPlayer and call back into the scene.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Shared;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Helpers;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    /// <summary>
    /// Scene for a running match; buttons and the CPU hold references to it, and the scene reads
    /// and writes the static goal counters in ButtonSoccerConstants.
    /// </summary>
    public class GameScene : Scene
    {
        #region "Attributes"

        /// <summary>
        /// Set once from the constructor argument. It is passed to EndGameTime, and it decides
        /// whether ball contact consults the CPU's TryForward flag.
        /// </summary>
        private bool _isSinglePlayer;
        /// <summary>
        /// Shared opacity (0.4) given to both field overlays in AddSprites.
        /// </summary>
        private double _opacityOverlay;
        /// <summary>
        /// Owner of the last button or goalkeeper that overlapped the ball. ControlGamePlay
        /// compares it with CurrentPlayer to decide whether a turn ends.
        /// </summary>
        private Player _lastTouch;
        /// <summary>
        /// Country data built from each player's selected country. It supplies the goalkeeper and
        /// button graphics, round flags, team name text and the WinFactor values used by the CPU
        /// and by directed shots.
        /// </summary>
        private GenericCountry _player1, _player2;        
        /// <summary>
        /// Layout anchors and sizes filled in AddElements and AddSprites. The two button anchors
        /// are the base x from which each side's three buttons are spaced 90 px apart.
        /// </summary>
        private Vector2D _teamNameScoreP1, _teamNameScoreP2, _buttonsInitialP1, _buttonsInitialP2, _ballPosition, _grayBarLeftPosition,
            _grayBarRightPosition, _playerOverlayPosition1, _playerOverlayPosition2, _sizeOverlay1, _sizeOverlay2;
        /// <summary>
        /// Left keeper belongs to Player1 and right keeper to Player2. Their sprite rectangles,
        /// with small offsets, are the hitboxes for the ball and the buttons.
        /// </summary>
        private Goalkeeper _goalKeeperLeft, _goalKeeperRight;
        /// <summary>
        /// Holds six buttons: indexes 0–2 belong to Player1 and 3–5 to Player2. Each button's ID is
        /// its index, which CollideButtons and CheckPositionIsAvailable use to skip
        /// self-comparison.
        /// </summary>
        private List<PlayerButton> _buttons;
        private GrayBar _grayBarLeft, _grayBarRight;
        /// <summary>
        /// Shown during positioning and hidden during play; it is told the current player every
        /// frame.
        /// </summary>
        private PositionMessage _positionMessage;
        private GoalMessage _goalMessage;
        private ShieldTeam _team1, _team2;
        private PowerIndicator _powerIndicator;        
        /// <summary>
        /// Exactly one of the two is visible, matching CurrentPlayer, and Update sets this every
        /// frame.
        /// </summary>
        private TurnMessage _turnMessageP1, _turnMessageP2;
        private AnnounceKicks _announceKick;
        /// <summary>
        /// Match clock. When RemainingTime reaches 0:00, Update either ends the match, if the
        /// scores differ, or switches to golden goal.
        /// </summary>
        private EndGameTime _timeOfGame;
        private ExchangeTurn _exchangeTurn;
        /// <summary>
        /// Its visibility doubles as the golden-goal flag: once it is shown, RegisterGoal ends the
        /// match on the next goal instead of restarting positioning.
        /// </summary>
        private Sprite _goldenGoal;
        /// <summary>
        /// Per-turn countdown. Update calls ChangeTurn when its seconds reach zero, and the CPU is
        /// given the same instance.
        /// </summary>
        private TurnTime _turnTime;
        private PauseButton _pauseButton;
        private Ball _ball;
        private GoalPost _goalPostLeft, _goalPostRight;
        /// <summary>
        /// End-of-match message. While it plays, Update only forwards to the base update and skips
        /// all game logic.
        /// </summary>
        private UnityPhone.Elements.Game.JudgeMessage _judgeMessage;
        /// <summary>
        /// Non-looping effects built in AddSounds. The end whistle's Resource is reused to create a
        /// fresh Sound each time it is played.
        /// </summary>
        private Sound _whistle, _endWhistle;
        private Sprite _player1Message, _player2Message, _player1Overlay, _player2Overlay;
        private Sprite _leftTopPost, _leftBottomPost, _rightTopPost, _rightBottomPost;
        /// <summary>
        /// Null in two-player games; most code treats a non-null value as "player 2 is the CPU".
        /// </summary>
        private CpuPlayer _cpuPlayer;
        /// <summary>
        /// Its ResumeGame flag is polled by Update while paused; MainMenuClicked and
        /// WarnBackButtonPressed set it to request unpausing.
        /// </summary>
        private Resume _resumeButton;
        private Sprite _goalLine, _timerBar;
        private Sprite _adElement;

        #endregion

        #region "Properties"

        /// <summary>
        /// Phase driving Update: PlayerPosition for placing buttons, GamePlay for shooting. Inside
        /// this class it changes through ChangeGameState, which also runs the reset side effects.
        /// </summary>
        public GameState GameState { get; set; }
        /// <summary>
        /// When true once everything is at rest, ControlGamePlay ends the turn unless the current
        /// player both touched the ball and was the last to touch it.
        /// </summary>
        public bool HasToTouchBall { get; set; }
        /// <summary>
        /// Latches to true on the first contact between one of the current player's buttons and the
        /// ball. In this class it is cleared only in the CPU branch of ControlPlayerPosition.
        /// </summary>
        public bool HasTouchedBall { get; set; }
        /// <summary>
        /// Whose turn it is. Update copies it to the buttons, keepers and position message every
        /// frame, so changes here take effect on the next frame's sync.
        /// </summary>
        public Player CurrentPlayer { get; set; }

        #endregion

        #region "Methods"

        /// <summary>
        /// Constructor of GameScene - sets up all the resources, create new country,
        /// add elements, add sprites, add sounds and create cpu player
        /// </summary>
        /// <param name="isSinglePlayer"></param>
        public GameScene(bool isSinglePlayer)
        {
            // Initialize the Scene
            IsAppBarEnabled = true;
            Background = "03-002-02-006";
            MusicResource = "03-002-04-003";

            // Defines Shared Message for the Leaderboard
            GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer";

            // Defines if is a single player game or not
            this._isSinglePlayer = isSinglePlayer;
            // The match always begins with positioning, so both sides must place all their buttons
            // before the first shot.
            this.GameState = GameState.PlayerPosition;

            // Define the teams players are having
            DefineTeams();
            
            // Add the elements on the Scene
            AddElements();

            // Add the sprites on the Scene
            AddSprites();

            // Adds the sounds after all need were defined
            AddSounds();

            // Create cpu, if game is single player, pass parameters on the constructor
            if (isSinglePlayer)
            {
                // Created last because it needs the button list, ball and goal posts built by
                // AddElements, plus both countries' WinFactor values.
                this._cpuPlayer = new CpuPlayer(CpuPlayer.GameStyle.Neutral, this._buttons,
                   this._ball, _player1.WinFactor, _player2.WinFactor);

                // Goal posts and the turn clock are handed over after construction, and the CPU
                // shares the same instances the scene updates.
                _cpuPlayer.GoalPostLeft = _goalPostLeft;
                _cpuPlayer.GoalPostRight = _goalPostRight;
                _cpuPlayer.TurnTime = _turnTime;
            }           
        }

        /// <summary>
        /// Extends the base list with eight sound keys; the two whistle keys used in AddSounds are
        /// among them.
        /// </summary>
        public override List<string> GetSounds()
        {
            List<string> toReturn = base.GetSounds();
                                   
            toReturn.Add("03-002-05-001");
            toReturn.Add("03-002-05-002");
            toReturn.Add("03-002-05-003");
            toReturn.Add("03-002-05-004");
            toReturn.Add("03-002-05-005");
            toReturn.Add("03-002-05-006");
            toReturn.Add("03-002-05-007");
            toReturn.Add("03-002-05-008");

            return toReturn;
        }

        /// <summary>
        /// Builds both countries from controller player slots 0 and 1. The casts throw
        /// InvalidCastException if those slots are not ButtonSoccerPlayer instances.
        /// </summary>
        private void DefineTeams() {
            
            // Define the player's teams based on the player setup on that game
            _player1 = GenericCountry.CreateFromCountry(((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry);                
            _player2 = GenericCountry.CreateFromCountry(((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry);  
            // The StartTurn value read here is replaced below, where ID_PLAYER_START decides the
            // final first player.
            CurrentPlayer = ((ButtonSoccerController)Controller.Instance).StartTurn;

            // reset goal of players
            ButtonSoccerConstants.GOAL_TEAM_1 = 0;
            // GOAL_TEAM_1/2 are per-match scores zeroed here. The ALL_GOALS_TEAM1/2 totals
            // incremented in RegisterGoal are not reset in this scene.
            ButtonSoccerConstants.GOAL_TEAM_2 = 0;

            // Gets the first player per turn
            if (ButtonSoccerConstants.ID_PLAYER_START == 1)
            {
                // ID_PLAYER_START of 1 gives Player2 the first turn; any other value gives
                // Player1.
                CurrentPlayer = Player.Player2;
                return;
            }
            
            CurrentPlayer = Player.Player1;
        }

        private void AddElements() {

            // Button x positions are anchor + (i+1)*90 at y 715 and depth 2. For Player1 (i=0..2)
            // that gives 210, 300 and 390; for Player2 (i=3..5) it gives 440+360=800, 890 and 980.
            _buttonsInitialP1 = new Vector2D(120, 715);
            _buttonsInitialP2 = new Vector2D(440, 715);
            _teamNameScoreP1 = new Vector2D(186, 0);
            _teamNameScoreP2 = new Vector2D(1076, 0);
            // Ball start point; the same BALL_INITIAL_Y later splits the field into upper and
            // lower halves when redirecting marked shots.
            _ballPosition = new Vector2D(ButtonSoccerConstants.BALL_INITIAL_X, ButtonSoccerConstants.BALL_INITIAL_Y);
            _grayBarLeftPosition = new Vector2D(0, 722, 1);
            _grayBarRightPosition = new Vector2D(640, 722, 1);
           
            //Initialize the Position Message            
            _positionMessage = new PositionMessage();
            // Stays hidden until Update shows it during the positioning phase.
            _positionMessage.IsVisible = false;
            Elements.Add(_positionMessage);
            RegisterForUpdate(_positionMessage);
            
            //Initialize the Power Indicator            
            _powerIndicator = new PowerIndicator();
            // Starts dark; ChangeTurn switches it off again on every turn change.
            _powerIndicator.AllOff();
            Elements.Add(_powerIndicator);

            //Initialize the Ball
            _ball = new Ball(_ballPosition);
            Elements.Add(_ball);
            // Elements added without RegisterForUpdate here (power indicator, gray bars, turn
            // messages, goal posts, team names) are not put in the scene's update registration by
            // this code.
            RegisterForUpdate(_ball);
            
            //Initialize the Goal Keeper Left
            _goalKeeperLeft = new Goalkeeper(new Vector2D(50, (GameConstants.DefaultGameHeight - 91) / 2), this._player1.GoalKeeper, Player.Player1);
            Elements.Add(_goalKeeperLeft);
            RegisterForUpdate(_goalKeeperLeft);
            
            //Initialize the Goal Keeper Right
            _goalKeeperRight = new Goalkeeper(new Vector2D(GameConstants.DefaultGameWidth - 80, (GameConstants.DefaultGameHeight - 91) / 2), this._player2.GoalKeeper, Player.Player2);
            Elements.Add(_goalKeeperRight);
            RegisterForUpdate(_goalKeeperRight);

            //Initialize the Time of the Game
            _timeOfGame = new EndGameTime(_isSinglePlayer);
            // Receives the single-player flag at construction; Update starts and stops it by
            // setting IsPlaying.
            Elements.Add(_timeOfGame);
            RegisterForUpdate(_timeOfGame);
            
            //Initialize the Turn Time
            _turnTime = new TurnTime();
            Elements.Add(_turnTime);
            RegisterForUpdate(_turnTime);
            
            //Initialize the Gray Bar Left
            _grayBarLeft = new GrayBar(_grayBarLeftPosition, "03-002-03-169");
            Elements.Add(_grayBarLeft);
            
            //Initialize the Gray Bar Right
            _grayBarRight = new GrayBar(_grayBarRightPosition, "03-002-03-156");
            Elements.Add(_grayBarRight);

            //Initialize the buttons of the game
            _buttons = new List<PlayerButton>();            
            // The ternary picks the owner and anchor by index, so the 3/3 split of the list
            // depends on this loop count and the i < 3 test.
            for (int i = 0; i < 6; i++)
            {
                // Initialize the first three buttons with the initial y of the button 1
                // And the other ones with the same y but from the button 2
                _buttons.Add(i < 3 ? new PlayerButton(i, new Vector2D(_buttonsInitialP1.X + ((i + 1) * 90), _buttonsInitialP1.Y, 2), _player1.ButtonOnGame, Player.Player1)
                    : new PlayerButton(i, new Vector2D(_buttonsInitialP2.X + ((i + 1) * 90), _buttonsInitialP2.Y, 2), _player2.ButtonOnGame, Player.Player2));
                
                // Set the gamescene controls
                _buttons[i].GameScene = this;                
                // Every button shares the one power indicator and gets a back-reference to this
                // scene.
                _buttons[i].PowerIndicator = _powerIndicator;
                
                //Add the buttons inside the elements
                Elements.Add(_buttons[i]);

                // Buttons are registered so the base update moves them; the collision code here
                // only changes their direction and speed.
                RegisterForUpdate(_buttons[i]);
            }            
            
            //Initialize the Announce Kick
            _announceKick = new AnnounceKicks();            
            Elements.Add(_announceKick);
            RegisterForUpdate(_announceKick);
            
            //Initialize the Shield Team 1            
            _team1 = new ShieldTeam(_player1.RoundFlag, "Left");
            Elements.Add(_team1);
            RegisterForUpdate(_team1);
            
            //Initialize the Shield Team 2
            _team2 = new ShieldTeam(_player2.RoundFlag, "Right");
            Elements.Add(_team2);
            RegisterForUpdate(_team2);
            
            //Initialize the Turn Message Player 1
            _turnMessageP1 = new TurnMessage("03-002-03-124");
            Elements.Add(_turnMessageP1);
            
            //Initialize the Turn Message Player 2
            _turnMessageP2 = new TurnMessage("03-002-03-123");
            Elements.Add(_turnMessageP2);
            
            //Initialize the Goal Post Left
            _goalPostLeft = new GoalPost("Left");            
            Elements.Add(_goalPostLeft);

            //Initialize the Goal Post Right
            _goalPostRight = new GoalPost("Right");            
            Elements.Add(_goalPostRight);
            
            //Initialize the Goal Message
            _goalMessage = new GoalMessage();                       
            Elements.Add(_goalMessage);
            // Registered like the others, but while it plays Update skips base.Update and calls
            // only its Update, freezing the rest of the scene.
            RegisterForUpdate(_goalMessage);
            
            //Initialize the Judge Message
            _judgeMessage = new UnityPhone.Elements.Game.JudgeMessage();            
            Elements.Add(_judgeMessage);
            RegisterForUpdate(_judgeMessage);

            //Initialize the Exchange Turn Indicator
            _exchangeTurn = new ExchangeTurn();            
            Elements.Add(_exchangeTurn);
            RegisterForUpdate(_exchangeTurn);
            
            //Initialize the Score
            Score score = new Score();            
            // Held only through Elements; nothing else in this class keeps a reference to it.
            Elements.Add(score);
            RegisterForUpdate(score);
            
            //Initialize the Team Name Score
            Elements.Add(new TeamNameScore(_player1.Text, new Vector2D(_teamNameScoreP1.X, _teamNameScoreP1.Y, 5)));            
            // Team names are drawn at depth 5 from the two score anchors set above.
            Elements.Add(new TeamNameScore(_player2.Text, new Vector2D(_teamNameScoreP2.X, _teamNameScoreP2.Y, 5)));
            
            //Initialize the ad sprite
            Sprite s = new Sprite(string.Empty, this);
            s.AdIndex = 1;
            s.Type = SpriteType.Non_Touchable;
            s.VerticalAlignment = VerticalAlignment.Top;
            s.HorizontalAlignment = HorizontalAlignment.Center;
            s.Width = 728;
            s.Height = 90;
            // A 728×90 sprite centred horizontally, x = width/2 − 364, and 10 px below the top.
            s.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth / 2) - (728 / 2), 10);            
            Sprites.Add(s);
            
            //Define the shared message for leaderboard
            GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";

            //Initialize the pause elements
            PauseElements.Add(new MusicButton());
            PauseElements.Add(new SoundButton());
            PauseElements.Add(new Paused());
            // The menu button calls MainMenuClicked, which opens the leave-game confirmation.
            PauseElements.Add(new MenuButton(MainMenuClicked));
            // Kept in a field, unlike the other pause elements, because Update and the back button
            // read and write its ResumeGame flag.
            _resumeButton = new Resume();
            PauseElements.Add(_resumeButton);            
        }

        private void MainMenuClicked(object sender)
        {
            // Requests unpausing before the dialog opens, so the next paused Update resumes the
            // game. Cancelling therefore returns straight to play.
            _resumeButton.ResumeGame = true;            
            // CloseModal receives the answer and changes scene only when e.Close is set.
            ModalDialog.Show(string.Empty, CloseModal, MessageOptions.Confirm_Cancel);
        }

        /// <summary>
        /// Add the sound of whistle of game
        /// </summary>
        private void AddSounds()
        {
            // Both whistles are one-shot effects: not music and not looping.
            _whistle = new Sound("03-002-05-004");
            _whistle.IsMusic = false;
            _whistle.IsAutoLoop = false;                       

            // Only its Resource is used later, to build a fresh Sound for each end-of-match play.
            _endWhistle = new Sound("03-002-05-005");
            _endWhistle.IsAutoLoop = false;
            _endWhistle.IsMusic = false;
        }
        
        /// <summary>
        /// Add the sprites of the game to the sprites list
        /// </summary>
        private void AddSprites()
        {
            //Define the sprite to the left top post and add to the list           
            _leftTopPost = new Sprite(string.Empty, this);
            // The four post rectangles are 45×10 sprites with no image, at x 12 (left) or 1227
            // (right) and y 300 (top) or 498 (bottom), depth 20.
            _leftTopPost.CurrentPosition = new Vector2D(12, 300, 20);
            // Appends to whatever name the Sprite constructor gave, rather than replacing it.
            _leftTopPost.Name += "leftTopPost";
            _leftTopPost.Width = 45;
            _leftTopPost.Height = 10;
            Sprites.Add(_leftTopPost);
            
            //Define the sprite to the left bottom post and add to the list
            _leftBottomPost = new Sprite(string.Empty,this);
            _leftBottomPost.CurrentPosition = new Vector2D(12, 498, 20);
            _leftBottomPost.Name += "leftBottomPost";
            _leftBottomPost.Width = 45;
            _leftBottomPost.Height = 10;
            Sprites.Add(_leftBottomPost);

            //Define the sprite to the right top post and add to the list        
            _rightTopPost = new Sprite(string.Empty,this);
            _rightTopPost.CurrentPosition = new Vector2D(1227, 300, 20);
            _rightTopPost.Name += "rightTopPost";
            _rightTopPost.Width = 45;
            _rightTopPost.Height = 10;
            Sprites.Add(_rightTopPost);

            //Define the sprite to the right bottom post and add to the list           
            _rightBottomPost = new Sprite(string.Empty,this);
            _rightBottomPost.CurrentPosition = new Vector2D(1227,498,20);
            _rightBottomPost.Width = 45;
            _rightBottomPost.Height = 10;
            Sprites.Add(_rightBottomPost);

            //Define the player overlay positions
            _playerOverlayPosition1 = new Vector2D(ButtonSoccerConstants.FIELD_X - 2, ButtonSoccerConstants.FIELD_Y - 4);
            // Both overlays share one position and size; player 2's copy is rotated 180° about the
            // screen centre instead of being placed on the other side.
            _playerOverlayPosition2 = new Vector2D(ButtonSoccerConstants.FIELD_X - 2, ButtonSoccerConstants.FIELD_Y - 4);

            //Define the player overlay size
            _sizeOverlay1 = new Vector2D(1177, 567);
            // Both overlays are 1177×567, one field-sized rectangle each.
            _sizeOverlay2 = new Vector2D(1177, 567);

            //Define the opacity auxiliar
            _opacityOverlay = 0.4;
            
            //Initialize the golden goal sprite and hide it and add to the sprite list
             _goldenGoal = new Sprite("03-002-03-175", this);
            // Hidden until the clock runs out with the scores level; see Update and RegisterGoal.
            _goldenGoal.IsVisible = false;
            _goldenGoal.Width = 184;
            _goldenGoal.Height = 64;
            _goldenGoal.CurrentPosition = new Vector2D(548, 695, 5);
            Sprites.Add(_goldenGoal);

            //Initialize the player 1 message visibility to false and add to the sprites
             _player1Message = new Sprite("03-002-03-121", this)
            {
                CurrentPosition = new Vector2D(77, 765, 5),
                Width = 47,
                Height = 34,
                IsVisible = false
            };

            Sprites.Add(_player1Message);

            //Initialize the player 2 message visibility to false and add to the sprites
            _player2Message = new Sprite("03-002-03-122", this)
            {
                CurrentPosition = new Vector2D(1188, 765, 5),
                Width = 47,
                Height = 34,
                IsVisible = false               
            };

            Sprites.Add(_player2Message);       
            
            //Define the player 1 overlay and add to the sprites
             _player1Overlay = new Sprite("03-002-03-178", this);
            // Width and height come from the size vectors above, so changing _sizeOverlay1 resizes
            // this overlay.
            _player1Overlay.Width = _sizeOverlay1.X;
            _player1Overlay.Height = _sizeOverlay1.Y;            
            _player1Overlay.CurrentPosition = new Vector2D(_playerOverlayPosition1.X, _playerOverlayPosition1.Y);
            _player1Overlay.Name = "overlay1";
            // Opacity 0.4 dims the field under the side that is positioning.
            _player1Overlay.Opacity = _opacityOverlay;
            _player1Overlay.IsVisible = false;

            //Define the player 2 overlay and add to the sprites
            _player2Overlay = new Sprite("03-002-03-178", this);
            _player2Overlay.Width = _sizeOverlay2.X;
            _player2Overlay.Height = _sizeOverlay2.Y;
            _player2Overlay.CurrentPosition = new Vector2D(_playerOverlayPosition2.X, _playerOverlayPosition2.Y);
            _player2Overlay.Name = "overlay2";
            _player2Overlay.Opacity = _opacityOverlay;
            _player2Overlay.IsVisible = false;
            // Rotation about the screen centre (DefaultGameWidth/2, DefaultGameHeight/2) flips the
            // overlay to the other half without changing its position value.
            _player2Overlay.RotationAngle = 180;
            // The rotation centre is the screen centre, not the sprite's own centre, which is what
            // moves the overlay to the opposite side.
            _player2Overlay.RotationCenter = new Vector2D(GameConstants.DefaultGameWidth / 2, GameConstants.DefaultGameHeight / 2);

            //Initialize the pause button
            _pauseButton = new PauseButton();
            Elements.Add(_pauseButton);
            // The pause button is both drawn and updated; Update checks its EnablePause flag each
            // frame.
            RegisterForUpdate(_pauseButton);

            // The overlays are appended after every other sprite in this method.
            Sprites.Add(_player1Overlay);
            Sprites.Add(_player2Overlay);
        }
        
        /// <summary>
        /// Defines the function of the game state Player position
        /// </summary>
        private void ControlPlayerPosition()
        {
            //Define the position message
            _positionMessage.IsVisible = true;

            //Control the positions that should finish
            bool finishedP1 = true;
            bool finishedP2 = true;
            
            // Runs each positioning frame. Update hides both overlays just before calling it, so
            // the overlay shown here lasts only this frame. The branch for the current side scans
            // all six buttons to learn whether each side has placed everything.
            switch (this.CurrentPlayer)
            {
                //ON PLAYER 1, define the visibility of the gray bar and overlay
                case Player.Player1:
                    // The gray bar stays visible while Player1 still has unplaced buttons.
                    _grayBarLeft.Visible = true;                
                    _player1Overlay.IsVisible = true;

                    //Define the finished for player 1 and 2
                    foreach (PlayerButton button in _buttons)
                    {
                        // Player2's buttons are tallied too, so the next step can choose between
                        // starting play and handing over the turn.
                        if (button.Owner == Player.Player1)
                        {
                            if (!button.IsPositioned)
                                finishedP1 = false;
                        }
                        else
                        {
                            if (!button.IsPositioned)
                                finishedP2 = false;
                        }
                    }

                    //Break the method if the Player 1 is not finished
                    if (!finishedP1)
                        return;

                    // Player1 is done; if Player2 is also done play starts, otherwise Player2 gets
                    // the turn to place.
                    _grayBarLeft.Visible = false;

                    // Example: Player1 places all three and Player2 has none placed, so finishedP2
                    // is false and ChangeTurn passes positioning to Player2.
                    if (finishedP2)
                        ChangeGameState(global::Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.GamePlay);
                    else
                        ChangeTurn();

                    break;
                
                //ON PLAYER 2, define the visibility of the gray bar and overlay
                case Player.Player2:
                    
                    // Control AI to have a team from scratch
                    if (_cpuPlayer != null)
                    {
                        // With a CPU, both touch flags are cleared and the CPU is asked to place
                        // buttons on every frame of its positioning turn, until all three report
                        // IsPositioned.
                        this.HasToTouchBall = false;
                        this.HasTouchedBall = false;
                        // The CPU works on the same PlayerButton instances, so its placement shows
                        // up in the IsPositioned scan below.
                        _cpuPlayer.PositionButton();
                    }                                    

                    // Player2's overlay and bar are shown every frame of this branch until its
                    // buttons are all placed.
                    _player2Overlay.IsVisible = true;
                    _grayBarRight.Visible = true;
                    
                    //Define the finished for player 1 and 2                    
                    foreach (PlayerButton button in _buttons)
                    {
                        if (button.Owner == Player.Player1)
                        {
                            if (!button.IsPositioned)
                                finishedP1 = false;
                        }
                        else
                        {
                            if (!button.IsPositioned)
                                finishedP2 = false;
                        }
                    }

                    //Break the method if the Player 2 is not finished
                    if (!finishedP2)
                        return;

                    // Player2 is done; the bar and overlay are hidden before the state or turn
                    // changes.
                    _grayBarRight.Visible = false;
                    _player2Overlay.IsVisible = false;

                    // If Player1 has also finished, play starts; otherwise Player1 resumes
                    // positioning.
                    if (finishedP1)
                        ChangeGameState(global::Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.GamePlay);
                    else
                        ChangeTurn();

                    break;

            }
        }

        /// <summary>
        /// Change the game state
        /// </summary>
        /// <param name="newState"></param>
        private void ChangeGameState(GameState newState)
        {
            // The state is stored first, so the side effects below run with GameState already
            // updated.
            this.GameState = newState;

            switch (this.GameState)
            {
                // Entering positioning, after a goal, sends a HideBanner message to the main
                // camera with DontRequireReceiver, so nothing fails if no component handles it. It
                // then resets keepers, ball and all six buttons.
                case global::Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.PlayerPosition:
                    
                    // Hide the ad banner
                    UnityEngine.GameObject.FindWithTag("MainCamera").SendMessage("HideBanner", UnityEngine.SendMessageOptions.DontRequireReceiver);

                    //Reset the goalkeepers position
                    _goalKeeperLeft.ResetPosition();
                    // Keepers return to their start points before the buttons are placed again.
                    _goalKeeperRight.ResetPosition();
                    
                    //Define the gray bars visibility
                    _grayBarLeft.Visible = true;
                    _grayBarRight.Visible = true;
                    
                     //Resets the ball
                    _ball.Reset();
                    
                    //Resets the buttons of the game
                    for (int i = 0; i < _buttons.Count; i++)
                        _buttons[i].Reset();
                    
                    // Both gray bars are shown, and each is hidden again as its side finishes in
                    // ControlPlayerPosition.
                    break;
                
                // Entering play only restarts the CPU's thinking delay; the clocks start from
                // Update's GamePlay branch.
                case global::Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.GamePlay:
                    
                    //Reset the think delay of the CPU to the game play
                    if (_cpuPlayer != null)
                        _cpuPlayer.ResetThinkingDelay();
                    
                    break;

            }
        }

        /// <summary>
        ///  Changes the turn of the game
        /// </summary>        
        private void ChangeTurn()
        {
            // Each turn change restarts the per-turn countdown; Update calls this whenever that
            // countdown's seconds reach zero.
            _turnTime.Reset();

            // Cancels any drag in progress so the outgoing player cannot keep moving a button into
            // the new turn.
            foreach (PlayerButton button in _buttons)
                button.IsDragging = false;

            // The touch requirement belongs to the turn that just ended.
            this.HasToTouchBall = false;
            // The exchange indicator is shown only for turn changes during play, not while
            // positioning.
            _exchangeTurn.Visible = (this.GameState == Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.GamePlay);

            // The power indicator is cleared for the new player.
            _powerIndicator.AllOff();
            
            switch (CurrentPlayer)
            {
                case Player.Player1:
                    // When the turn passes to Player2 and a CPU exists, its thinking delay
                    // restarts so it waits before acting.
                    CurrentPlayer = global::Velvetra.Game.ButtonSoccer.Logic.Scenes.Player.Player2;
                    
                    //Reset the delay of the AI to think
                    if (_cpuPlayer != null)
		                _cpuPlayer.ResetThinkingDelay();
                   
                    break;

                case Player.Player2:
                    // No CPU step is needed when the turn returns to Player1.
                    CurrentPlayer = global::Velvetra.Game.ButtonSoccer.Logic.Scenes.Player.Player1;
                    break;
            }
        }

        /// <summary>
        /// Stops the time of the game and the turn message
        /// </summary>
        private void ResetTurnTimer()
        {
            // Stops both clocks and rewinds the turn clock. Update's positioning branch calls this
            // every frame, so neither clock runs while buttons are being placed.
            _timeOfGame.IsPlaying = false;
            _turnTime.IsPlaying = false;
            _turnTime.Reset();
        }

        /// <summary>
        /// Control the logic of the game play - check score
        /// </summary>
        private void ControlGamePlay()
        {
            // Order matters: goals first, then button-versus-button and button-versus-obstacle
            // checks, then ball collisions. All of these run every frame even while things move.
            CheckGoal();
            CheckMovingButtons();
            CheckBall();
            // Turn rules and CPU thinking run only once the ball and all buttons have stopped.
            if (CheckForMovement())
                return;

            // Rechecked because CheckGoal may have called RegisterGoal, which can switch the state
            // to PlayerPosition in this same frame.
            if (this.GameState != Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.GamePlay)
                return;

            //Check if is supposed to touch the ball and the current user isn't who did touched the ball
            if (HasToTouchBall && _lastTouch != this.CurrentPlayer && !_goalMessage.IsPlaying)
            {
                ChangeTurn();
                this.HasToTouchBall = false;
            }
            else if (HasToTouchBall && !HasTouchedBall && !_goalMessage.IsPlaying)
            {
                ChangeTurn();
                this.HasToTouchBall = false;
            }           
            
            // Example: Player1 shoots, their button hits the ball (HasTouchedBall true, _lastTouch
            // Player1), then the right keeper touches it (_lastTouch Player2). At rest the first
            // branch fires and the turn passes. Neither branch runs while the goal message is
            // playing. The CPU thinks only on Player2's turn, at rest, during play.
            if (_cpuPlayer != null)
                if (CurrentPlayer == Player.Player2)
                    _cpuPlayer.Think();
        }

        /// <summary>
        /// Check when gained goal point, and set the game to restart
        /// </summary>
        private void CheckGoal()
        {
            // A goal needs the ball's whole rectangle inside a goal post's rectangle, not just an
            // overlap. The ball entering the left goal is reported as Player1's side being taken.
            if (Logic.Elements.Game.Statics.RectangleCompleteInRetangle(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width, _ball.Sprites[0].Height,
               _goalPostLeft.Sprites[0].CurrentPosition, _goalPostLeft.Sprites[0].Width, _goalPostLeft.Sprites[0].Height))
            {
                // Called on every frame the ball stays inside, and RegisterGoal relies on that
                // repetition to move from starting the message to counting the goal.
                RegisterGoal(Player.Player1);            
            }
            else
            {
                // The right goal is checked only when the ball is not inside the left one.
                if (Logic.Elements.Game.Statics.RectangleCompleteInRetangle(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width, _ball.Sprites[0].Height, _goalPostRight.Sprites[0].CurrentPosition, _goalPostRight.Sprites[0].Width, _goalPostRight.Sprites[0].Height))
                {
                    RegisterGoal(Player.Player2);   
                }
            }
        }

        /// <summary>
        /// Control the goal with two players
        /// </summary>
        private void RegisterGoal(Player sideTaken)
        {  
            //Gives the balls speed 0 as soon as possible
            _ball.Speed = 0;

            //Started the goal message play
            if (!_goalMessage.IsPlaying && !_goalMessage.HasFinishedPlaying)
            {                
                // The first frame inside the goal starts the message and stops the CPU; the guard
                // keeps it from restarting while it plays.
                _goalMessage.Play();

                if (_cpuPlayer != null)
                    _cpuPlayer.IsStopped = true;
            }

            // On a later frame, after the message has finished, the goal is counted. Because the
            // ball's speed is zero, the ball is still inside when that frame comes.
            if (_goalMessage.HasFinishedPlaying)
            {
                //Check what player gained the goal and change the score
                switch (sideTaken)
                {
                    case Player.Player1:
                        // The left goal was entered, so team 2 scores and Player2 takes the turn
                        // for the restart.
                        this.CurrentPlayer = Player.Player2;
                        ButtonSoccerConstants.GOAL_TEAM_2 += 1;
                        ButtonSoccerConstants.ALL_GOALS_TEAM2 += 1;
                        break;

                    case Player.Player2:
                        // The right goal was entered, so team 1 scores and Player1 takes the turn.
                        this.CurrentPlayer = Player.Player1;
                        ButtonSoccerConstants.GOAL_TEAM_1 += 1;
                        ButtonSoccerConstants.ALL_GOALS_TEAM1 += 1;
                        break;
                }

                // Clearing the flag keeps this goal from being counted again and lets the next
                // goal replay the message.
                _goalMessage.HasFinishedPlaying = false;

                // Update the shared message with the current result
                GameConstants.ShareText = "I'm " + ((ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2) ? "Winning" : "Loosing") + "+ on Button Soccer - #velvetra #buttonsoccer ";

                //Reset the game state to initial position                
                if (_goldenGoal.IsVisible)
                {
                    // In golden-goal mode the goal ends the match: the judge message plays with a
                    // fresh end-whistle sound, and the scene does not return to positioning.
                    if (!_judgeMessage.IsPlaying)
                    {
                        // Once the judge message plays, Update's early branch takes over every
                        // frame, so no more game logic runs.
                        _judgeMessage.Play();
                        // A new Sound is built from the stored whistle's resource each time rather
                        // than replaying _endWhistle.
                        Sound endSound = new Sound(_endWhistle.Resource);
                        endSound.IsMusic = false;
                        ManagerHelper.Audio.Play(endSound);
                        // Outside golden goal, the else branch below resets everything for a new
                        // kick-off by re-entering PlayerPosition.
                        return;
                    }
                }
                else
                    ChangeGameState(global::Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.PlayerPosition);
            }
        }
        
        /// <summary>
        /// Control the ball collisions - buttons, goalies and posts
        /// </summary>
        private void CheckBall()
        {
            // Button contact is resolved before walls, keepers and posts, so a later check in this
            // frame can flip the direction a button just gave the ball.
            CheckBallWithButtonCollision();
            CheckBallWithWallCollision();
            CheckBallWithGoalies();
            CheckPosts();
        }

        /// <summary>
        /// Check the ball with the posts
        /// </summary>
        private void CheckPosts()
        {
            //Left Bottom
			if(MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition,
                   _ball.Sprites[0].Width - 6, _ball.Sprites[0].Height - 6, _leftBottomPost.CurrentPosition, 
                   _leftBottomPost.Width, _leftBottomPost.Height) 
                    && _ball.CurrentDirection.X < 0)
                _ball.CurrentDirection.X = _ball.CurrentDirection.X * -1;

			// Only the two bottom post rectangles are tested here, against a ball box shrunk by 6
			// px in width and height. X flips only while the ball moves toward the post (left
			// post: X < 0; right post: X > 0), so an overlap that lasts several frames does not
			// flip it back and forth.
			if(MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition,
                    _ball.Sprites[0].Width - 6, _ball.Sprites[0].Height - 6, _rightBottomPost.CurrentPosition,
                    _rightBottomPost.Width, _rightBottomPost.Height)
                    && _ball.CurrentDirection.X > 0)
				_ball.CurrentDirection.X = _ball.CurrentDirection.X * -1;            
        }

        /// <summary>
        /// Check if the ball is within the vertical span of the goal
        /// </summary>
        /// <returns></returns>
        private bool CheckIsBallTowardsGoal()
        {
            // True while the ball's top edge lies strictly between the left post's top and its
            // bottom minus ball height minus 10. Example: post y 300, height 200, ball height 30
            // gives 300 < y < 460. The left post's span is used for both ends.
            if (this._ball.Sprites[0].CurrentPosition.Y > this._goalPostLeft.CurrentPosition.Y &&
              this._ball.Sprites[0].CurrentPosition.Y < this._goalPostLeft.CurrentPosition.Y + this._goalPostLeft.Height - 
                this._ball.Sprites[0].Height - 10)
            {
                return true;
            }          
            return false;
        }
        
        /// <summary>
        /// Check collisions of the ball with the goalies
        /// </summary>
        private void CheckBallWithGoalies()
        {
            //Goal Keeper Left Ball Collision
            Vector2D gk1_position = new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X + 7, _goalKeeperLeft.Sprites[0].CurrentPosition.Y + 8);

            // The left keeper's hitbox is moved 7 px right and 8 px down, and shrunk by 7 in width
            // and 15 in height.
            if (MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width,_ball.Sprites[0].Height, gk1_position, _goalKeeperLeft.Sprites[0].Width - 7, _goalKeeperLeft.Sprites[0].Height - 15))
            {
                // The save sound plays only for a moving ball; a resting overlap still sets
                // _lastTouch.
                if (_ball.Speed > 0)
                    _goalKeeperLeft.PlaySound();

                // Any overlap with the left keeper counts as a Player1 touch for the turn rule in
                // ControlGamePlay.
                _lastTouch = Player.Player1;

                // A ball at or above the hitbox top is bounced vertically, but only if it is
                // heading down into the keeper.
                if (_ball.Sprites[0].CurrentPosition.Y <= gk1_position.Y)
                {
                    // Flipping only when moving toward the keeper keeps a lingering overlap from
                    // reversing the ball again on the next frame.
                    if (_ball.CurrentDirection.Y > 0)
                        _ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X, (_ball.CurrentDirection.Y * -1));
                }
                else if (_ball.Sprites[0].CurrentPosition.Y >= gk1_position.Y + _goalKeeperLeft.Sprites[0].Height + 10)
                {
                    // A ball at or below hitbox top + keeper height + 10 is bounced back down only
                    // if it is moving up.
                    if (_ball.CurrentDirection.Y < 0)
                        _ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X, (_ball.CurrentDirection.Y * -1));
                }
                else
                {
                    // Any other overlap is a front hit: X is reversed only while the ball travels
                    // left, toward the left goal.
                    if (_ball.CurrentDirection.X < 0)
                        _ball.CurrentDirection = new Vector2D((_ball.CurrentDirection.X * -1), _ball.CurrentDirection.Y);
                }
            }
            
            //Goal Keeper Right Ball collision
            Vector2D gk2_position = new Vector2D(_goalKeeperRight.Sprites[0].CurrentPosition.X, _goalKeeperRight.Sprites[0].CurrentPosition.Y - 10);

            // The right keeper's hitbox starts 10 px above the sprite and is 10 px taller, with no
            // horizontal offset.
            if (MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width,_ball.Sprites[0].Height, gk2_position, _goalKeeperRight.Sprites[0].Width,_goalKeeperRight.Sprites[0].Height + 10))
            {
                // Overlap with the right keeper is recorded as a Player2 touch before the sound
                // check.
                _lastTouch = Player.Player2;
                if (_ball.Speed > 0)
                    _goalKeeperRight.PlaySound();

                // Unlike the left keeper, a top or bottom contact here reverses Y without checking
                // which way the ball is moving.
                if (_ball.Sprites[0].CurrentPosition.Y <= gk2_position.Y || _ball.Sprites[0].CurrentPosition.Y >= gk2_position.Y + _goalKeeperRight.Sprites[0].Height)
                    _ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X, (_ball.CurrentDirection.Y * -1));
                else
                {
                    // A front contact reverses X only while the ball moves right, toward the right
                    // goal.
                    if (_ball.CurrentDirection.X > 0)
                        _ball.CurrentDirection = new Vector2D((_ball.CurrentDirection.X * -1), _ball.CurrentDirection.Y);
                }
            }
        }

        /// <summary>
        /// Check the ball collision with Wall
        /// </summary>
        private void CheckBallWithWallCollision()
        {
            // Eliminate posts from collision check, inlined so we can quit the else if below
            if (_ball.Sprites[0].CurrentPosition.X <= 85.0 && _ball.Sprites[0].CurrentPosition.Y >= 311.0 && _ball.Sprites[0].CurrentPosition.Y <= 500.0 - _ball.Sprites[0].Height)
            {
                // Skips wall handling when the ball is in the left goal mouth: x ≤ 85 and y from
                // 311 up to 500 − ball height (for a 30 px ball, 311..470).
                return;
            }

            // When MathHelper reports the ball meeting the field box, it bounces, unless it is
            // within the goal's vertical span and may pass into the net.
            if (MathHelper.CheckBoxCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width, _ball.Sprites[0].Height,
                new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y),
                ButtonSoccerConstants.FIELD_WIDTH, ButtonSoccerConstants.FIELD_HEIGHT))
            {
                // A ball lined up with the goal mouth is not reflected, so it can travel on into
                // the goal rectangle that CheckGoal tests.
                if (!CheckIsBallTowardsGoal())
                {
                    if (_ball.Speed > 0)
                        _ball.PlayHitSound();

                    // The reflection uses the field rectangle FIELD_X/Y/WIDTH/HEIGHT, the same
                    // rectangle used to split halves when positioning.
                    _ball.CurrentDirection = MathHelper.CollisionReflect(_ball.CurrentDirection, _ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width, _ball.Sprites[0].Height,
                        new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y), ButtonSoccerConstants.FIELD_WIDTH, ButtonSoccerConstants.FIELD_HEIGHT);
                }

                // MarkToGoal is a one-shot flag: every path through this block clears it on the
                // first wall contact. A redirect happens only if DirectToGoal is not also set.
                if (this._ball.MarkToGoal && !this._ball.DirectToGoal)
                {
                    // The redirect applies only while the ball is right of FIELD_X and moving
                    // left, toward the left keeper.
                    if (this._ball.Sprites[0].CurrentPosition.X > ButtonSoccerConstants.FIELD_X && this._ball.CurrentDirection.X < 0.0)
                    {
                        // Cleared before re-aiming so the redirect happens once per marking.
                        this._ball.MarkToGoal = false;
                        // A ball in the upper half (y < BALL_INITIAL_Y) is aimed 10 px above the
                        // left keeper. A ball in the lower half is aimed 10 px below the keeper's
                        // bottom, as a normalised direction from the ball centre.
                        if (this._ball.Sprites[0].CurrentPosition.Y < (ButtonSoccerConstants.BALL_INITIAL_Y))
                            this._ball.CurrentDirection = 
                                Logic.Elements.Game.Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(this._goalKeeperLeft.Sprites[0].CurrentPosition.X, this._goalKeeperLeft.Sprites[0].CurrentPosition.Y - 10.0), this._ball.Sprites[0].Center));
                        else
                            this._ball.CurrentDirection = 
                                Logic.Elements.Game.Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(this._goalKeeperLeft.Sprites[0].CurrentPosition.X, this._goalKeeperLeft.Sprites[0].CurrentPosition.Y + this._goalKeeperLeft.Sprites[0].Height + 10.0), this._ball.Sprites[0].Center));
                    }
                    else
                        this._ball.MarkToGoal = false;
                }
                else
                    this._ball.MarkToGoal = false;
            }
        }

        /// <summary>
        /// Check the ball with button collisions
        /// </summary>
        private void CheckBallWithButtonCollision()
        {
            // Ball and buttons are treated as circles with radius width/2, centred on their sprite
            // rectangles.
            Vector2D ballCenter = new Vector2D(_ball.Sprites[0].CurrentPosition.X + _ball.Sprites[0].Width / 2, _ball.Sprites[0].CurrentPosition.Y + _ball.Sprites[0].Height / 2);
            // Uses width only, so a non-square ball sprite is still tested as a circle of half its
            // width.
            double ballRadius = _ball.Sprites[0].Width / 2;
            foreach (PlayerButton button in _buttons)
            {
                // A button being dragged is ignored, so placing or aiming it cannot push the ball.
                if (!button.IsDragging)
                {
                    Vector2D buttonCenter = new Vector2D((button.Sprites[0].CurrentPosition.X + button.Sprites[0].Width / 2), 
                        button.Sprites[0].CurrentPosition.Y + button.Sprites[0].Height / 2);
                    double buttonRadius = button.Sprites[0].Width / 2;
                    // Every non-dragged button is tested each frame; several contacts in one frame
                    // apply in list order, each overwriting the ball's direction.
                    if (MathHelper.CheckCircleCollision(buttonCenter, buttonRadius, ballCenter, ballRadius))
                    {
                        if (button.Speed > 0)
                            _ball.PlayHitSound();

                        // The owner of the touching button becomes the last toucher, whichever
                        // side's turn it is.
                        _lastTouch = button.Owner;
                        // Latches: once the current player has touched the ball this stays true,
                        // even if an opponent's button touches afterwards.
                        if (!HasTouchedBall)
                            HasTouchedBall = (_lastTouch == CurrentPlayer);

                        // The new ball direction is the normalised difference between the two
                        // centres, so the push runs along the line joining them.
                        Vector2D vector = MathHelper.DifferenceBetweenPoints(ballCenter, buttonCenter);
                        vector = Logic.Elements.Game.Statics.NormalizeVector2(vector);
                        _ball.CurrentDirection.X = vector.X;
                        _ball.CurrentDirection.Y = vector.Y;
                        // A moving button drives the ball at 1.2× its own speed: a button at 500
                        // sends the ball off at 600.
                        if (button.Speed > 0)
                        {
                            _ball.Speed = 1.2d * button.Speed;
                        }
                        else
                        {
                            // A fast ball above 300 pushes a resting button back along the contact
                            // line at 20% of the ball's speed, and the ball keeps 80%. Example:
                            // ball 400 gives button 80 and ball 320; a ball at 250 only slows to
                            // 200.
                            if (_ball.Speed > 300.0)
                            {
                                button.CurrentDirection.X = vector.X * -1.0;
                                button.CurrentDirection.Y = vector.Y * -1.0;
                                button.Speed = _ball.Speed * 0.2;
                            }
                            _ball.Speed *= 0.8f;
                        }                      

                        // In single-player games, a pending TryForward request from the CPU is
                        // carried out on this contact and then cleared.
                        if (_isSinglePlayer && _cpuPlayer.TryForward)
                        {
                            _cpuPlayer.TakeBallForward();
                            _cpuPlayer.TryForward = false;
                        }

                        // A ball flagged DirectToGoal is re-aimed at the left keeper on its first
                        // button contact; the flag is then cleared and the remaining buttons are
                        // skipped this frame.
                        if (_ball.DirectToGoal)
                        {
                            Random rand = new Random();                            

                            // With Player2's WinFactor above 6, the shot picks a side of the
                            // keeper and gains 200 speed.
                            if (this._player2.WinFactor > 6)
                            {
                                int chose = 0;
                                // Next(0, 100) returns 0..99, so the "> 50" branch (51..99) is
                                // taken 49 times in 100.
                                chose = new Random().Next(0, 100);
                                // Aims 10 px above the keeper's top-left corner.
                                if (chose > 50)
                                {                                    
                                    this._ball.CurrentDirection = 
                                        Logic.Elements.Game.Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(this._goalKeeperLeft.Sprites[0].CurrentPosition.X, this._goalKeeperLeft.Sprites[0].CurrentPosition.Y - 10.0), this._ball.Sprites[0].Center));
                                }
                                else
                                {
                                    // Aims 15 px below the keeper's bottom edge.
                                    double y = this._goalKeeperLeft.Sprites[0].CurrentPosition.Y + this._goalKeeperLeft.Sprites[0].Height + 15;                                    
                                    this._ball.CurrentDirection = 
                                        Logic.Elements.Game.Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(this._goalKeeperLeft.Sprites[0].CurrentPosition.X, y), this._ball.Sprites[0].Center));
                                }                                
                                // The boost is added after the direction is set, on top of the
                                // speed from the button contact.
                                this._ball.Speed += 200.0;
                            }
                            else
                            {
                                // Next(-15, 15) returns −15..14, so the target y runs from keeper
                                // top − 14 to keeper top + 15, near the keeper.
                                this._ball.CurrentDirection = 
                                    Logic.Elements.Game.Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(this._goalKeeperLeft.Sprites[0].CurrentPosition.X, this._goalKeeperLeft.Sprites[0].CurrentPosition.Y - rand.Next(-15, 15)), this._ball.Sprites[0].Center));
                            }

                            // Cleared so only one contact per flagged shot is redirected.
                            _ball.DirectToGoal = false;
                            // Returning here skips the rest of the buttons, so no later contact
                            // this frame overrides the aimed direction.
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check if the movement of the button is possible, without collisions with other buttons, goalies and posts
        /// </summary>
        private void CheckMovingButtons()
        {
            //Get the buttons with speed > 0 and not were dragging
            List<PlayerButton> buttonsMoving = new List<PlayerButton>();
            // Moving buttons are collected first, so that speeds changed by CollideButtons during
            // the loop below do not change which buttons are processed this frame.
            foreach (PlayerButton button in _buttons)
            {
                // A button whose sprite is being dragged is not moved by collisions, even if it
                // has speed.
                if (button.Speed > 0 && !button.IsSpriteDragging)                
                    buttonsMoving.Add(button);                
            }

            // Each moving button is checked against every button, then keepers, posts and walls. A
            // later check can reverse a direction set by an earlier one.
            foreach (PlayerButton movingButton in buttonsMoving)
            {
                Vector2D movingButtonCenter = new Vector2D((movingButton.Sprites[0].CurrentPosition.X + movingButton.Sprites[0].Width / 2),
                    movingButton.Sprites[0].CurrentPosition.Y + movingButton.Sprites[0].Height / 2);
                // The centre and radius are computed once per moving button and reused for each
                // button-to-button test below.
                double movingButtonRadius = movingButton.Sprites[0].Width / 2;
                
                //ON BUTTON COLLISION
                foreach (PlayerButton playerButton in this._buttons)
                    CollideButtons(movingButtonCenter, movingButtonRadius, movingButton, playerButton);
                
                // A fresh vector is built from the sprite's X and Y, and the keeper, post and wall
                // checks all use this same snapshot.
                Vector2D currentpositionOfMovingButton = new Vector2D(movingButton.Sprites[0].CurrentPosition.X, movingButton.Sprites[0].CurrentPosition.Y);
                
                //ON GOALIES COLLISION
                CheckButtonWithGoalies(movingButton, currentpositionOfMovingButton);
                
                //ON POSTS COLLISION
                CheckButtonWithPosts(movingButton, currentpositionOfMovingButton);
                
                //ON WALLS IN THE FIELD COLLISION
                CheckButtonWallCollision(movingButton, currentpositionOfMovingButton);
            }            
        }
        
        /// <summary>
        /// Check if the button is colliding with the goalies
        /// </summary>
        /// <param name="movingButton"></param>
        /// <param name="correctedButtonPosition"></param>
        private void CheckButtonWithGoalies(PlayerButton movingButton, Vector2D correctedButtonPosition)
        {            
            //Goalies Positions
            Vector2D gk1_position = new Vector2D(this._goalKeeperLeft.Sprites[0].CurrentPosition.X, this._goalKeeperLeft.Sprites[0].CurrentPosition.Y);
            // Unlike the ball checks, button–keeper tests use the raw sprite positions, with only
            // the keeper height reduced by 8.
            Vector2D gk2_position = new Vector2D(this._goalKeeperRight.Sprites[0].CurrentPosition.X, this._goalKeeperRight.Sprites[0].CurrentPosition.Y);

            //Check the collision with goal keeper 1
            if (MathHelper.CheckRectangleCollision(correctedButtonPosition, movingButton.Sprites[0].Width,movingButton.Sprites[0].Height, gk1_position, _goalKeeperLeft.Sprites[0].Width,_goalKeeperLeft.Sprites[0].Height - 8))
            {
                // Top-side test for the left keeper: the button's bottom is ≤ 1.2 × keeper y, and
                // its x is less than 0.8 × the keeper's right edge. Example: keeper y 300 gives a
                // 360 limit. A downward-moving button then has its Y reversed.
                if (correctedButtonPosition.Y + movingButton.Sprites[0].Height <= gk1_position.Y * 1.2 && correctedButtonPosition.X < (gk1_position.X + this._goalKeeperLeft.Sprites[0].Width) * 0.8)
                {
                    if (movingButton.CurrentDirection.Y > 0)
                        movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X, (movingButton.CurrentDirection.Y * -1));
                }
                else if (correctedButtonPosition.Y * 1.2 >= gk1_position.Y + this._goalKeeperLeft.Sprites[0].Height && correctedButtonPosition.X < (gk1_position.X + this._goalKeeperLeft.Sprites[0].Width) * 0.8)
                {
                    // Bottom-side test: 1.2 × button y ≥ keeper bottom, with the same x limit. An
                    // upward-moving button has its Y reversed.
                    if (movingButton.CurrentDirection.Y < 0)
                        movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X, (movingButton.CurrentDirection.Y * -1));
                }
                else if (movingButton.CurrentDirection.X < 0)
                    movingButton.CurrentDirection = new Vector2D((movingButton.CurrentDirection.X * -1), movingButton.CurrentDirection.Y);
            }
            
            //Check the collision with goal keeper 2
            if (MathHelper.CheckRectangleCollision(correctedButtonPosition, movingButton.Sprites[0].Width,movingButton.Sprites[0].Height, gk2_position, _goalKeeperRight.Sprites[0].Width, _goalKeeperRight.Sprites[0].Height - 8))
            {
                // The right keeper mirrors this, with x > 1.2 × keeper x as the horizontal
                // condition. Front contacts reverse X only for buttons moving right.
                if (correctedButtonPosition.Y + movingButton.Sprites[0].Height <= gk2_position.Y * 1.2 && correctedButtonPosition.X > gk2_position.X * 1.2)
                {
                    if (movingButton.CurrentDirection.Y > 0)
                        movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X, (movingButton.CurrentDirection.Y * -1));
                }
                else if (correctedButtonPosition.Y * 1.2 >= gk2_position.Y + this._goalKeeperRight.Sprites[0].Height && correctedButtonPosition.X > gk2_position.X * 1.2)
                {
                    if (movingButton.CurrentDirection.Y < 0)
                        movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X, (movingButton.CurrentDirection.Y * -1));
                }
                else if (movingButton.CurrentDirection.X > 0)
                    movingButton.CurrentDirection = new Vector2D((movingButton.CurrentDirection.X * -1), movingButton.CurrentDirection.Y);
            }
        }

        /// <summary>
        /// Check if the button is colliding with the posts
        /// </summary>
        /// <param name="movingButton"></param>
        /// <param name="correctedButtonPosition"></param>
        private void CheckButtonWithPosts(PlayerButton movingButton, Vector2D correctedButtonPosition)
        {
			// A button moving into a goal post's rectangle (left post while moving left, right
			// post while moving right) has both direction components reversed, sending it back the
			// way it came.
			if(MathHelper.CheckRectangleCollision(correctedButtonPosition,
                    movingButton.Sprites[0].Width,movingButton.Sprites[0].Height, _goalPostLeft.CurrentPosition, 
                    _goalPostLeft.Sprites[0].Width, _goalPostLeft.Sprites[0].Height) 
                    && movingButton.CurrentDirection.X < 0)
			{
				// Reversing both components means a diagonal approach leaves along the same
				// diagonal.
				movingButton.CurrentDirection = new Vector2D((movingButton.CurrentDirection.X * -1), (movingButton.CurrentDirection.Y * -1));
			}

			// The right post mirrors the left, gated on positive X so a button already leaving is
			// not turned back in.
			if(MathHelper.CheckRectangleCollision(correctedButtonPosition,
                    movingButton.Sprites[0].Width,movingButton.Sprites[0].Height, _goalPostRight.CurrentPosition,
                    _goalPostRight.Sprites[0].Width, _goalPostRight.Sprites[0].Height)
                    && movingButton.CurrentDirection.X > 0)
			{
				movingButton.CurrentDirection = new Vector2D((movingButton.CurrentDirection.X * -1), (movingButton.CurrentDirection.Y * -1));
			}
        }

        /// <summary>
        /// Check if the button is colliding with the walls of the field
        /// </summary>
        /// <param name="button"></param>
        /// <param name="correctedButtonPosition"></param>
        private void CheckButtonWallCollision(PlayerButton button, Vector2D correctedButtonPosition)
        {
            // Buttons bounce off the OUTERFIELD rectangle, a separate set of constants from the
            // FIELD rectangle the ball uses.
            if (MathHelper.CheckBoxCollision(correctedButtonPosition, button.Sprites[0].Width, button.Sprites[0].Height, new Vector2D(ButtonSoccerConstants.OUTERFIELD_X, ButtonSoccerConstants.OUTERFIELD_Y), ButtonSoccerConstants.OUTERFIELD_WIDTH, ButtonSoccerConstants.OUTERFIELD_HEIGHT))                                            
                button.CurrentDirection = MathHelper.CollisionReflect(button.CurrentDirection, button.Sprites[0].CurrentPosition, button.Sprites[0].Width, button.Sprites[0].Height, new Vector2D(ButtonSoccerConstants.OUTERFIELD_X, ButtonSoccerConstants.OUTERFIELD_Y), ButtonSoccerConstants.OUTERFIELD_WIDTH, ButtonSoccerConstants.OUTERFIELD_HEIGHT);            
        }

        /// <summary>
        /// Resolves one moving button against one other button, using a short look-ahead so the
        /// contact is found just before the circles overlap.
        /// </summary>
        private void CollideButtons(Vector2D movingButtonCenter, double movingButtonRadius, PlayerButton movingButton, PlayerButton collidedButton)
        {           
            //Don't check collision if are the same button, or if one of them are being dragged
            if (movingButton.ID == collidedButton.ID || movingButton.IsSpriteDragging || collidedButton.IsSpriteDragging)
                return;

            // No collision is handled when MathHelper reports the moving button heading away from
            // the other one.
            if (MathHelper.GoingOppositeDirection(movingButton.Sprites[0].CurrentPosition, collidedButton.Sprites[0].CurrentPosition, movingButton.CurrentDirection))
                return;

            // Centre of the button being hit, used later for the push direction.
            Vector2D collidedButtonCenter = new Vector2D((collidedButton.Sprites[0].CurrentPosition.X + collidedButton.Sprites[0].Width / 2),
                   collidedButton.Sprites[0].CurrentPosition.Y + collidedButton.Sprites[0].Height / 2);
                // Predicted position = current + speed × direction × 0.02. Example: speed 500
                // heading (1, 0) looks 10 px ahead.
                Vector2D movingButtonCircleCenter = new Vector2D(movingButton.Sprites[0].CurrentPosition.X + (movingButton.Speed * (movingButton.CurrentDirection.X * 0.02f)), movingButton.Sprites[0].CurrentPosition.Y + (movingButton.Speed * (movingButton.CurrentDirection.Y * 0.02f)));
                // The predicted circle is tested against the other button's current centre; both
                // radii are width/2.
                if (!MathHelper.CheckCircleCollision(new Vector2D(movingButtonCircleCenter.X + movingButton.Sprites[0].Width / 2, movingButtonCircleCenter.Y + movingButton.Sprites[0].Height / 2), movingButton.Sprites[0].Width / 2, collidedButton.Sprites[0].Center, collidedButton.Sprites[0].Width / 2))
                    return;

                // The hit sound plays on each detected contact, without the speed check used for
                // ball sounds.
                movingButton.PlayHitButtonSound();

                // The normalised centre difference sets opposite directions: the moving button
                // takes the negated vector and the hit button the vector itself.
                Vector2D difference = MathHelper.DifferenceBetweenPoints(movingButtonCenter, collidedButtonCenter);
                difference = MathHelper.NormalizeVector(difference);
                movingButton.CurrentDirection.X = -difference.X;
                movingButton.CurrentDirection.Y = -difference.Y;
                collidedButton.CurrentDirection.X = difference.X;
                collidedButton.CurrentDirection.Y = difference.Y;
                // Speed splits 80/20: a button at 500 leaves the hit button at 400 and itself at
                // 100. Speed is redistributed, not added up.
                collidedButton.Speed = 0.8f * movingButton.Speed;
                movingButton.Speed = 0.2f * movingButton.Speed;                           
        }

        /// <summary>
        /// Check if some element is moving
        /// </summary>
        /// <returns></returns>
        private bool CheckForMovement()
        {
            // True if any button or the ball reports IsMoving. It gates the turn rules, CPU
            // thinking and player clicks until everything has stopped.
            foreach (PlayerButton button in _buttons)
            {
                if (button.IsMoving)
                    return true;
            }
            
            // The ball is checked after the buttons; one moving object is enough.
            if (_ball.IsMoving)
                return true;
            
            return false;
        }

        /// <summary>
        /// Per-frame driver. It handles pause requests, the end of the match, per-player display
        /// sync, the state-specific logic and the turn countdown, then updates elements unless the
        /// goal message is playing.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {         		
            // The pause button, or the back button through WarnBackButtonPressed, only sets
            // EnablePause; the actual pause happens here on the next frame.
            if (_pauseButton != null && _pauseButton.EnablePause)
                base.Pause();
           
            // All game logic below runs only while unpaused; the paused branch only waits for a
            // resume request.
            if (!PAUSED)
            {                           
                //Verify if the judge message is playing and update the elements before anything
                if (_judgeMessage.IsPlaying)
                {
                    // Once the judge message plays, the match is over: elements keep animating but
                    // no rule is applied.
                    base.Update(elapsed);
                    return;
                }
                
                
                //Controls the end of time message and the user who win
                if (_timeOfGame.RemainingTime.Minutes == 0 && _timeOfGame.RemainingTime.Seconds == 0)
                {
                    // The clock is stopped at 0:00 before the outcome is decided.
                    _timeOfGame.IsPlaying = false;
                    // Different scores end the match: the judge message and a fresh end whistle
                    // start once, and the early branch above handles every later frame.
                    if (ButtonSoccerConstants.GOAL_TEAM_1 != ButtonSoccerConstants.GOAL_TEAM_2)
                    {
                        if (!_judgeMessage.IsPlaying)
                        {
                            // Guarded so the end whistle is not restarted on the same frame the
                            // message begins.
                            _judgeMessage.Play();                                                        
                            Sound endSound = new Sound(_endWhistle.Resource);                            
                            endSound.IsMusic = false;
                            ManagerHelper.Audio.Play(endSound);
                        }
                        // Leaving here skips the display sync and state logic on the frame the
                        // match ends.
                        return;
                    }
                    else
                        _goldenGoal.IsVisible = true;

                    // With level scores the golden-goal sprite is shown and play continues with
                    // the clock stopped; the next goal ends the match in RegisterGoal.
                    _timeOfGame.IsPlaying = false;
                      
                }


                // CurrentPlayer is pushed to the position message and to every button each frame,
                // so turn changes reach them on the next Update.
                _positionMessage.CurrentPlayer = this.CurrentPlayer;
                
                //Set the current player
                foreach (PlayerButton button in _buttons)
                    button.CurrentPlayer = this.CurrentPlayer;

                // The active side's turn message and shield highlight are shown, and the other
                // side's are hidden.
                switch (this.CurrentPlayer)
                {
                    case Player.Player1:

                        _turnMessageP1.IsVisible = true;
                        _turnMessageP2.IsVisible = false;
                        _team1.IsSelected = true;
                        _team2.IsSelected = false;
                        break;

                    case Player.Player2:

                        _turnMessageP1.IsVisible = false;
                        _turnMessageP2.IsVisible = true;
                        _team1.IsSelected = false;
                        _team2.IsSelected = true;
                        break;
                }
                
                // Both overlays are hidden every frame; ControlPlayerPosition re-shows the active
                // side's overlay while positioning.
                _player1Overlay.IsVisible = false;
                _player2Overlay.IsVisible = false;
                _goalKeeperLeft.CurrentPlayer = this.CurrentPlayer;
                _goalKeeperRight.CurrentPlayer = this.CurrentPlayer;
                
                // State dispatch. Positioning keeps both clocks stopped and runs placement; play
                // starts both clocks and runs the physics and turn rules.
                switch (this.GameState)
                {
                    case Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.PlayerPosition:

                        // Positioning stops the clocks three times over: both IsPlaying flags
                        // here, then ResetTurnTimer, which also rewinds the turn clock.
                        _positionMessage.IsVisible = true;
                        //Stop the time of the game
                        _timeOfGame.IsPlaying = false;
                        _turnTime.IsPlaying = false;
                        // Called every positioning frame, so the turn clock is held at its reset
                        // value until play begins.
                        ResetTurnTimer();
                        ControlPlayerPosition();   

                        break;
                    
                    // Setting IsPlaying every frame is harmless; the clocks simply keep running
                    // during play.
                    case Velvetra.Game.ButtonSoccer.Logic.Scenes.GameState.GamePlay:

                        //Start the time of the game if is the first time
                        _positionMessage.IsVisible = false;
                        // The match clock only runs during play, so positioning time never counts
                        // against the match.
                        _timeOfGame.IsPlaying = true;
                        _turnTime.IsPlaying = true;
                        ControlGamePlay();
                        
                        break;
                }

                //Change the player, if the countdown reaches 0
                if (_turnTime.RemainingTime.Seconds == 0)
                {
                    // Only the seconds component of RemainingTime is compared, and the check runs
                    // in both states after the state logic.
                    ChangeTurn();
                }                
            }
            else
            {
                // While paused, each frame logs and checks whether a resume has been requested.
                UnityEngine.Debug.Log("Paused:");
                // ResumeGame is set by the menu button's handler or the back button.
                if (_resumeButton.ResumeGame)
                {
                    UnityEngine.Debug.Log("Resume");
                    // Clearing EnablePause prevents the pause check at the top from pausing again
                    // on the next frame.
                    base.UnPause();
                    _pauseButton.EnablePause = false;
                    _pauseButton.Visible = true;
                    _resumeButton.ResumeGame = false;
                }                
            }

            //Update the other elements
            if (!_goalMessage.IsPlaying)
            {
                // Without a goal celebration, all registered elements update normally.
                base.Update(elapsed);
                return;
            }

            //Update the goal message just after game stop, for smooth the message and the skip to the NewGame
            _goalMessage.Update(elapsed);
        }

        private void PauseButtonSide()
        {
        }

        /// <summary>
        /// Routes taps: the pause button always sees the tap first. While paused only pause
        /// elements get it, and otherwise scene elements get it only when play allows.
        /// </summary>
        public override void WarnElementsOfClick(Vector2D position)
        {
            // Called before the PAUSED test, so tapping pause works in every state.
            _pauseButton.Click(position);
            // While paused, every pause element (music, sound, label, menu, resume) is offered the
            // tap and nothing else is.
            if (PAUSED)
            {
                for (int i = 0; i < PauseElements.Count; i++)
                    PauseElements[i].Click(position);

                return;
            }

            // Taps are ignored while the ball or any button is moving, so a new shot cannot start
            // mid-motion.
            if (CheckForMovement())
                return;
            
            // During the CPU's turn the human's taps are dropped and Player2's buttons are left to
            // the CPU.
            if (CurrentPlayer == global::Velvetra.Game.ButtonSoccer.Logic.Scenes.Player.Player2 && _cpuPlayer != null)
                return;

            base.WarnElementsOfClick(position);
        }
        
        /// <summary>
        /// Allow pause the game with android button back
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            // The back button toggles: with a pause already requested it cancels the request and
            // asks Update to resume; otherwise it requests a pause for the next frame.
            if (_pauseButton.EnablePause)
            {                
                _pauseButton.EnablePause = false;                
                _resumeButton.ResumeGame = true;
            }
            else
                _pauseButton.EnablePause = true;

            // The base handler still runs after the toggle.
            base.WarnBackButtonPressed();            
        }

        /// <summary>
        /// Method to control the pause button actions
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseModal(object sender, MessageBoxArgs e)
        {
            // Only a confirmed close leaves to MainScene; otherwise the game continues, since
            // MainMenuClicked already requested resuming.
            if (e.Close)
                Controller.Instance.ChangeScene(new MainScene());
        }

        /// <summary>
        /// Check the position in the field with another button
        /// </summary>        
        public bool CheckPositionIsAvailable(Vector2D position, PlayerButton button)
        {            
            // Starts false; it becomes true only if the button fits inside the current player's
            // half, and the later checks can only turn it back to false.
            bool positionAvailable = false;
            // The half and overlap tests use this sprite's size, and the overlap test uses its
            // current position.
            Sprite s = button.Sprites[0];

            // Player1 must fit entirely in the left half, from FIELD_X over FIELD_WIDTH/2. Player2
            // must fit in the right half, which starts at FIELD_X + FIELD_WIDTH/2.
            if (CurrentPlayer == Player.Player1)
                positionAvailable = MathHelper.RectangleContainsRetangle(position, s.Width, s.Height,
                       new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y),
                       ButtonSoccerConstants.FIELD_WIDTH / 2, ButtonSoccerConstants.FIELD_HEIGHT);
            else
                positionAvailable = MathHelper.RectangleContainsRetangle(position, s.Width, s.Height,
                       new Vector2D(ButtonSoccerConstants.FIELD_X + ButtonSoccerConstants.FIELD_WIDTH / 2, ButtonSoccerConstants.FIELD_Y),
                       ButtonSoccerConstants.FIELD_WIDTH / 2, ButtonSoccerConstants.FIELD_HEIGHT);
            
            // Rejected if the button's circle, drawn at the sprite's current centre, touches a 100
            // px radius circle at the field centre, or if a square of the button's width at that
            // centre lies inside either 300×450 area at x 55 or x 1024, y 200.
            if (MathHelper.CheckCircleCollision(new Vector2D(ButtonSoccerConstants.FIELD_X + ButtonSoccerConstants.FIELD_WIDTH / 2, ButtonSoccerConstants.FIELD_Y + ButtonSoccerConstants.FIELD_HEIGHT / 2), 100, button.Sprites[0].Center, s.Width / 2)
                || MathHelper.RectangleContainsRetangle(button.Sprites[0].Center, s.Width, s.Width, new Vector2D(55, 200), 300, 450)
                || MathHelper.RectangleContainsRetangle(button.Sprites[0].Center, s.Width, s.Width, new Vector2D(1024, 200), 300, 450))
                positionAvailable = false;

            //Check if the button position is available
            if (positionAvailable)
            {
                //Check the others buttons for collision
                foreach (PlayerButton playerButton in _buttons)
                {
                    //Don't match the same button and controls buttons that already are available and is not the same button Key
                    if (playerButton.Owner == CurrentPlayer && playerButton.ID != button.ID && playerButton.IsPositioned)
                        positionAvailable = !(s.CurrentPosition.X + s.Width >= playerButton.Sprites[0].CurrentPosition.X &&
                            s.CurrentPosition.X <= playerButton.Sprites[0].CurrentPosition.X + playerButton.Sprites[0].Width &&
                            s.CurrentPosition.Y + s.Height >= playerButton.Sprites[0].CurrentPosition.Y &&
                            s.CurrentPosition.Y <= playerButton.Sprites[0].CurrentPosition.Y + playerButton.Sprites[0].Height);
                   
                    // Each teammate check overwrites the result, so the loop must stop at the
                    // first overlap to keep false. Touching edges count as overlap (>= and <=),
                    // and opponents' buttons are not checked.
                    if (!positionAvailable)
                        break;
                }
            }

            // Returns true only if the button fits its half, avoids the centre circle and both
            // side areas, and does not overlap any already-placed teammate.
            return positionAvailable;
        }

        #endregion
    }
}
