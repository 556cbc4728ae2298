/*
 * Models one draggable playing piece, a button sprite plus a shadow, that works inside either a
 * GameScene or a HowToPlayScene; wherever both are consulted, GameScene is checked first. A click
 * records whose turn it was and allows dragging only while the shadow is hidden, that is, on the
 * owner's turn. During kick-off, Drag and Release move and place the piece. Otherwise Drag aims by
 * setting the PowerIndicator's stage and angle, and Release launches the piece with a speed from
 * that stage and a normalized direction. Update then slows the piece by friction and moves its
 * sprites until the speed runs out.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Helpers;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements
{
    public class PlayerButton : UpdateableElement
    {
        private readonly Sprite _shadow;
        /// <summary>
        /// Holds the player whose turn it was at click time; Release launches only if the scene's
        /// current player still matches, so a turn change during a drag produces no shot.
        /// </summary>
        private Player _playerThatStarted;
        private Sound _hitButtonSound;
        private Sprite _buttonSprite;

        public string SpriteResource;

        /// <summary>
        /// Must be assigned before aiming outside kick-off, because UpdateGaugePosition and Release
        /// use it without a null check.
        /// </summary>
        public PowerIndicator PowerIndicator { get; set; }

        public int ID { get; set; }
        public Player Owner { get; set; }
        public Vector2D CurrentDirection { get; set; }
        public Vector2D StartPosition { get; set; }
        public bool IsSpriteDragging { get; set; }
        public bool HasColision { get; set; }
        public GameScene GameScene { get; set; }
        public HowToPlayScene HowToPlayScene { get; set; }
        public double Speed { get; set; }
        public Player CurrentPlayer { get; set; }

        private bool _isMoving;
        public bool IsMoving
        {
            get { return _isMoving; }
            set { _isMoving = value; }
        }

        public bool IsPositioned
        {
            get
            {
                // Only Y is compared with the start, so a piece moved purely sideways still
                // reports not positioned; nothing counts as positioned while it is being dragged.
                return ((StartPosition.Y != Sprites[0].CurrentPosition.Y) 
                        && !IsSpriteDragging);
            }
        }

        public Vector2D Center
        {
            // Sprites[0] is the button sprite because it is added before the shadow; the rest of
            // the class relies on that order.
            get { return Sprites[0].Center; }
        }

        public PlayerButton(int buttonID, Vector2D startPosition, string spriteResource, Player turn)
        {

            ID = buttonID;
            Owner = turn;
            StartPosition = startPosition;
            CurrentDirection = new Vector2D(0, 0);
            
            SpriteResource = spriteResource;
            _buttonSprite = new Sprite(SpriteResource, this)
                {
                    CurrentPosition = startPosition,
                    Width = 89.0,
                    Height = 89.0,
                   
                };
            _buttonSprite.OnClick += buttonSprite_OnClick;

            Sprites.Add(_buttonSprite);

            CanDrag = true;

            // The shadow is 80 pixels square against the button's 89, sits 5 pixels right and
            // down, and has a Z one higher; Release and Reset recompute this same offset.
            _shadow = new Sprite("03-002-03-120", this);
            _shadow.Width = 80.0;
            _shadow.Height = 80.0;
            _shadow.CurrentPosition = new Vector2D(startPosition.X + 5, startPosition.Y + 5, startPosition.Z + 1);

            SoundEffects.Add("03-002-05-003");
            SoundEffects.Add("03-002-05-002");
            SoundEffects.Add("03-002-05-008");

            Sprites.Add(_shadow);

            _hitButtonSound = new Sound("03-002-05-003") { IsAutoLoop = false, IsMusic = false, Volume = 1 };
        }

        void buttonSprite_OnClick(object sender, EventArgs e)
        {
            if (GameScene != null)
            {
                _playerThatStarted = GameScene.CurrentPlayer;
            }
            else if (HowToPlayScene != null)
            {
                _playerThatStarted = HowToPlayScene.CurrentPlayer;
            }
            // Update hides the shadow only when CurrentPlayer equals Owner, so only the side whose
            // turn it is can start a drag.
            if (_shadow.IsVisible == false)
            {
                IsSpriteDragging = true;
            }
        }

        

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // This visibility is recomputed every frame and doubles as the turn gate checked in
            // buttonSprite_OnClick.
            _shadow.IsVisible = CurrentPlayer != Owner ? true : false;

            if (Speed > 0 && !IsSpriteDragging)
            {
                IsMoving = true;

                // Speed loses 3 * FRICTION per second, scaled by the frame time, and then every
                // sprite moves by Speed times the unit direction; e.g. a speed near 500 with
                // direction (1, 0) over a 0.02 second frame shifts X by about 10.
                Speed -= 3 * ButtonSoccerConstants.FRICTION * elapsed.TotalSeconds;
                foreach (Sprite sprite in Sprites)
                {
                    sprite.CurrentPosition.X += Speed * CurrentDirection.X * elapsed.TotalSeconds;
                    sprite.CurrentPosition.Y += Speed * CurrentDirection.Y * elapsed.TotalSeconds;
                }
            }

            // Once the speed is no longer positive, it is clamped to 0 and IsMoving is cleared,
            // and the motion block above stops running.
            if (Speed <= 0 && IsMoving)
            {
                IsMoving = false;
                Speed = 0;
            }
        }

        public void SetMovementStart()
        {
            // Tells the scene a shot is starting: the ball must be touched and has not been
            // touched yet. It is called at launch, before Speed is set.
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
            if (IsSpriteDragging)
            {
                // During kick-off the piece follows the pointer; in any other state, dragging only
                // aims the shot and the piece stays still.
                if (GameScene != null && GameScene.GameState == GameState.KickOff)
                {
                    SetCurrentPosition(position);
                }
                else if (HowToPlayScene != null && HowToPlayScene.GameState == GameState.KickOff)
                {
                    SetCurrentPosition(position);
                }
                else
                {
                    UpdateGaugePosition(position);
                }
            }
        }

        public void SetCurrentPosition(Vector2D position)
        {
            // Every sprite is centred on the pointer and keeps its Z; because the sizes differ,
            // the shadow's 5 pixel offset becomes 4.5 (89/2 - 80/2) until Release resets it.
            foreach (Sprite sprite in Sprites)
            {
                sprite.CurrentPosition = new Vector2D(position.X - (sprite.Width / 2),
                                            position.Y - (sprite.Height / 2),
                                            sprite.CurrentPosition.Z);
            }            
        }

        private void UpdateGaugePosition(Vector2D position)
        {
            var controller = ((ButtonSoccerController)Controller.Instance);

            // The distance from the pointer to the piece's centre sets the power. The angle runs
            // from centre to pointer or from pointer to centre depending on InvertMovement, the
            // same swap Release uses for the launch direction.
            var distanceFromPlayer = MathHelper.DistanceBetweenPoints(position,
                                                                      Sprites[0].Center);

            float adjustment = 9.000225f;


            //Store it in the button power indicator 
            PowerIndicator.RotationAngle = (controller.InvertMovement)
                                               ? MathHelper.CalculateAngle(
                                                   new Vector2D(Sprites[0].CurrentPosition.X + Sprites[0].Width / 2,
                                                                Sprites[0].CurrentPosition.Y + Sprites[0].Height / 2),
                                                   position)
                                               : MathHelper.CalculateAngle(position,
                                                                           new Vector2D(Sprites[0].CurrentPosition.X +
                                                                                        Sprites[0].Width/2,
                                                                                        Sprites[0].CurrentPosition.Y +
                                                                                        Sprites[0].Height/2));
                                                                                        
            PowerIndicator.RotationCenter = new Vector2D(Sprites[0].CurrentPosition.X+Sprites[0].Width/2, Sprites[0].CurrentPosition.Y+Sprites[0].Height/2);
            // The bands are 30 pixels wide: below 40 is off and hides the gauge without moving it,
            // 40 to 69 is stage1, up to 159 is stage4, and 160 or more is stage5; e.g. a distance
            // of 115 gives stage3.
            if (distanceFromPlayer < 40)
            {
                PowerIndicator.Stage = StagePower.off;
                PowerIndicator.AllOff();
                return;
            }
            else if (distanceFromPlayer < 70)
            {
                PowerIndicator.Stage = StagePower.stage1;
            }
            else if (distanceFromPlayer < 100)
            {
                PowerIndicator.Stage = StagePower.stage2;
            }
            else if (distanceFromPlayer < 130)
            {
                PowerIndicator.Stage = StagePower.stage3;
            }
            else if (distanceFromPlayer < 160)
            {
                PowerIndicator.Stage = StagePower.stage4;
            }
            else
            {
                PowerIndicator.Stage = StagePower.stage5;
            }

            // Places the gauge at the button's top edge, half the button's width plus about 9
            // pixels to the right and 9 pixels down, e.g. X + 53.5 for the 89 pixel button.
            PowerIndicator.UpdateStatus(new Vector2D(Sprites[0].CurrentPosition.X + adjustment + Sprites[0].Width / 2, Sprites[0].CurrentPosition.Y + adjustment));
        }

        public override void Release(Vector2D position)
        {
            if (IsSpriteDragging)
            {
                if (GameScene != null && GameScene.GameState == GameState.KickOff)
                {
                    // The pointer marks the intended centre, so half the button size is subtracted
                    // to get the top-left that the scene checks.
                    Vector2D finalPosition = new Vector2D(position.X - (Sprites[0].Width / 2),
                                                            position.Y - (Sprites[0].Height / 2),
                                                            Sprites[0].CurrentPosition.Z) ;

                    if (GameScene.CheckPositionIsAvailable(finalPosition,this))
                    {
                        Sprites[0].CurrentPosition = finalPosition
                            ;
                        _shadow.CurrentPosition =
                            new Vector2D(Sprites[0].CurrentPosition.X + 5, Sprites[0].CurrentPosition.Y + 5,
                                         Sprites[0].CurrentPosition.Z + 1);
                    }

                    else
                    {
                        // A rejected spot sends the piece back to StartPosition instead of leaving
                        // it where the drag ended.
                        Sprites[0].CurrentPosition = StartPosition;
                        _shadow.CurrentPosition = new Vector2D(StartPosition.X + 5, StartPosition.Y + 5,
                                                                StartPosition.Z + 1);
                    }
                }
                else if (HowToPlayScene != null && HowToPlayScene.GameState == GameState.KickOff)
                {
                    Vector2D finalPosition = new Vector2D(position.X - (Sprites[0].Width / 2),
                                                            position.Y - (Sprites[0].Height / 2),
                                                            Sprites[0].CurrentPosition.Z);
                    // In the tutorial kick-off, a GameScene that is also set is asked first; the
                    // HowToPlayScene check is the fallback.
                    if (GameScene != null && GameScene.CheckPositionIsAvailable(finalPosition, this))
                    {
                        Sprites[0].CurrentPosition = finalPosition;
                        _shadow.CurrentPosition =
                            new Vector2D(Sprites[0].CurrentPosition.X + 5, Sprites[0].CurrentPosition.Y + 5,
                                         Sprites[0].CurrentPosition.Z + 1);
                    }
                    else if (HowToPlayScene != null && HowToPlayScene.CheckPositionIsAvailable(finalPosition, this))
                    {
                        Sprites[0].CurrentPosition = finalPosition;
                        _shadow.CurrentPosition =
                            new Vector2D(Sprites[0].CurrentPosition.X + 5, Sprites[0].CurrentPosition.Y + 5,
                                         Sprites[0].CurrentPosition.Z + 1);
                    }
                    else
                    {
                        Sprites[0].CurrentPosition = StartPosition;
                        _shadow.CurrentPosition = new Vector2D(StartPosition.X + 5, StartPosition.Y + 5,
                                                                StartPosition.Z + 1);
                    }
                }
                else if (GameScene != null && GameScene.CurrentPlayer == _playerThatStarted)
                {
                    if (PowerIndicator.Stage != StagePower.off)
                    {
                        // Re-reads the gauge at the release point, so the stage used for the speed
                        // matches where the pointer let go.
                        UpdateGaugePosition(position);
                        SetMovementStart();
                        // GetHashCode on the stage turns it into its numeric value, so the speed
                        // grows by SPEED_COEFICIENT per stage step above MIN_BUTTON_SPEED.
                        Speed = ButtonSoccerConstants.MIN_BUTTON_SPEED + ButtonSoccerConstants.SPEED_COEFICIENT * PowerIndicator.Stage.GetHashCode();
                        PowerIndicator.AllOff();
                        if (((ButtonSoccerController)Controller.Instance).InvertMovement)
                        {
                            CurrentDirection =
                                MathHelper.DifferenceBetweenPoints(position,
                                                                   Sprites[0].Center);
                        }
                        else
                        {
                            CurrentDirection =
                                MathHelper.DifferenceBetweenPoints(Sprites[0].Center, position);
                        }
                        // Normalizing leaves a unit vector, so the distance affects the speed only
                        // through the stage and never through the raw pointer offset.
                        CurrentDirection = MathHelper.NormalizeVector(CurrentDirection);
                        IsMoving = true;

                        // This one sprite resource also flags the scene and plays an extra sound
                        // on launch.
                        if (this.SpriteResource== "03-002-03-098")
                        {
                            GameScene.IsFiat = true;
                            ManagerHelper.Audio.Play(new Sound("03-002-05-010"));
                        }
                    }
                }
                else if (HowToPlayScene != null && HowToPlayScene.CurrentPlayer == _playerThatStarted && PowerIndicator.Stage != StagePower.off)
                {

                    // The tutorial launch skips the gauge refresh at release and uses the stage
                    // last set by Drag; it also pivots the gauge at (0, half its height) instead
                    // of at the button centre.
                    SetMovementStart();

                    var aux = MathHelper.DistanceBetweenPoints(position, new Vector2D(Sprites[0].CurrentPosition.X + Sprites[0].Width / 2, Sprites[0].CurrentPosition.Y + Sprites[0].Height / 2));

                    PowerIndicator.RotationAngle = MathHelper.CalculateAngle(new Vector2D(Sprites[0].CurrentPosition.X + Sprites[0].Width / 2, Sprites[0].CurrentPosition.Y + Sprites[0].Height / 2), position);

                    PowerIndicator.RotationCenter = new Vector2D(0, PowerIndicator.Height / 2);    //Store it in the button power indicator 
                    Speed = ButtonSoccerConstants.MIN_BUTTON_SPEED + ButtonSoccerConstants.SPEED_COEFICIENT * PowerIndicator.Stage.GetHashCode();
                    PowerIndicator.AllOff();
                    if (((ButtonSoccerController)Controller.Instance).InvertMovement)
                    {
                        CurrentDirection =
                            MathHelper.DifferenceBetweenPoints(position,
                                                               Sprites[0].Center);
                    }
                    else
                    {
                        CurrentDirection =
                            MathHelper.DifferenceBetweenPoints(Sprites[0].Center, position);
                    }
                    CurrentDirection = MathHelper.NormalizeVector(CurrentDirection);
                    IsMoving = true;
                    if (this.SpriteResource == "03-002-03-098")
                    {
                        if (GameScene != null)
                            GameScene.IsFiat = true;
                        ManagerHelper.Audio.Play(new Sound("03-002-05-010"));

                    }
                }
                // Cleared on every release path, including rejected or cancelled shots, so the
                // next Drag does nothing until another click.
                IsSpriteDragging = false;
            }
            base.Release(position);
        }

        public void PlayHitButtonSound()
        {
            // Runs for every resource except the special one and uses GameScene directly, so it
            // must only be called when a GameScene is set.
            if (SpriteResource != "03-002-03-098")
            {
                GameScene.IsFiat = true;
                ManagerHelper.Audio.Play(new Sound(_hitButtonSound.Resource));
            }
        }

        public void Reset()
        {
            Speed = 0;
            IsMoving = false;
            // Returns the button and the shadow to the start, with the shadow's 5 pixel offset,
            // and keeps each sprite's current Z; CurrentDirection is left unchanged.
            _buttonSprite.CurrentPosition = new Vector2D(StartPosition.X, StartPosition.Y, _buttonSprite.CurrentPosition.Z);
            _shadow.CurrentPosition = new Vector2D(StartPosition.X + 5, StartPosition.Y + 5, _shadow.CurrentPosition.Z);
        }
    }
}
