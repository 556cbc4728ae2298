/*
 * Models one soccer button that a player flicks: an 89-pixel button sprite plus an offset shadow,
 * which slides under friction after a shot. A press records which player started it. In the
 * positioning state, a drag moves the button and a release checks the spot with the scene; in
 * other states, a drag aims the PowerIndicator and a release turns the gauge stage into Speed and
 * a unit CurrentDirection. Update then moves every sprite along that direction until Speed runs
 * out. Either a GameScene or a HowToPlayScene is attached, and GameScene is checked first wherever
 * both are tested.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Player = Velvetra.Game.ButtonSoccer.Logic.Scenes.Player;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Position;
using System;

using Velvetra.Device.Engine;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements
{
    public class PlayerButton : UpdateableElement
    {
        /// <summary>
        /// The shadow also marks whose turn it is: Update shows it on buttons whose Owner is not
        /// CurrentPlayer, and a press starts a drag only while it is hidden.
        /// </summary>
        private readonly Sprite _shadow;
        /// <summary>
        /// Player that was active when the press began; a release shoots only if the scene's
        /// current player still matches it.
        /// </summary>
        private Player _playerThatStarted;
  
        private Device.Engine.Audio.Sound       _hitButtonSound;
        private Sprite _buttonSprite;
        private bool _isMoving;

        public PowerIndicator PowerIndicator { get; set; }
        public int ID { get; set; }
        public Player Owner { get; set; }
        public Vector2D CurrentDirection { get; set; }
        public Vector2D StartPosition { get; set; }
        public bool IsSpriteDragging { get; set; }
        public bool HasColision { get; set; }
        public Scenes.GameScene GameScene { get; set; }
        public HowToPlayScene HowToPlayScene { get; set; }
        public double Speed { get; set; }
        public bool IsMoving { get { return _isMoving; } set { _isMoving = value; } }
        /// <summary>
        /// True once the button sprite's Y differs from StartPosition.Y and no drag is in progress;
        /// a button moved only sideways still counts as not positioned.
        /// </summary>
        public bool IsPositioned { get { return StartPosition.Y != Sprites[0].CurrentPosition.Y && !IsSpriteDragging; } }
        /// <summary>
        /// Sprites[0] is the button sprite because it is added before the shadow, and every
        /// Sprites[0] in this class relies on that order.
        /// </summary>
        public Vector2D Center { get { return Sprites[0].Center; } }

        public PlayerButton(int buttonID, Vector2D startPosition, string spriteResource, Player turn)
        {
            ID = buttonID;
            Owner = turn;
            StartPosition = startPosition;
            CurrentDirection = new Vector2D(0, 0);

            _buttonSprite = new Engine.Shared.Sprite(spriteResource, this);
            _buttonSprite.CurrentPosition = startPosition;
            _buttonSprite.Width = 89;
            _buttonSprite.Height = 89;
            _buttonSprite.OnClick +=new Sprite.ClickEvent(buttonSprite_OnClick);

            Sprites.Add(_buttonSprite);

            CanDrag = true;

            _shadow = new Sprite("03-002-03-120", this);
            _shadow.Width = 80;
            _shadow.Height = 80;
            // The shadow sits 5 pixels right of and below the button and one Z step further back,
            // the same offset that Release and Reset restore.
            _shadow.CurrentPosition = new Vector2D(startPosition.X + 5, startPosition.Y + 5, startPosition.Z + 1);

            SoundEffects.Add("03-002-05-003");
            SoundEffects.Add("03-002-05-002");
            SoundEffects.Add("03-002-05-008");

            Sprites.Add(_shadow);


            _hitButtonSound = new Device.Engine.Audio.Sound("03-002-05-003");
            _hitButtonSound.IsAutoLoop = false;
            _hitButtonSound.IsMusic = false;
            _hitButtonSound.Volume = 1f;

        }

        private void buttonSprite_OnClick(object sender, EventArgs e)
        {
            if (GameScene != null)
            {
                _playerThatStarted = GameScene.CurrentPlayer;
            }
            else if (HowToPlayScene != null)
            {
                _playerThatStarted = HowToPlayScene.CurrentPlayer;
            }

            // Update hides the shadow only on the current player's buttons, so pressing an
            // opponent's button never starts a drag.
            if (!_shadow.IsVisible)
            {
                IsSpriteDragging = true;
            }
        }
        
        public Player CurrentPlayer { get; set; }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            _shadow.IsVisible = !(CurrentPlayer == Owner);

            // Friction is subtracted before the move, so each frame travels at the already reduced
            // speed; with a 0.1 s frame, Speed drops by 0.3 times FRICTION before the step.
            if (Speed > 0 && !IsSpriteDragging)
            {
                IsMoving = true;
                Speed -= (3 * ButtonSoccerConstants.FRICTION * elapsed.TotalSeconds);

                foreach (Sprite sprite in Sprites)
                {
                    // Every sprite, the shadow included, moves by Speed times direction times
                    // elapsed seconds, which keeps the shadow offset intact.
                    sprite.CurrentPosition.X += (Speed * CurrentDirection.X * elapsed.TotalSeconds);
                    sprite.CurrentPosition.Y += (Speed * CurrentDirection.Y * elapsed.TotalSeconds);
                }
            }
            // Once Speed reaches zero or below, it is clamped to 0 and IsMoving is cleared, which
            // ends the movement.
            if (Speed <= 0 && IsMoving)
            {
                IsMoving = false;
                Speed = 0;   
            }
        }

        /// <summary>
        /// Puts the attached scene into the state in which the coming move must touch the ball and
        /// has not yet done so.
        /// </summary>
        public void SetMovementStart()
        {

            if (GameScene != null)
            {

                GameScene.HasToTouchBall = true;
                GameScene.HasTouchedBall = false;
            }
            else if (HowToPlayScene != null)
            {
                HowToPlayScene.HasToTouchBall = true;
                HowToPlayScene.HasTouchedBall = false;
            }

        }

        public override void Drag(Vector2D position)
        {
            base.Drag(position);

            // Acts only when the press started a drag on this button; the scene's GameState then
            // decides between moving the button and aiming.
            if (IsSpriteDragging)
            {
                if (GameScene != null && GameScene.GameState == GameState.PlayerPosition)
                {
                    SetCurrentPosition(position);
                }
                else if (HowToPlayScene != null && HowToPlayScene.GameState == GameState.PlayerPosition)
                {
                    SetCurrentPosition(position);
                }
                else
                {
                    UpdateGaugePosition(position);                    
                }
            }

        }

        /// <summary>
        /// Centres each sprite on the point using that sprite's own half size and keeps its Z, so
        /// here the button and the smaller shadow share one centre instead of keeping the 5-pixel
        /// shadow offset.
        /// </summary>
        public void SetCurrentPosition(Vector2D position)
        {
            foreach (var sprite in Sprites)
            {
                sprite.CurrentPosition = new Vector2D(position.X - (sprite.Width / 2), position.Y - (sprite.Height / 2), sprite.CurrentPosition.Z);
            }
        }

        private void UpdateGaugePosition(Vector2D position)
        {
            // The distance from the pointer to the button centre picks the stage in 30-pixel
            // bands: under 40 is off, under 70 stage1, under 100 stage2, under 130 stage3, under
            // 160 stage4, else stage5; a distance of 85 gives stage2.
            var distance = MathHelper.DistanceBetweenPoints(position, Sprites[0].Center);
            var diffToCenter = 12;
            PowerIndicator.RotationAngle = MathHelper.CalculateAngle(new Vector2D(Sprites[0].CurrentPosition.X + (Sprites[0].Width / 2), Sprites[0].CurrentPosition.Y + (Sprites[0].Height / 2)), position);
            PowerIndicator.RotationCenter = new Vector2D(Sprites[0].CurrentPosition.X + (Sprites[0].Width / 2), Sprites[0].CurrentPosition.Y + (Sprites[0].Height / 2));

            if (distance < 40) // zero
            {
                PowerIndicator.Stage = StagePower.off;

                PowerIndicator.AllOff();

                // Returns before UpdateStatus, so an off gauge is hidden and not moved.
                return;
            }
            else if (distance < 70)
            {
                PowerIndicator.Stage = StagePower.stage1;
            }
            else if (distance < 100)
            {
                PowerIndicator.Stage = StagePower.stage2;
            }
            else if (distance < 130)
            {
                PowerIndicator.Stage = StagePower.stage3;
            }
            else if (distance < 160)
            {
                PowerIndicator.Stage = StagePower.stage4;
            }
            else
            {
                PowerIndicator.Stage = StagePower.stage5;
            }


            // Anchors the gauge 12 pixels right of the button's horizontal centre and 12 pixels
            // below its top edge.
            PowerIndicator.UpdateStatus(
                new Vector2D(
                Sprites[0].CurrentPosition.X + diffToCenter + (Sprites[0].Width / 2),
                Sprites[0].CurrentPosition.Y + diffToCenter
                ));

        }

        public override void Release(Vector2D position)
        {
            if (IsSpriteDragging)
            {
                if (GameScene != null && GameScene.GameState == GameState.PlayerPosition)
                {
                    // Turns the pointer point into a top-left corner by subtracting half the
                    // button size, and keeps the current Z.
                    Vector2D finalPosition = new Vector2D(position.X - (Sprites[0].Width / 2), position.Y - (Sprites[0].Height / 2), Sprites[0].CurrentPosition.Z);

                    // If the scene rejects the spot, the button and its shadow jump back to
                    // StartPosition.
                    if (GameScene.CheckPositionIsAvailable(finalPosition, this))
                    {
                        Sprites[0].CurrentPosition = finalPosition;
                        _shadow.CurrentPosition = new Vector2D(Sprites[0].CurrentPosition.X + 5, Sprites[0].CurrentPosition.Y + 5, Sprites[0].CurrentPosition.Z + 1);

                    }
                    else
                    {
                        Sprites[0].CurrentPosition = StartPosition;
                        _shadow.CurrentPosition = new Vector2D(StartPosition.X + 5, StartPosition.Y + 5, StartPosition.Z + 1);
                    }
                }
                else if (HowToPlayScene != null && HowToPlayScene.GameState == GameState.PlayerPosition)
                {
                    // In this branch GameScene is still checked first when it is attached;
                    // HowToPlayScene decides only otherwise.
                    Vector2D finalPosition = new Vector2D(position.X - (Sprites[0].Width / 2), position.Y - (Sprites[0].Height / 2), Sprites[0].CurrentPosition.Z);

                    if(GameScene != null && GameScene.CheckPositionIsAvailable(finalPosition, this))
                    {
                        Sprites[0].CurrentPosition = finalPosition;                        
                        _shadow.CurrentPosition = new Vector2D(Sprites[0].CurrentPosition.X + 5, Sprites[0].CurrentPosition.Y + 5, Sprites[0].CurrentPosition.Z + 1);
                    }
                   else if (HowToPlayScene != null && HowToPlayScene.CheckPositionIsAvailable(finalPosition, this))
                   {
                        Sprites[0].CurrentPosition = finalPosition;                        
                        _shadow.CurrentPosition = new Vector2D(Sprites[0].CurrentPosition.X + 5, Sprites[0].CurrentPosition.Y + 5, Sprites[0].CurrentPosition.Z + 1);
                    }
                    else
                    {
                        Sprites[0].CurrentPosition = StartPosition;
                        _shadow.CurrentPosition = new Vector2D(StartPosition.X + 5, StartPosition.Y + 5, StartPosition.Z + 1);
                    }
                }
                else if (GameScene != null && GameScene.CurrentPlayer == _playerThatStarted)
                {
                    // A shot needs the same player as at press time and a stage, left by the last
                    // drag, other than off.
                    if (PowerIndicator.Stage != StagePower.off)
                    {
                        // The gauge is recomputed from the release point before Speed reads Stage,
                        // so the release distance, not the last drag, sets the power.
                        UpdateGaugePosition(position);
                        SetMovementStart();
                        // Speed grows linearly with the stage's integer value: MIN_BUTTON_SPEED
                        // plus SPEED_COEFICIENT for each step.
                        Speed = ButtonSoccerConstants.MIN_BUTTON_SPEED + ButtonSoccerConstants.SPEED_COEFICIENT * (int)PowerIndicator.Stage;

                       

                        PowerIndicator.AllOff();
                        // The direction comes from the release point and the button centre and is
                        // normalised to unit length, so only Speed sets how fast the button
                        // travels.
                        CurrentDirection = MathHelper.DifferenceBetweenPoints(position, Sprites[0].Center);
                        CurrentDirection = MathHelper.NormalizeVector(CurrentDirection);

                        IsMoving = true;
                    }
                }
                else if (HowToPlayScene != null && HowToPlayScene.CurrentPlayer == _playerThatStarted)
                {
                    // Unlike the GameScene branch, this marks the move as needing to touch the
                    // ball even when the stage is off and no shot follows.
                    SetMovementStart();

                    var distance = MathHelper.DistanceBetweenPoints(position, new Vector2D(Sprites[0].CurrentPosition.X + (Sprites[0].Width / 2), Sprites[0].CurrentPosition.Y + (Sprites[0].Height / 2)));

                    if (PowerIndicator.Stage != StagePower.off)
                    {
                        PowerIndicator.RotationAngle =
                            MathHelper.CalculateAngle(
                                new Vector2D(
                                    Sprites[0].CurrentPosition.X + (Sprites[0].Width / 2),
                                    Sprites[0].CurrentPosition.Y + (Sprites[0].Height / 2)),
                                position);
                        // Here the pivot is set to the gauge's left edge at half its height, and
                        // Stage is taken from the last drag without being recomputed.
                        PowerIndicator.RotationCenter =
                            new Vector2D(
                                0,
                                PowerIndicator.Height / 2);

                        Speed = ButtonSoccerConstants.MIN_BUTTON_SPEED + ButtonSoccerConstants.SPEED_COEFICIENT * (int)PowerIndicator.Stage;
                        PowerIndicator.AllOff();

                        CurrentDirection = MathHelper.DifferenceBetweenPoints(position,
                            new Vector2D(Sprites[0].CurrentPosition.X + (Sprites[0].Width / 2), Sprites[0].CurrentPosition.Y + (Sprites[0].Height / 2)));
                        CurrentDirection = MathHelper.NormalizeVector(CurrentDirection);

                        IsMoving = true;
                    }
                }

                // Clearing the flag ends the drag, so later Drag calls are ignored until the next
                // press on this button.
                IsSpriteDragging = false;
            }
            base.Release(position);
        }

        public void PlayHitButtonSound()
        {
            // Plays a new Sound built from the stored resource name alone; the loop, music and
            // volume settings made in the constructor belong to the stored instance and are not
            // passed on here.
            ManagerHelper.Audio.Play(new Device.Engine.Audio.Sound(_hitButtonSound.Resource));
        }

        /// <summary>
        /// Stops the button and puts it back at StartPosition with the usual 5-pixel shadow offset,
        /// keeping each sprite's current Z.
        /// </summary>
        public void Reset()
        {
            Speed = 0;
            IsMoving = false;
            _buttonSprite.CurrentPosition = new Vector2D(StartPosition.X, StartPosition.Y, _buttonSprite.CurrentPosition.Z);
            _shadow.CurrentPosition = new Vector2D(StartPosition.X + 5, StartPosition.Y + 5, _shadow.CurrentPosition.Z);
        }
    }
}
