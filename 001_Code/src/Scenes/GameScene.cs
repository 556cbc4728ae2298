/*
 * Runs one match of a two-sided button soccer game. The constructor builds the field elements,
 * sprites and sounds, and in single player it also builds a CPU opponent that plays as Player2.
 * Every frame, Update drives a two-state machine. In PlayerPosition each side places its three
 * buttons behind an overlay until all six are placed. In GamePlay the scene resolves goals, button
 * hits, goalie hits and wall hits, and decides turn changes once nothing is moving. CurrentPlayer,
 * the touch flags and the static goal counters in ButtonSoccerConstants are the shared state that
 * links these steps.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.ButtonSoccer.Logic.UnityPhone.Elements.Game;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Buttons;
using Velvetra.Game.Engine.Shared.Elements;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
	/// <summary>
	/// Main playing scene where player start the game. 
	/// </summary>
	public class GameScene : Scene
    {
		#region fields

		Device.Engine.Audio.Sound _whistle;
		/// <summary>
		/// This instance is never played itself; when the match ends, its Resource is copied into a
		/// new Sound flagged as music, and that copy is played.
		/// </summary>
		Device.Engine.Audio.Sound _endWhistle;
		Sprite _player1Message;
		Sprite _player2Message;
		Sprite _player1Overlay;
		Sprite _player2Overlay;
		Sprite _leftTopPost;
		Sprite _leftBottomPost;
		Sprite _rightTopPost;
		Sprite _rightBottomPost;
		/// <summary>
		/// Built from each player's selected country; supplies goalkeeper art, button art, round
		/// flag, team name text and the WinFactor handed to the CPU player.
		/// </summary>
		GenericCountry _player1;
		GenericCountry _player2;
		Vector2D _teamNameScoreP1;
		Vector2D _teamNameScoreP2;
		Vector2D _buttonsInitialP1;
		Vector2D _buttonsInitialP2;
		/// <summary>
		/// Null in two-player mode; every use either checks for null or sits behind
		/// _isSinglePlayer.
		/// </summary>
		CpuPlayer _cpuPlayer;
		Vector2D _ballPosition;
		Vector2D _grayBarLeftPosition;
		Vector2D _grayBarRightPosition;
		Vector2D _playerOverlayPosition1;
		Vector2D _playerOverlayPosition2;
		Vector2D _sizeOverlay1;
		Vector2D _sizeOverlay2;
		/// <summary>
		/// A single opacity of 0.70 is applied to both placement overlays.
		/// </summary>
		double _opacityOverlay;
		Resume _resumeButton;
		Sprite _goalLine;
		Goalkeeper _goalKeeperLeft;
		Goalkeeper _goalKeeperRight;
		List<PlayerButton> _buttons;
		GrayBar _grayBarLeft;
		GrayBar _grayBarRight;
		PositionMessage _positionMessage;
		GoalMessage _goalMessage;
		ShieldTeam _team1;
		ShieldTeam _team2;
		PowerIndicator _powerIndicator;
		TurnMessage _turnMessageP1;
		TurnMessage _turnMessageP2;
		AnnounceKicks _announceKick;
		EndGameTime _timeOfGame;
		ExchangeTurn _exchangeTurn;
		Sprite _goldenGoal;
		TurnTime _turnTime;
		PauseButton _pauseButton;
		Ball _ball;
		GoalPost _goalPostLeft, _goalPostRight;
		JudgeMessage _judgeMessage;
		bool _isSinglePlayer;
		/// <summary>
		/// The side whose button or goalkeeper last hit the ball. ControlGamePlay compares it with
		/// CurrentPlayer to decide whether the turn must pass.
		/// </summary>
		Player _lastTouch;
		Sprite _timerBar;
		Sprite _adElement;
		#endregion

		#region properties

		public GameState GameState { get; set; }

		/// <summary>
		/// Read by ControlGamePlay once everything has stopped. While it is true, the turn passes
		/// if the last touch was by the other side or the current side never touched the ball.
		/// </summary>
		public bool HasToTouchBall { get; set; }

		/// <summary>
		/// Latched true by CheckBallWithButtonCollision the first time a button of the current side
		/// hits the ball. In this class it is cleared only in the CPU branch of
		/// ControlPlayerPosition.
		/// </summary>
		public bool HasTouchedBall { get; set; }

		/// <summary>
		/// Whose turn it is. Update copies it every frame into the position message, every button
		/// and both goalkeepers.
		/// </summary>
		public Player CurrentPlayer { get; set; }

		/// <summary>
		/// Cleared on every ChangeTurn. When true, wall hits play the ball sound; when false,
		/// button hits do.
		/// </summary>
		public bool IsFiat { get; set; }

		#endregion

		#region Constructor

		/// <summary>
		/// The order of these calls matters. DefineTeams must run before AddElements, because
		/// goalkeepers, buttons and shields read _player1 and _player2. The CPU player is built
		/// last because it needs _buttons, _ball, both goal posts and _turnTime.
		/// </summary>
		public GameScene(bool isSinglePlayer)
		{
			IsAppBarEnabled = true;
			Background = "03-002-02-006";
			MusicResource = "03-002-04-003";
			GameConstants.ShareText = "I'm playing IXRONOR Button Soccer #pelrinix";
			_isSinglePlayer = isSinglePlayer;
			GameState = GameState.PlayerPosition;
			DefineTeams();
			AddElements();
			AddSprites();
			AddSounds();
			if (isSinglePlayer)
			{
				// Neutral style, with both teams' WinFactor values; created only when
				// isSinglePlayer is true.
				_cpuPlayer = new CpuPlayer(
					CpuPlayer.GameStyle.Neutral,
					_buttons,
					_ball,
					_player1.WinFactor,
					_player2.WinFactor);
				_cpuPlayer.GoalPostLeft = _goalPostLeft;
				_cpuPlayer.GoalPostRight = _goalPostRight;
				_cpuPlayer.TurnTime = _turnTime;
			}
		}

		#endregion

		#region public Methods

		/// <summary>
		/// Extends the base list with this scene's eight sound resources so they load with the
		/// scene; the two resources wrapped in AddSounds are among them.
		/// </summary>
		public override List<string> GetSounds()
		{
			var soundsToLoad = base.GetSounds();
			soundsToLoad.Add("03-002-05-001");
			soundsToLoad.Add("03-002-05-002");
			soundsToLoad.Add("03-002-05-003");
			soundsToLoad.Add("03-002-05-004");
			soundsToLoad.Add("03-002-05-005");
			soundsToLoad.Add("03-002-05-006");
			soundsToLoad.Add("03-002-05-007");
			soundsToLoad.Add("03-002-05-008");
			return soundsToLoad;
		}

		#endregion

		#region private Methods

		/// <summary>
		/// Resets the per-match goal counters GOAL_TEAM_1 and GOAL_TEAM_2 to zero and leaves the
		/// ALL_GOALS totals untouched. The side that starts ends up decided by ID_PLAYER_START: a
		/// value of 1 gives Player2, any other value gives Player1.
		/// </summary>
		private void DefineTeams()
		{
			_player1 = GenericCountry.CreateFromCountry(((ButtonSoccerPlayer)Controller.Instance.Players[0]).SelectedCountry);
			_player2 = GenericCountry.CreateFromCountry(((ButtonSoccerPlayer)Controller.Instance.Players[1]).SelectedCountry);
			CurrentPlayer = ((ButtonSoccerController)Controller.Instance).StartTurn;
			ButtonSoccerConstants.GOAL_TEAM_2 = 0;
			ButtonSoccerConstants.GOAL_TEAM_1 = 0;
			if (ButtonSoccerConstants.ID_PLAYER_START == 1)
				CurrentPlayer = Player.Player2;
			else
				CurrentPlayer = Player.Player1;
		}

		/// <summary>
		/// Elements passed to RegisterForUpdate receive per-frame updates. The gray bars, power
		/// indicator, turn messages, goal posts and team names are only added for drawing and
		/// clicks. Pause-menu items go into PauseElements, which receive clicks only while paused.
		/// </summary>
		private void AddElements()
		{
			_buttonsInitialP1 = new Vector2D(10, 555);
			_buttonsInitialP2 = new Vector2D(230, 555);
			_teamNameScoreP1 = new Vector2D(82, 8);
			_teamNameScoreP2 = new Vector2D(820, 8);
			// The ball starts at the centre of the default screen, shifted 18 left and 10 up.
			// Ball.Reset is expected to bring it back here at every kick-off.
			_ballPosition = new Vector2D(GameConstants.DefaultGameWidth/2 - 18, (GameConstants.DefaultGameHeight/2) - 10);
			_grayBarLeftPosition = new Vector2D(-220, 562, 1);
			_grayBarRightPosition = new Vector2D(542, 562, 1);

			_positionMessage = new PositionMessage();
			_positionMessage.IsVisible = false;
			Elements.Add(_positionMessage);
			RegisterForUpdate(_positionMessage);

			_powerIndicator = new PowerIndicator();
			_powerIndicator.AllOff();
			Elements.Add(_powerIndicator);

			_ball = new Ball(_ballPosition);
			Elements.Add(_ball);
			RegisterForUpdate(_ball);

			_goalKeeperLeft = new Goalkeeper(new Vector2D(50, (GameConstants.DefaultGameHeight - 91)/2), _player1.GoalKeeper, Player.Player1);
			Elements.Add(_goalKeeperLeft);
			RegisterForUpdate(_goalKeeperLeft);

			_goalKeeperRight = new Goalkeeper(
				new Vector2D(GameConstants.DefaultGameWidth - 80, (GameConstants.DefaultGameHeight - 91)/2), _player2.GoalKeeper,
				Player.Player2);
			Elements.Add(_goalKeeperRight);
			RegisterForUpdate(_goalKeeperRight);

			_timeOfGame = new EndGameTime(_isSinglePlayer);
			Elements.Add(_timeOfGame);
			RegisterForUpdate(_timeOfGame);

			_turnTime = new TurnTime();
			Elements.Add(_turnTime);
			RegisterForUpdate(_turnTime);

			_grayBarLeft = new GrayBar(_grayBarLeftPosition, "03-002-03-169");
			Elements.Add(_grayBarLeft);
			_grayBarRight = new GrayBar(_grayBarRightPosition, "03-002-03-156");
			Elements.Add(_grayBarRight);

			_buttons = new List<PlayerButton>();

			// Creates IDs 0 to 5 at z 2. IDs 0 to 2 belong to Player1 at x = 10 + (i + 1) * 90,
			// which gives 100, 190 and 280. IDs 3 to 5 belong to Player2 at x = 230 + (i + 1) *
			// 90, which gives 590, 680 and 770. All six sit at y 555 until they are placed.
			for (int i = 0; i < 6; i++)
			{
				if (i < 3)
					_buttons.Add(new PlayerButton(i, new Vector2D(_buttonsInitialP1.X + (i + 1) * 90, _buttonsInitialP1.Y, 2),
													_player1.ButtonOnGame, Player.Player1));
				else
					_buttons.Add(new PlayerButton(i,
													new Vector2D(_buttonsInitialP2.X + (i + 1) * 90, _buttonsInitialP2.Y, 2),
													_player2.ButtonOnGame, Player.Player2));
				// Each button keeps a reference to this scene and to the single power indicator
				// shared by all buttons.
				_buttons[i].GameScene = this;
				_buttons[i].PowerIndicator = _powerIndicator;
				Elements.Add(_buttons[i]);
				RegisterForUpdate(_buttons[i]);
			}

			_announceKick = new AnnounceKicks();
			Elements.Add(_announceKick);
			RegisterForUpdate(_announceKick);

			_team1 = new ShieldTeam(_player1.RoundFlag, "Left");
			Elements.Add(_team1);
			RegisterForUpdate(_team1);

			_team2 = new ShieldTeam(_player2.RoundFlag, "Right");
			Elements.Add(_team2);
			RegisterForUpdate(_team2);

			_turnMessageP1 = new TurnMessage("03-002-03-124");
			Elements.Add(_turnMessageP1);
			_turnMessageP2 = new TurnMessage("03-002-03-123");
			Elements.Add(_turnMessageP2);

			_goalPostLeft = new GoalPost("Left");
			Elements.Add(_goalPostLeft);

			_goalPostRight = new GoalPost("Right");
			Elements.Add(_goalPostRight);

			_goalMessage = new GoalMessage();
			Elements.Add(_goalMessage);
			RegisterForUpdate(_goalMessage);

			_judgeMessage = new JudgeMessage();
			Elements.Add(_judgeMessage);
			RegisterForUpdate(_judgeMessage);

			_exchangeTurn = new ExchangeTurn();
			Elements.Add(_exchangeTurn);
			RegisterForUpdate(_exchangeTurn);

			var score = new Score();
			Elements.Add(score);
			RegisterForUpdate(score);

			Elements.Add(new TeamNameScore(_player1.Text, new Vector2D(_teamNameScoreP1.X, _teamNameScoreP1.Y, 5)));
			Elements.Add(new TeamNameScore(_player2.Text, new Vector2D(_teamNameScoreP2.X, _teamNameScoreP2.Y, 5)));
			GameConstants.ShareText = "I'm playing IXRONOR Button Soccer #pelrinix ";
			// Pause-menu items are clickable only while PAUSED, as routed by WarnElementsOfClick.
			PauseElements.Add(new MusicButton());
			PauseElements.Add(new SoundButton());
			PauseElements.Add(new Paused());
			PauseElements.Add(new MenuButton());

			// Kept in a field because Update polls its ResumeGame flag every paused frame.
			_resumeButton = new Resume();
			PauseElements.Add(_resumeButton);
		}

		/// <summary>
		/// Both sounds are one-shot effects that do not loop; the end whistle is used only as a
		/// source of its resource name.
		/// </summary>
		private void AddSounds()
		{
			_whistle = new Device.Engine.Audio.Sound("03-002-05-004");
			_whistle.IsMusic = false;
			_whistle.IsAutoLoop = false;
			_endWhistle = new Device.Engine.Audio.Sound("03-002-05-005");
			_endWhistle.IsAutoLoop = false;
			_endWhistle.IsMusic = false;
		}

		private void AddSprites()
		{
			// This starting position is replaced every frame by PauseButtonSide.
			_timerBar = new Sprite("03-002-03-195", this) { CurrentPosition = new Vector2D(195, 588, 2), Width = 77, Height = 38 };
			Sprites.Add(_timerBar);

			_leftTopPost = new Sprite("", this) { CurrentPosition = new Vector2D(25, 245, 20) };
			_leftTopPost.Name += "leftTopPost";
			_leftTopPost.Width = 15;
			_leftTopPost.Height = 10;
			Sprites.Add(_leftTopPost);

			_leftBottomPost = new Sprite("", this) { CurrentPosition = new Vector2D(25, 405, 20) };
			_leftBottomPost.Name += "leftBottomPost";
			_leftBottomPost.Width = 15;
			_leftBottomPost.Height = 10;
			Sprites.Add(_leftBottomPost);

			_rightTopPost = new Sprite("", this) { CurrentPosition = new Vector2D(932, 245, 20) };
			_rightTopPost.Name += "rightTopPost";
			_rightTopPost.Width = 15;
			_rightTopPost.Height = 10;
			Sprites.Add(_rightTopPost);

			_rightBottomPost = new Sprite("", this) { CurrentPosition = new Vector2D(932, 405, 20) };
			_rightBottomPost.Name += "rightBottomPost";
			_rightBottomPost.Width = 15;
			_rightBottomPost.Height = 10;
			Sprites.Add(_rightBottomPost);

			// Both overlays share one position and a size of 904 by 435. The Player2 overlay is
			// the same image turned 180 degrees about the screen centre.
			_playerOverlayPosition1 = new Vector2D(ButtonSoccerConstants.FIELD_X - 2,
												ButtonSoccerConstants.FIELD_Y - 4);

			_playerOverlayPosition2 = new Vector2D(ButtonSoccerConstants.FIELD_X - 2,
												ButtonSoccerConstants.FIELD_Y - 4);

			_sizeOverlay1 = new Vector2D(
				904,
				435);

			_sizeOverlay2 = new Vector2D(
				904,
				435);

			_opacityOverlay = 0.70;

			_goldenGoal = new Sprite("03-002-03-175", this);
			_goldenGoal.IsVisible = false;
			_goldenGoal.Width = 148;
			_goldenGoal.Height = 70;
			// Centres the 148-wide banner horizontally: x = width / 2 - 74 + 1, at y 5.
			_goldenGoal.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth / 2) - (_goldenGoal.Width / 2) + 1, 5, 5);
			Sprites.Add(_goldenGoal);

			_player1Message = new Sprite("03-002-03-121", this)
							   {
								   CurrentPosition = new Vector2D(77, 765, 5),
								   Width = 47,
								   Height = 34,
								   IsVisible = false
							   };
			Sprites.Add(_player1Message);

			_player2Message = new Sprite("03-002-03-122", this)
												{
													CurrentPosition = new Vector2D(1188, 765, 5),
													Width = 47,
													Height = 34,
													IsVisible = false
												};
			Sprites.Add(_player2Message);

			_player1Overlay = new Sprite("03-002-03-178", this);
			_player1Overlay.Width = _sizeOverlay1.X;
			_player1Overlay.Height = _sizeOverlay1.Y;
			_player1Overlay.CurrentPosition = new Vector2D(_playerOverlayPosition1.X, _playerOverlayPosition1.Y);
			_player1Overlay.Name = "overlay1";
			_player1Overlay.Opacity = _opacityOverlay;
			_player1Overlay.IsVisible = false;

			_player2Overlay = new Sprite("03-002-03-178", this);
			_player2Overlay.Width = _sizeOverlay2.X;
			_player2Overlay.Height = _sizeOverlay2.Y;
			_player2Overlay.CurrentPosition = new Vector2D(_playerOverlayPosition2.X, _playerOverlayPosition2.Y);
			_player2Overlay.Name = "overlay2";
			_player2Overlay.Opacity = _opacityOverlay;
			_player2Overlay.IsVisible = false;
			_player2Overlay.RotationAngle = 180;
			_player2Overlay.RotationCenter = new Vector2D(GameConstants.DefaultGameWidth/2, GameConstants.DefaultGameHeight/2);

			// The pause button is an Element rather than a Sprite. It is registered for updates,
			// and PauseButtonSide moves it every frame.
			_pauseButton = new PauseButton();
			Elements.Add(_pauseButton);
			RegisterForUpdate(_pauseButton);

			Sprites.Add(_player1Overlay);
			Sprites.Add(_player2Overlay);
		}

		/// <summary>
		/// Runs every frame during PlayerPosition. It counts, for each owner, whether all of that
		/// owner's buttons are placed. The placing side keeps the turn until its own three buttons
		/// are placed. Then the state moves to GamePlay if the other side is also done, or the turn
		/// passes otherwise. Example: Player1 places three while Player2 has none, so the turn
		/// passes; once Player2 finishes, Player1 is already complete and play starts.
		/// </summary>
		private void ControlPlayerPosition()
		{
			_positionMessage.IsVisible = true;
			var allPlayer1Positioned = true;
			var allPlayer2Positioned = true;

			switch (CurrentPlayer)
			{
				case Player.Player1:
					{
						_grayBarLeft.Visible = true;
						// Update hides both overlays each frame before calling this method, so an
						// overlay stays up only while its side is placing.
						_player1Overlay.IsVisible = true;
						foreach (PlayerButton button in _buttons)
						{
							if (button.Owner == Player.Player1)
							{
								if (!button.IsPositioned)
									allPlayer1Positioned = false;
							}
							else if (!button.IsPositioned)
								allPlayer2Positioned = false;
						}

						if (!allPlayer1Positioned)
							return;

						if (allPlayer2Positioned)
							ChangeGameState(GameState.GamePlay);
						else
							ChangeTurn();
					}
					break;
				case Player.Player2:
					{
						// With a CPU opponent, the touch flags are cleared and the CPU is asked to
						// position its buttons on every frame until all three are placed.
						if (_cpuPlayer != null)
						{
							HasToTouchBall = false;
							HasTouchedBall = false;
							_cpuPlayer.PositionButton();
						}
						_player2Overlay.IsVisible = true;
						foreach (PlayerButton button in _buttons)
						{
							if (button.Owner == Player.Player1)
							{
								if (!button.IsPositioned)
									allPlayer1Positioned = false;
							}
							else if (!button.IsPositioned)
								allPlayer2Positioned = false;
						}

						if (!allPlayer2Positioned)
							return;
						// Hidden in the same frame Player2 finishes, before the state or the turn
						// changes.
						_player2Overlay.IsVisible = false;
						if (allPlayer1Positioned)
							ChangeGameState(GameState.GamePlay);
						else
							ChangeTurn();
					}
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Stores the new state first. Entering PlayerPosition resets both keepers, the ball and
		/// all six buttons for a fresh kick-off. Entering GamePlay hides the left gray bar and
		/// restarts the CPU's thinking delay. Any other state is only stored.
		/// </summary>
		private void ChangeGameState(GameState newState)
		{
			GameState = newState;
			switch (GameState)
			{
				case GameState.PlayerPosition:
					_goalKeeperLeft.ResetPosition();
					_goalKeeperRight.ResetPosition();
					_grayBarLeft.Visible = true;
					_ball.Reset();
					for (int i = 0; i < _buttons.Count; i++)
						_buttons[i].Reset();
					break;
				case GameState.GamePlay:
					_grayBarLeft.Visible = false;
					if (_cpuPlayer != null)
						_cpuPlayer.ResetThinkingDelay();
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// Clears per-turn state: the IsFiat flag, the turn timer, every button's dragging flag,
		/// HasToTouchBall and the power indicator. The exchange banner shows only in GamePlay, so
		/// swaps during placement stay silent. The CPU delay is reset only when the turn goes to
		/// Player2.
		/// </summary>
		private void ChangeTurn()
		{
			IsFiat = false;
			_turnTime.Reset();
			foreach (var button in _buttons)
			{
				button.IsDragging = false;
			}
			HasToTouchBall = false;
			_exchangeTurn.Visible = GameState == GameState.GamePlay;
			_powerIndicator.AllOff();
			switch (CurrentPlayer)
			{
				case Player.Player1:
					CurrentPlayer = Player.Player2;
					if (_cpuPlayer != null)
						_cpuPlayer.ResetThinkingDelay();
					break;
				case Player.Player2:
					CurrentPlayer = Player.Player1;
					break;
			}
		}

		/// <summary>
		/// Stops both clocks and rewinds the turn timer. Update calls this on every PlayerPosition
		/// frame, so no time runs during placement.
		/// </summary>
		private void ResetTurnTimer()
		{
			_timeOfGame.IsPlaying = false;
			_turnTime.IsPlaying = false;
			_turnTime.Reset();
		}

		/// <summary>
		/// Goals are checked first, then moving buttons, then the ball. The method returns while
		/// any button or the ball is moving, so turn decisions and CPU moves happen only when the
		/// field is still. Example: HasToTouchBall is true, Player1 is current and Player2 touched
		/// last; once everything stops the turn passes, unless the goal message is playing.
		/// </summary>
		private void ControlGamePlay()
		{
			CheckGoal();
			CheckMovingButtons();
			CheckBall();
			if(CheckForMovement())
				return;

			// CheckGoal may already have switched the state to PlayerPosition during this same
			// frame.
			if (GameState != GameState.GamePlay)
				return;
			if (HasToTouchBall && _lastTouch != CurrentPlayer)
			{
				if(!_goalMessage.IsPlaying)
				{
					ChangeTurn();
					HasToTouchBall = false;
				}
			}
			else if (HasToTouchBall && !HasTouchedBall)
			{
				if (!_goalMessage.IsPlaying)
				{
					ChangeTurn();
					HasToTouchBall = false;
				}
			}

			if (_cpuPlayer != null && CurrentPlayer == Player.Player2)
			{
				_cpuPlayer.Think();
			}
		}

		/// <summary>
		/// Tests the ball's centre with a box 12 smaller than its sprite in each dimension. The
		/// left goal area is narrowed by half a ball width, and the right goal area is shifted
		/// right by 12 plus a ball width. The left goal is tested first and returns, so at most one
		/// goal is registered per frame.
		/// </summary>
		private void CheckGoal()
		{
			var collisionLeft = MathHelper.CheckRectangleCollision(_ball.Sprites[0].Center, _ball.Sprites[0].Width - 12, _ball.Sprites[0].Height - 12, new Vector2D(_goalPostLeft.CurrentPosition.X, _goalPostLeft.CurrentPosition.Y), _goalPostLeft.Width - (_ball.Sprites[0].Width / 2), _goalPostLeft.Height);
			if (collisionLeft)
			{
				RegisterGoal(Player.Player1);
				return;
			}

			var collisionRight = MathHelper.CheckRectangleCollision(_ball.Sprites[0].Center, _ball.Sprites[0].Width - 12, _ball.Sprites[0].Height - 12, new Vector2D(_goalPostRight.CurrentPosition.X + 12 + _ball.Sprites[0].Width, _goalPostRight.CurrentPosition.Y), _goalPostRight.Width, _goalPostRight.Height);
			if (collisionRight)
				RegisterGoal(Player.Player2);
		}

		/// <summary>
		/// Called on every frame the ball sits in a goal. The first call starts the goal message
		/// and stops the CPU. Later frames wait until HasFinishedPlaying, then score exactly once
		/// and clear that flag. Example: a ball in the left goal (sideTaken Player1) raises both
		/// team 2 counters and gives Player2 the turn.
		/// </summary>
		private void RegisterGoal(Player sideTaken)
		{
			if (!_goalMessage.IsPlaying && !_goalMessage.HasFinishedPlaying)
			{
				_goalMessage.Play();
				if (_cpuPlayer != null)
					_cpuPlayer.IsStopped = true;
			}
			if (_goalMessage.HasFinishedPlaying)
			{
				switch (sideTaken)
				{
					case Player.Player1:
						CurrentPlayer = Player.Player2;
						ButtonSoccerConstants.GOAL_TEAM_2++;
						ButtonSoccerConstants.ALL_GOALS_TEAM2++;
						break;
					case Player.Player2:
						CurrentPlayer = Player.Player1;
						ButtonSoccerConstants.GOAL_TEAM_1++;
						ButtonSoccerConstants.ALL_GOALS_TEAM1++;
						break;
				}
				_goalMessage.HasFinishedPlaying = false;
				// The share text depends on whether team 1 leads; a tie takes the second wording.
				GameConstants.ShareText = "I'm " + (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2 ? "Winning" : "Loosing") + "+ on Button Soccer - #velvetra #buttonsoccer ";

				// While the golden-goal banner is visible, any goal ends the match through the
				// judge message and an end whistle played as music. Otherwise the teams return to
				// placement.
				if(_goldenGoal.IsVisible)
				{
					if (!_judgeMessage.IsPlaying)
					{
						_judgeMessage.Play();
						var endWhistle = new Device.Engine.Audio.Sound(_endWhistle.Resource);
						endWhistle.IsMusic = true;
						ManagerHelper.Audio.Play(endWhistle);
					}
				}
				else
				{
					ChangeGameState(GameState.PlayerPosition);
				}
			}
		}

		/// <summary>
		/// Button hits set the ball's direction first, then walls reflect it, then goalies; a later
		/// step can override an earlier one in the same frame.
		/// </summary>
		private void CheckBall()
		{
			CheckBallWithButtonCollision();
			CheckBallWithWallCollision();
			CheckBallWithGoalies();
		}

		private void CheckPosts()
		{
			var collidedBottomLeft = MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width - 6, _ball.Sprites[0].Height - 6, _leftBottomPost.CurrentPosition, _leftBottomPost.Width, _leftBottomPost.Height);
			if (collidedBottomLeft && _ball.CurrentDirection.X < 0)
				_ball.CurrentDirection.X = _ball.CurrentDirection.X * -1;

			var collidedBottomRight = MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width - 6, _ball.Sprites[0].Height - 6, _rightBottomPost.CurrentPosition, _rightBottomPost.Width, _rightBottomPost.Height);
			if (collidedBottomRight && _ball.CurrentDirection.X > 0)
				_ball.CurrentDirection.X = _ball.CurrentDirection.X * -1;
		}

		/// <summary>
		/// True when the ball's top edge lies inside the goal mouth band: below the left post's top
		/// and above its bottom minus the ball height and a 10 margin. The left post's vertical
		/// range serves for both ends.
		/// </summary>
		private bool CheckIsBallTowardsGoal()
		{
			return (_ball.Sprites[0].CurrentPosition.Y > _goalPostLeft.CurrentPosition.Y && _ball.Sprites[0].CurrentPosition.Y < _goalPostLeft.CurrentPosition.Y + _goalPostLeft.Height - _ball.Sprites[0].Height - 10);
		}
		
		/// <summary>
		/// The left keeper's box is inset by 7 and 8 and shrunk by 7 in width and 15 in height. A
		/// ball above the box flips Y only if it is moving down, and a ball below flips Y only if
		/// it is moving up. Otherwise X flips only if the ball is moving left. The ball's sound
		/// plays only when the ball has speed, and the keeper's owner becomes _lastTouch.
		/// </summary>
		private void CheckBallWithGoalies()
		{
			var positionOfGoalKeeperL =
				new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X + 7, _goalKeeperLeft.Sprites[0].CurrentPosition.Y + 8);
			var collisionLeft = MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width,
											 _ball.Sprites[0].Height, positionOfGoalKeeperL, _goalKeeperLeft.Sprites[0].Width - 7, _goalKeeperLeft.Sprites[0].Height - 15);
			if (collisionLeft)
			{
				if (_ball.Speed > 0)
					_goalKeeperLeft.PlaySound();
				_lastTouch = Player.Player1;

				if (_ball.Sprites[0].CurrentPosition.Y <= positionOfGoalKeeperL.Y)
				{
					if (_ball.CurrentDirection.Y > 0)
						_ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X, _ball.CurrentDirection.Y * -1);
				}
				else if (_ball.Sprites[0].CurrentPosition.Y >= positionOfGoalKeeperL.Y + _goalKeeperLeft.Sprites[0].Height + 10)
				{
					if (_ball.CurrentDirection.Y < 0)
						_ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X, _ball.CurrentDirection.Y * -1);
				}
				else if (_ball.CurrentDirection.X < 0)
					_ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X * -1, _ball.CurrentDirection.Y);
			}

			// The right keeper's box is extended 10 upward. A ball at the top or bottom edge flips
			// Y regardless of its heading; otherwise X flips only if the ball is moving right.
			var positionOfGoalKeeperR =
				new Vector2D(_goalKeeperRight.Sprites[0].CurrentPosition.X, _goalKeeperRight.Sprites[0].CurrentPosition.Y - 10);
			var collisionRight = MathHelper.CheckRectangleCollision(_ball.Sprites[0].CurrentPosition, _ball.Sprites[0].Width,
											 _ball.Sprites[0].Height, positionOfGoalKeeperR, _goalKeeperRight.Sprites[0].Width, _goalKeeperRight.Sprites[0].Height + 10);
			if (collisionRight)
			{
				_lastTouch = Player.Player2;
				if (_ball.Speed > 0)
					_goalKeeperRight.PlaySound();
				if (_ball.Sprites[0].CurrentPosition.Y <= positionOfGoalKeeperR.Y || _ball.Sprites[0].CurrentPosition.Y >= positionOfGoalKeeperR.Y + _goalKeeperRight.Sprites[0].Height)
				{
					_ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X, _ball.CurrentDirection.Y * -1);
				}
				else if (_ball.CurrentDirection.X > 0)
					_ball.CurrentDirection = new Vector2D(_ball.CurrentDirection.X * -1, _ball.CurrentDirection.Y);
			}
		}

		/// <summary>
		/// When the ball's box touches the field bounds, the ball is reflected unless it is inside
		/// the goal mouth band, so a ball in that band can travel into the goal. Any wall contact
		/// clears MarkToGoal. If MarkToGoal is set without DirectToGoal and the ball is moving left
		/// inside the field, it is also re-aimed at the left keeper. The aim point is 10 above the
		/// keeper's top when the ball is above BALL_INITIAL_Y, and 10 below its bottom otherwise.
		/// </summary>
		private void CheckBallWithWallCollision()
		{
			var isCollided = MathHelper.CheckBoxCollision(_ball.Sprites[0].CurrentPosition,
													_ball.Sprites[0].Width,
													_ball.Sprites[0].Height,
													new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y),
													ButtonSoccerConstants.FIELD_WIDTH,
													ButtonSoccerConstants.FIELD_HEIGHT);
			if (isCollided)
			{
				if (!CheckIsBallTowardsGoal())
				{
					if(_ball.Speed > 0 && IsFiat)
						_ball.PlayHitSound();
					_ball.CurrentDirection = MathHelper.CollisionReflect(
					_ball.CurrentDirection,
					_ball.Sprites[0].CurrentPosition,
					_ball.Sprites[0].Width,
					_ball.Sprites[0].Height,
					new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y),
					ButtonSoccerConstants.FIELD_WIDTH,
					ButtonSoccerConstants.FIELD_HEIGHT);
				}
				if (_ball.MarkToGoal && !_ball.DirectToGoal)
				{
					if (_ball.Sprites[0].CurrentPosition.X <= ButtonSoccerConstants.FIELD_X || _ball.CurrentDirection.X >= 0)
						_ball.MarkToGoal = false;
					else
					{
						_ball.MarkToGoal = false;
						if (_ball.Sprites[0].CurrentPosition.Y < ButtonSoccerConstants.BALL_INITIAL_Y)
							_ball.CurrentDirection =
								Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(
									new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X, _goalKeeperLeft.Sprites[0].CurrentPosition.Y - 10), _ball.Sprites[0].Center));
						else
							_ball.CurrentDirection = Statics.NormalizeVector2(
								MathHelper.DifferenceBetweenPoints(
									new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X,
												 _goalKeeperLeft.Sprites[0].CurrentPosition.Y +
												 _goalKeeperLeft.Sprites[0].Height + 10), _ball.Sprites[0].Center));
					}
				}
				else
					_ball.MarkToGoal = false;
			}
		}

		/// <summary>
		/// Uses a circle test with half the sprite width as the radius for both the ball and the
		/// button, and skips dragged buttons. The ball's new direction is the normalised difference
		/// between the two centres. A moving button gives the ball 1.2 times its speed, so 250
		/// becomes 300. A resting button slows the ball by 20%. If the ball is faster than 300, the
		/// button is first pushed the opposite way at 20% of the ball's speed: a ball at 400 gives
		/// the button 80 and keeps 320.
		/// </summary>
		private void CheckBallWithButtonCollision()
		{
			var ballCenter = new Vector2D(_ball.Sprites[0].CurrentPosition.X + (_ball.Sprites[0].Width / 2), _ball.Sprites[0].CurrentPosition.Y + (_ball.Sprites[0].Height / 2));
			var ballRadius = _ball.Sprites[0].Width / 2;
			foreach (var button in _buttons)
			{
				if(!button.IsDragging)
				{
					var buttonCenter = new Vector2D(button.Sprites[0].CurrentPosition.X + (button.Sprites[0].Width / 2), button.Sprites[0].CurrentPosition.Y + (button.Sprites[0].Height / 2));
					var buttonRadius = button.Sprites[0].Width / 2;

					var ballButtonCollision = MathHelper.CheckCircleCollision(buttonCenter, buttonRadius, ballCenter, ballRadius);
					if (ballButtonCollision)
					{
						if (button.Speed > 0 && !IsFiat)
							_ball.PlayHitSound();
						_lastTouch = button.Owner;
						// Once true, it stays true; only a hit by a button of the current side
						// sets it.
						if(!HasTouchedBall)
							HasTouchedBall = button.Owner == CurrentPlayer;

						var vector = MathHelper.DifferenceBetweenPoints(ballCenter, buttonCenter);
						vector = Statics.NormalizeVector2(vector);
						_ball.CurrentDirection.X = vector.X;
						_ball.CurrentDirection.Y = vector.Y;
						if (button.Speed > 0)
							_ball.Speed = 1.2f * button.Speed;
						else 
						{
                            if(_ball.Speed > 300)
                            {
                                button.CurrentDirection.X = vector.X * -1;
                                button.CurrentDirection.Y = vector.Y * -1;
                                button.Speed = _ball.Speed * 0.2;
                            }
                                
                            _ball.Speed *= 0.8f;
						}
						// The CPU's forward request is used up on the first contact. The
						// _isSinglePlayer guard ensures _cpuPlayer exists here.
						if (_isSinglePlayer && _cpuPlayer.TryForward)
						{
							_cpuPlayer.TakeBallForward();
							_cpuPlayer.TryForward = false;
						}
						// Re-aims the ball at the left keeper. If Player2's WinFactor is above 6,
						// Next(0, 100) > 50 sends it 10 above the keeper's top (49 of 100 values),
						// and otherwise 15 below its bottom; either way the ball gains 200 speed.
						// Otherwise it aims at the keeper's top offset by Next(-15, 15), which
						// yields -15 to 14. The return skips the remaining buttons for this frame.
						if (_ball.DirectToGoal)
						{
							var random = new Random();
							if (_player2.WinFactor > 6)
							{
								int randomMove = 0;
								randomMove = new Random().Next(0, 100);
								if (randomMove > 50)
									_ball.CurrentDirection = Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X, _goalKeeperLeft.Sprites[0].CurrentPosition.Y - 10), _ball.Sprites[0].Center));
								else
								{
									var yPosition = _goalKeeperLeft.Sprites[0].CurrentPosition.Y + _goalKeeperLeft.Sprites[0].Height + 15;
									_ball.CurrentDirection = Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(
										new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X, yPosition), _ball.Sprites[0].Center));
								}
								_ball.Speed += 200;
							}
							else
							{
								_ball.CurrentDirection = Statics.NormalizeVector2(MathHelper.DifferenceBetweenPoints(new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X, _goalKeeperLeft.Sprites[0].CurrentPosition.Y - random.Next(-15, 15)), _ball.Sprites[0].Center));
							}
							_ball.DirectToGoal = false;
							return;
						}
					}
				}
				
			}
		}

		/// <summary>
		/// Takes a snapshot of the buttons that are moving and not being dragged before resolving
		/// any hits. A button struck in this pass is not added to the list and starts colliding on
		/// the next frame. Each mover is tested against all six buttons, and CollideButtons skips
		/// the mover itself. It is then tested against the goalies and the walls.
		/// </summary>
		private void CheckMovingButtons()
		{
			var movingButtons = new List<PlayerButton>();

			foreach (var button in _buttons)
			{
				if(button.Speed > 0 && !button.IsSpriteDragging)
					movingButtons.Add(button);
			}

			foreach (var button in movingButtons)
			{
				var buttonCenter = new Vector2D(button.Sprites[0].CurrentPosition.X + button.Sprites[0].Width / 2, button.Sprites[0].CurrentPosition.Y + button.Sprites[0].Height / 2);
				var buttonRadius = button.Sprites[0].Width / 2;
				foreach (var collidedButton in _buttons)
				{
					CollideButtons(buttonCenter, buttonRadius, button, collidedButton);
				}
				var correctedButtonPosition = new Vector2D(button.Sprites[0].CurrentPosition.X, button.Sprites[0].CurrentPosition.Y);
				CheckButtonWithGoalies(button ,correctedButtonPosition);
				CheckButtonWallCollision(button , correctedButtonPosition);
			}
		}

		/// <summary>
		/// Uses the full keeper box minus 8 in height. The Y flips apply only on the near side,
		/// using scaled bounds. Example: a left keeper at (50, 250) with width 30 bounces a button
		/// off its top only when the button's bottom is at most 300 and its X is below 64. The
		/// right side requires the button's X to be beyond 1.2 times the keeper's X. Otherwise X is
		/// flipped toward the field.
		/// </summary>
		private void CheckButtonWithGoalies(PlayerButton movingButton, Vector2D correctedButtonPosition)
		{
			var positionOfGoalKeeperL = new Vector2D(_goalKeeperLeft.Sprites[0].CurrentPosition.X, _goalKeeperLeft.Sprites[0].CurrentPosition.Y);
			var positionOfGoalKeeperR = new Vector2D(_goalKeeperRight.Sprites[0].CurrentPosition.X, _goalKeeperRight.Sprites[0].CurrentPosition.Y);
			var collisionLeft = MathHelper.CheckRectangleCollision(correctedButtonPosition, movingButton.Sprites[0].Width,
																	movingButton.Sprites[0].Height, positionOfGoalKeeperL,
																	_goalKeeperLeft.Sprites[0].Width, _goalKeeperLeft.Sprites[0].Height - 8);
			if (collisionLeft)
			{
				if (correctedButtonPosition.Y + movingButton.Sprites[0].Height <= positionOfGoalKeeperL.Y * 1.2 &&
					correctedButtonPosition.X < (positionOfGoalKeeperL.X + _goalKeeperLeft.Sprites[0].Width) * 0.8)
				{
					if (movingButton.CurrentDirection.Y > 0)
						movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X,
																	 movingButton.CurrentDirection.Y * -1);
				}
				else if (correctedButtonPosition.Y * 1.2 >= positionOfGoalKeeperL.Y + _goalKeeperLeft.Sprites[0].Height &&
						 correctedButtonPosition.X < (positionOfGoalKeeperL.X + _goalKeeperLeft.Sprites[0].Width) * 0.8)
				{
					if (movingButton.CurrentDirection.Y < 0)
						movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X,
																	 movingButton.CurrentDirection.Y * -1);
				}
				else if (movingButton.CurrentDirection.X < 0)
					movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X * -1,
																 movingButton.CurrentDirection.Y);
			}
			var collisionRight = MathHelper.CheckRectangleCollision(correctedButtonPosition, movingButton.Sprites[0].Width,
																	movingButton.Sprites[0].Height, positionOfGoalKeeperR,
																	_goalKeeperRight.Sprites[0].Width,
																	_goalKeeperRight.Sprites[0].Height - 8);
			if (collisionRight)
			{
				if (correctedButtonPosition.Y + movingButton.Sprites[0].Height <= positionOfGoalKeeperR.Y * 1.2 &&
					correctedButtonPosition.X > positionOfGoalKeeperR.X * 1.2)
				{
					if (movingButton.CurrentDirection.Y > 0)
					{
						movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X,
																	 movingButton.CurrentDirection.Y * -1);
					}
				}
				else if (correctedButtonPosition.Y * 1.2 >= positionOfGoalKeeperR.Y + _goalKeeperRight.Sprites[0].Height &&
						 correctedButtonPosition.X > positionOfGoalKeeperR.X * 1.2)
				{
					if (movingButton.CurrentDirection.Y < 0)
					{
						movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X,
																	 movingButton.CurrentDirection.Y * -1);
					}
				}
				else if (movingButton.CurrentDirection.X > 0)
					movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X * -1,
																 movingButton.CurrentDirection.Y);
			}
		}

		private void CheckButtonWithPosts(PlayerButton movingButton, Vector2D correctedButtonPosition)
		{
			var collidedLeft = MathHelper.CheckRectangleCollision(correctedButtonPosition, movingButton.Sprites[0].Width, movingButton.Sprites[0].Height, _goalPostLeft.CurrentPosition, _goalPostLeft.Sprites[0].Width, _goalPostLeft.Sprites[0].Height);
			if (collidedLeft && movingButton.CurrentDirection.X < 0)
				movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X * -1, movingButton.CurrentDirection.Y * -1);

			var collidedRight = MathHelper.CheckRectangleCollision(correctedButtonPosition, movingButton.Sprites[0].Width, movingButton.Sprites[0].Height, _goalPostRight.CurrentPosition, _goalPostRight.Sprites[0].Width, _goalPostRight.Sprites[0].Height);
			if (collidedRight && movingButton.CurrentDirection.X > 0)
				movingButton.CurrentDirection = new Vector2D(movingButton.CurrentDirection.X * -1, movingButton.CurrentDirection.Y * -1);

		}		
		/// <summary>
		/// Uses the OUTERFIELD bounds, not the field bounds, so buttons can travel beyond the area
		/// that confines the ball.
		/// </summary>
		private void CheckButtonWallCollision(PlayerButton button, Vector2D correctedButtonPosition)
		{
			var isCollided = MathHelper.CheckBoxCollision(correctedButtonPosition,
													button.Sprites[0].Width,
													button.Sprites[0].Height,
													new Vector2D(ButtonSoccerConstants.OUTERFIELD_X, ButtonSoccerConstants.OUTERFIELD_Y),
													ButtonSoccerConstants.OUTERFIELD_WIDTH,
													ButtonSoccerConstants.OUTERFIELD_HEIGHT);
			if (isCollided)
			{
				button.CurrentDirection = MathHelper.CollisionReflect(
				button.CurrentDirection,
				button.Sprites[0].CurrentPosition,
				button.Sprites[0].Width,
				button.Sprites[0].Height,
				new Vector2D(ButtonSoccerConstants.OUTERFIELD_X, ButtonSoccerConstants.OUTERFIELD_Y),
				ButtonSoccerConstants.OUTERFIELD_WIDTH,
				ButtonSoccerConstants.OUTERFIELD_HEIGHT);
			}
		}
		
		/// <summary>
		/// Skips the button itself, dragged buttons, and pairs where the mover heads away from the
		/// other button. Otherwise it predicts the mover's position 0.02 s ahead and tests circles
		/// there. Example: speed 300 along (1, 0) looks 6 px ahead. On a hit, the struck button
		/// leaves along the line of centres at 80% of the mover's speed and the mover rebounds at
		/// 20%: 300 gives 240 and 60.
		/// </summary>
		private void CollideButtons(Vector2D movingButtonCenter, double movingButtonRadius, PlayerButton movingButton, PlayerButton collidedButton)
		{
			if(movingButton.ID == collidedButton.ID ||
                (movingButton.IsSpriteDragging || collidedButton.IsSpriteDragging))
				return;
			if (MathHelper.GoingOppositeDirection(movingButton.Sprites[0].CurrentPosition, collidedButton.Sprites[0].CurrentPosition, movingButton.CurrentDirection))
				return;

			var collidedButtonCenter = new Vector2D(collidedButton.Sprites[0].CurrentPosition.X + collidedButton.Sprites[0].Width / 2, collidedButton.Sprites[0].CurrentPosition.Y + collidedButton.Sprites[0].Height / 2);

            var tempPos = new Vector2D(movingButton.Sprites[0].CurrentPosition.X + movingButton.Speed * movingButton.CurrentDirection.X * 0.02f, movingButton.Sprites[0].CurrentPosition.Y + movingButton.Speed * movingButton.CurrentDirection.Y * 0.02f);

            if(!MathHelper.CheckCircleCollision(new Vector2D(tempPos.X + movingButton.Sprites[0].Width / 2, tempPos.Y + movingButton.Sprites[0].Height / 2), movingButton.Sprites[0].Width / 2, collidedButton.Sprites[0].Center, collidedButton.Sprites[0].Width / 2))
                return;
			    movingButton.PlayHitButtonSound();
			// movingButtonCenter was computed once by the caller, so a second hit in the same
			// frame uses the original centre and the already reduced speed. The second struck
			// button would get 80% of 60.
			var difference = MathHelper.DifferenceBetweenPoints(movingButtonCenter, collidedButtonCenter);
			difference = MathHelper.NormalizeVector(difference);
			movingButton.CurrentDirection.X = -difference.X;
			movingButton.CurrentDirection.Y = -difference.Y;
			collidedButton.CurrentDirection.X = difference.X;
			collidedButton.CurrentDirection.Y = difference.Y;
			collidedButton.Speed = 0.8f * movingButton.Speed;
			movingButton.Speed = 0.2f * movingButton.Speed;
		}

		/// <summary>
		/// True if any button or the ball reports IsMoving. It gates both turn logic and player
		/// input.
		/// </summary>
		private bool CheckForMovement()
		{
			foreach (var button in _buttons)
			{
				if(button.IsMoving)
					return true;
			}
			if (_ball.IsMoving)
				return true;
			return false;
		}

		#endregion

		#region overrided Methods

		/// <summary>
		/// A pending pause request is applied first, and the pause button and timer are placed for
		/// the current side. While the judge message plays, only the base update runs, which
		/// freezes play. When the game clock reaches 0:00 with unequal scores, the judge message
		/// and the end whistle start. With equal scores the golden-goal banner appears, the clock
		/// stops and play goes on.
		/// </summary>
		public override void Update(TimeSpan elapsed)
		{
			if (_pauseButton != null)
			{
				if (_pauseButton.EnablePause)
					Pause();
			}
			PauseButtonSide();
			if(!PAUSED)
			{
				if (_judgeMessage.IsPlaying)
				{
					base.Update(elapsed);
					return;
				}
				if(_timeOfGame.RemainingTime.Minutes == 0 && _timeOfGame.RemainingTime.Seconds == 0)
				{
					_timeOfGame.IsPlaying = false;
					if (ButtonSoccerConstants.GOAL_TEAM_1 != ButtonSoccerConstants.GOAL_TEAM_2)
					{
						if (!_judgeMessage.IsPlaying)
						{
							_judgeMessage.Play();
							var endWhistle = new Device.Engine.Audio.Sound(_endWhistle.Resource);
							endWhistle.IsMusic = true;
							ManagerHelper.Audio.Play(endWhistle);
						}
						return;
					}
					_goldenGoal.IsVisible = true;
					_timeOfGame.IsPlaying = false;
				}
				// Every frame pushes CurrentPlayer into the position message, the buttons and the
				// keepers, and switches the turn banner and the shield highlight to match.
				_positionMessage.CurrentPlayer = CurrentPlayer;
				foreach (PlayerButton button in _buttons)
					button.CurrentPlayer = CurrentPlayer;
				switch (CurrentPlayer)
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

				_player1Overlay.IsVisible = false;
				_player2Overlay.IsVisible = false;
				_goalKeeperLeft.CurrentPlayer = CurrentPlayer;
				_goalKeeperRight.CurrentPlayer = CurrentPlayer;
				switch (GameState)
				{
					case GameState.PlayerPosition:
						_positionMessage.IsVisible = true;
						_timeOfGame.IsPlaying = false;
						_turnTime.IsPlaying = false;
						ResetTurnTimer();
						ControlPlayerPosition();
						_pauseButton.Visible = false;
						_timerBar.IsVisible = false;
						_turnTime.Visible = false;
						break;
					case GameState.GamePlay:
						_pauseButton.Visible = true;
						_timerBar.IsVisible = true;
						_turnTime.Visible = true;
						_positionMessage.IsVisible = false;
						_timeOfGame.IsPlaying = true;
						_turnTime.IsPlaying = true;
						ControlGamePlay();
						break;
				}
				// Checked in both states; when the turn timer's seconds reach zero, the turn
				// passes.
				if(_turnTime.RemainingTime.Seconds == 0)
				{
					ChangeTurn();
				}
			}
			else
			{
				// While paused, the only thing checked is whether Resume was pressed; on resume
				// the pause request is cleared and the pause button is shown again.
				if(_resumeButton.ResumeGame)
				{
					UnPause();
					_pauseButton.EnablePause = false;
					_pauseButton.Visible = true;
					_resumeButton.ResumeGame = false;
				}
			}
			// While the goal message plays, only it is updated, so the ball, buttons and clocks
			// stay frozen until it finishes.
			if(!_goalMessage.IsPlaying)
				base.Update(elapsed);
			else
				_goalMessage.Update(elapsed);
		}

		/// <summary>
		/// Puts the turn timer over the current side and the pause button on the opposite side.
		/// Player1 gets the timer at x 245 and pause at 606; Player2 gets the timer at x 645 and
		/// pause at 216.
		/// </summary>
		private void PauseButtonSide()
		{
			if (CurrentPlayer == Player.Player1)
			{
				_pauseButton.Position = new Vector2D(606, 33, 3);
				_timerBar.CurrentPosition = new Vector2D(245, 33, 2);
				_turnTime.Position = new Vector2D(265, 37, 3);
			}
			else
			{
				_pauseButton.Position = new Vector2D(216, 33, 3);
				_timerBar.CurrentPosition = new Vector2D(645, 33, 2);
				_turnTime.Position = new Vector2D(665, 37, 3);
			}
		}

		/// <summary>
		/// The pause button always sees the click first. While paused, only pause-menu items get
		/// the click. Otherwise clicks are ignored while anything moves or during the CPU's turn,
		/// and the rest go to the scene's elements.
		/// </summary>
		public override void WarnElementsOfClick(Vector2D position)
		{
			_pauseButton.Click(position);
			if(PAUSED)
			{
				for (int i = 0; i < PauseElements.Count; i++)
				{
					PauseElements[i].Click(position);
				}
				return;
			}
			if (CheckForMovement())
				return;
			if (CurrentPlayer == Player.Player2 && _cpuPlayer != null)
				return;
			base.WarnElementsOfClick(position);
		}

		/// <summary>
		/// Works as a toggle. If a pause is requested, back clears the request and sets ResumeGame
		/// so Update resumes on the next frame. Otherwise back requests a pause, which Update
		/// applies on the next frame.
		/// </summary>
		public override void WarnBackButtonPressed()
		{
			if(_pauseButton.EnablePause)
			{
				_pauseButton.EnablePause = false;
				_resumeButton.ResumeGame = true;
			}
			else
			{
				_pauseButton.EnablePause = true;
			}
			base.WarnBackButtonPressed();
		}

		#endregion

        /// <summary>
        /// Used when placing a button. Player1 must fit inside the left half of the field and
        /// Player2 inside the right half. The position is refused inside an 80 radius around the
        /// field centre, or inside either 220 by 320 area at x 30 or x 792, y 170. The
        /// centre-circle test uses the sprite's current centre rather than the proposed position.
        /// </summary>
        public bool CheckPositionIsAvailable(Vector2D position, PlayerButton button)
        {
            var positionAvailable = false;
            var newSprite = button.Sprites[0];
            if (CurrentPlayer == Player.Player1)
            {
                positionAvailable = MathHelper.RectangleContainsRetangle(position, newSprite.Width, newSprite.Height, new Vector2D(ButtonSoccerConstants.FIELD_X, ButtonSoccerConstants.FIELD_Y), ButtonSoccerConstants.FIELD_WIDTH / 2, ButtonSoccerConstants.FIELD_HEIGHT);
            }
            else
            {
                positionAvailable = MathHelper.RectangleContainsRetangle(position, newSprite.Width, newSprite.Height, new Vector2D(ButtonSoccerConstants.FIELD_X + (ButtonSoccerConstants.FIELD_WIDTH / 2), ButtonSoccerConstants.FIELD_Y), ButtonSoccerConstants.FIELD_WIDTH / 2, ButtonSoccerConstants.FIELD_HEIGHT);
            }
            if (MathHelper.CheckCircleCollision(new Vector2D(ButtonSoccerConstants.FIELD_X + (ButtonSoccerConstants.FIELD_WIDTH / 2), ButtonSoccerConstants.FIELD_Y + (ButtonSoccerConstants.FIELD_HEIGHT / 2)), 80, button.Sprites[0].Center, button.Sprites[0].Width / 2))
                positionAvailable = false;
            if (MathHelper.RectangleContainsRetangle(position, newSprite.Width, newSprite.Height, new Vector2D(30, 170), 220, 320))
                positionAvailable = false;
            if (MathHelper.RectangleContainsRetangle(position, newSprite.Width, newSprite.Height, new Vector2D(792, 170), 220, 320))
                positionAvailable = false;
            if (positionAvailable)
            {
                // Checked only when this button is already positioned. The test compares the
                // sprite's current rectangle with the side's other buttons, and it counts touching
                // edges as overlap. It stops at the first overlap found.
                foreach (PlayerButton otherButton in _buttons)
                {
                    if (otherButton.Owner == CurrentPlayer && otherButton.ID != button.ID && button.IsPositioned)
                        positionAvailable = !(((newSprite.CurrentPosition.X + newSprite.Width) >= otherButton.Sprites[0].CurrentPosition.X)
                            && (newSprite.CurrentPosition.X <= (otherButton.Sprites[0].CurrentPosition.X + otherButton.Sprites[0].Width))
                            && ((newSprite.CurrentPosition.Y + newSprite.Height) >= otherButton.Sprites[0].CurrentPosition.Y)
                            && (newSprite.CurrentPosition.Y <= (otherButton.Sprites[0].CurrentPosition.Y + otherButton.Sprites[0].Height)));
                    if (!positionAvailable)
                        break;
                }
            }
            return positionAvailable;
        }
    }
}
