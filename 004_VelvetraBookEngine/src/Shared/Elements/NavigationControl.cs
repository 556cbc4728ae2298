/*
 * Builds and animates a book scene's bottom navigation bar in two forms. The full bar has a
 * backing strip and previous/next arrows, plus a close button and a speech toggle on mobile. The
 * compact bar has a short strip and small arrows, plus an open button and a speech toggle on
 * mobile. Each Update enables or disables the arrows from the parent's CurrentPage and TotalPages,
 * then advances the _menuStates state machine, which slides one bar below DefaultGameHeight and
 * then raises the other. Clicks and the public Open and Close methods only choose the next state,
 * and the movement happens in later Update calls.
 */
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class NavigationControl : UpdateableElement
    {

        #region Fields
        /// <summary>
        /// Set on the first frame at or past the last page, so that Close runs only once there. It
        /// is cleared when the page moves back, and while it is set, next-page clicks do nothing.
        /// </summary>
        private Boolean _lastPage;

        /// <summary>
        /// Supplies CurrentPage, TotalPages, CurrentSpeech and the page-move methods. Update reads
        /// NextPageScene from the controller's active scene instead of from this field.
        /// </summary>
        private PageContainerScene _parent;

        private Sprite _previousPage;

        private Sprite _nextPage;

        private Sprite _previousPageTiny;

        private Sprite _nextPageTiny;

        private Sprite _backText;

        private Sprite _shortMenu;

        private Sprite _closeMenu;

        private Sprite _openMenu;

        private Sprite _speakOnOff;

        private Sprite _speakOnOffTiny;

        /// <summary>
        /// Start position of the full next arrow, recorded in the constructor after the iOS or
        /// other-platform x is chosen, so that ResetPositions can put it back without repeating
        /// that choice.
        /// </summary>
        private Vector2D _nextButtonPosition;

        private Vector2D _nextButtonTinyPosition;

        /// <summary>
        /// Slide speed in Y units per second. At 60 frames per second one frame moves about 400 ×
        /// 0.0167 ≈ 6.7 units.
        /// </summary>
        double VARIATION = 400.0;

        /// <summary>
        /// Selects the layout in the constructor and in every method that moves or shows sprites.
        /// Only the mobile layout creates _openMenu, _closeMenu and both speech sprites, so those
        /// are touched only under this check.
        /// </summary>
        int deviceType = DeviceType.MOBILE;

        /// <summary>
        /// Drives the switch in Update. In wait nothing moves until TextOff is set.
        /// </summary>
        public MenuStates _menuStates { get; set; }

        /// <summary>
        /// Set to OPEN when the full bar finishes rising and to CLOSED once it has dropped to
        /// DefaultGameHeight. Before either happens it holds the enum default, OPEN.
        /// </summary>
        public State CurrentState { get; set; }

        /// <summary>
        /// Read only in the wait state: true hides the full bar and false hides the compact bar. It
        /// is reset to null once read, so each request is acted on once.
        /// </summary>
        public bool? TextOff { get; set; }

        /// <summary>
        /// Raised by Close, _openMenu_OnClick and _closeMenu_OnClick, that is, whenever a swap
        /// between the two bars is requested.
        /// </summary>
        private TypeChange _onTypeChange;

        /// <summary>
        /// Raised by OpenMenu on the frame where the full bar's rise is clamped onto its final
        /// position.
        /// </summary>
        private AnimantionCompletedEvent _onAnimationCompleted;

        public delegate void TypeChange(Object sender, EventArgs e);

        public delegate void AnimantionCompletedEvent(Object sender, EventArgs e);

        public enum State { OPEN, CLOSED };

        /// <summary>
        /// open and close move the full bar, while openTiny and closeTiny move the compact bar.
        /// close is followed by openTiny and closeTiny by open, so hiding one bar always brings up
        /// the other.
        /// </summary>
        public enum MenuStates { open, close, wait, openTiny, closeTiny };
        #endregion

        /// <summary>
        /// The accessors combine handlers into the private delegate field, which the class invokes
        /// directly after a null check.
        /// </summary>
        public event TypeChange OnTypeChange
        {
            add { _onTypeChange += value; }
            remove { _onTypeChange -= value; }
        }

        public event AnimantionCompletedEvent AnimationCompleted
        {
            add { _onAnimationCompleted += value; }
            remove { _onAnimationCompleted -= value; }
        }

        #region Methods

        /// <summary>
        /// Creates every sprite at its start position and adds it to Sprites. On mobile the full
        /// strip starts one strip height below DefaultGameHeight and the compact items start at or
        /// just below it. The direct cast throws InvalidCastException unless Controller.Instance is
        /// a BookController.
        /// </summary>
        public NavigationControl(PageContainerScene parent)
        {
            var controller = (BookController)Controller.Instance;

            _parent = parent;


            // Mobile sizes and positions depend on controller.IsPortrait, which is read here and
            // in ResetPositions.
            if(deviceType==DeviceType.MOBILE)
            {
                _shortMenu = new Sprite("02-999-03-044", this);
                _shortMenu.Width = 280;
                _shortMenu.Height = 85;
                _shortMenu.IsVisible = true;
                _shortMenu.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _shortMenu.Width) / 2, GameConstants.DefaultGameHeight, 9);
                Sprites.Add(_shortMenu);

                _backText = new Sprite("02-999-03-054", this);
                if (!controller.IsPortrait)
                {
                    _backText.Width = 1251;
                    _backText.Height = 200;

                    // OpenMenu stops the strip at DefaultGameHeight − Height, so it rises 2 ×
                    // Height. In landscape that is 400 units, about one second at VARIATION 400.
                    _backText.CurrentPosition = new Vector2D(15, GameConstants.DefaultGameHeight + _backText.Height);

                }
                else
                {
                    _backText.Width = 768;
                    _backText.Height = 207;
                    _backText.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight + _backText.Height);

                }
                Sprites.Add(_backText);


                _openMenu = new Sprite("02-999-03-068", this);
                if (!controller.IsPortrait)
                {
                    _openMenu.Width = 59;
                    _openMenu.Height = 59;
                    _openMenu.CurrentPosition = new Vector2D(653, GameConstants.DefaultGameHeight + 20, 11);

                }
                else
                {
                    _openMenu.Width = 47;
                    _openMenu.Height = 52;
                    _openMenu.CurrentPosition = new Vector2D(419, GameConstants.DefaultGameHeight + 20, 11);
                }
                _openMenu.IsVisible = true;
                _openMenu.OnClick += new Sprite.ClickEvent(_openMenu_OnClick);
                Sprites.Add(_openMenu);



                _closeMenu = new Sprite("02-999-03-069", this);
                if (!controller.IsPortrait)
                {
                    _closeMenu.Width = 59;
                    _closeMenu.Height = 59;
                    _closeMenu.CurrentPosition = new Vector2D(1193, 1032, 11);
                }
                else
                {
                    _closeMenu.Width = 47;
                    _closeMenu.Height = 52;
                    // 2 × _backText.Height (414 in portrait) is exactly how far the full bar
                    // rises, so this button ends the opening at y 856. The portrait speech button
                    // and arrows follow the same rule and end at 856 and 942.
                    _closeMenu.CurrentPosition = new Vector2D(705, 856 + (_backText.Height * 2), 11);
                }
                _closeMenu.OnClick += new Sprite.ClickEvent(_closeMenu_OnClick);
                Sprites.Add(_closeMenu);

                _speakOnOffTiny = new Sprite("02-999-03-071", this);
                // Resources[0] is the key shown while speech plays and the added key is shown
                // while it is muted. Update and _speakOnOff_OnClick switch between them by key.
                _speakOnOffTiny.Resources.Add("02-999-03-070");
                if (!controller.IsPortrait)
                {
                    _speakOnOffTiny.Width = 57;
                    _speakOnOffTiny.Height = 57;
                    _speakOnOffTiny.CurrentPosition = new Vector2D(575, GameConstants.DefaultGameHeight + 20, 11);
                }
                else
                {
                    _speakOnOffTiny.Width = 50;
                    _speakOnOffTiny.Height = 38;
                    _speakOnOffTiny.CurrentPosition = new Vector2D(335, GameConstants.DefaultGameHeight + 20, 11);
                }

                _speakOnOffTiny.OnClick += new Sprite.ClickEvent(_speakOnOff_OnClick);
                Sprites.Add(_speakOnOffTiny);

                _speakOnOff = new Sprite("02-999-03-071", this);
                _speakOnOff.Resources.Add("02-999-03-070");
                if (!controller.IsPortrait)
                {
                    _speakOnOff.Width = 57;
                    _speakOnOff.Height = 57;
                    _speakOnOff.IsVisible = true;
                    _speakOnOff.CurrentPosition = new Vector2D(32, 1032, 11);
                }
                else
                {
                    _speakOnOff.Width = 50;
                    _speakOnOff.Height = 38;
                    _speakOnOff.IsVisible = true;
                    _speakOnOff.CurrentPosition = new Vector2D(17, 856 + (_backText.Height * 2), 11);
                }

                // This button toggles on release while _speakOnOffTiny toggles on click. Both run
                // the same handler.
                _speakOnOff.OnRelease += new Sprite.ReleaseEvent(_speakOnOff_OnClick);
                Sprites.Add(_speakOnOff);

                _previousPage = new Sprite("02-999-03-067-001", this);
                // The added key is the one Update assigns to mark the arrow disabled, and the
                // click handlers compare against it.
                _previousPage.Resources.Add("02-999-03-067-002");
                if (!controller.IsPortrait)
                {
                    _previousPage.Width = 32;
                    _previousPage.Height = 69;
                    _previousPage.CurrentPosition = new Vector2D(40, 1125, 11);
                }
                else
                {
                    _previousPage.Width = 32;
                    _previousPage.Height = 69;
                    _previousPage.CurrentPosition = new Vector2D(21, 942 + (_backText.Height * 2), 11);
                }
                _previousPage.Name += "p";
                _previousPage.OnClick += new Sprite.ClickEvent(_previousPage_OnClick);
                Sprites.Add(_previousPage);

                _previousPageTiny = new Sprite("02-999-03-067-001", this);
                _previousPageTiny.Resources.Add("02-999-03-067-002");
                if (!controller.IsPortrait)
                {
                    _previousPageTiny.Width = 32;
                    _previousPageTiny.Height = 69;
                    _previousPageTiny.CurrentPosition = new Vector2D(511, GameConstants.DefaultGameHeight + 15, 11);

                }
                else
                {
                    _previousPageTiny.Width = 32;
                    _previousPageTiny.Height = 69;
                    _previousPageTiny.CurrentPosition = new Vector2D(273, GameConstants.DefaultGameHeight + 15, 11);

                }
                _previousPageTiny.Name += "previous";
                _previousPageTiny.OnClick += new Sprite.ClickEvent(_previousPage_OnClick);
                _previousPageTiny.IsVisible = true;
                Sprites.Add(_previousPageTiny);

                _nextPage = new Sprite("02-999-03-067-001", this);
                _nextPage.Resources.Add("02-999-03-067-002");
                if (!controller.IsPortrait)
                {
                    _nextPage.Width = 32;
                    _nextPage.Height = 69;

                    // On iOS the arrow is flipped by a 180° rotation. Other platforms mirror it
                    // with a negative width instead.
                    if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                    {
                        _nextPage.RotationAngle = 180;
                        _nextButtonPosition = new Vector2D(1205, 1115, 11);
                        _nextPage.CurrentPosition = new Vector2D(_nextButtonPosition.X, _nextButtonPosition.Y, 11);
                        // The rotation centre (32, 69) is the sprite's bottom-right corner.
                        _nextPage.RotationCenter = new Vector2D(_nextPage.Width, _nextPage.Height);
                    }
                    else
                    {
                        _nextButtonPosition = new Vector2D(1237, 1115, 11);
                        _nextPage.CurrentPosition = new Vector2D(_nextButtonPosition.X, _nextButtonPosition.Y, 11);
                        // The negative width mirrors the arrow, and x is 32 larger than the iOS
                        // value (1237 against 1205), which is the arrow's width.
                        _nextPage.Width = -32;
                    }
                }
                else
                {
                    _nextPage.Width = 32;
                    _nextPage.Height = 69;

                    if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                    {
                        _nextPage.RotationAngle = 180;
                        _nextButtonPosition = new Vector2D(708, 942 + (_backText.Height * 2), 11);
                        _nextPage.CurrentPosition = new Vector2D(_nextButtonPosition.X, _nextButtonPosition.Y, 11);
                        _nextPage.RotationCenter = new Vector2D(_nextPage.Width, _nextPage.Height);
                    }
                    else
                    {
                        // Same mirroring as landscape: 740 is 32 to the right of the iOS x of 708.
                        _nextButtonPosition = new Vector2D(740, 942 + (_backText.Height * 2), 11);
                        _nextPage.CurrentPosition = new Vector2D(_nextButtonPosition.X, _nextButtonPosition.Y, 11);
                        _nextPage.Width = -32;
                    }
                }
                _nextPage.OnClick += new Sprite.ClickEvent(_nextPage_OnClick);
                Sprites.Add(_nextPage);

                _nextPageTiny = new Sprite("02-999-03-067-001", this);
                _nextPageTiny.Resources.Add("02-999-03-067-002");
                if (!controller.IsPortrait)
                {
                    _nextPageTiny.Width = 32;
                    _nextPageTiny.Height = 69;

                    if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                    {
                        _nextPageTiny.RotationAngle = 180;
                        _nextPageTiny.RotationCenter = new Vector2D(_nextPageTiny.Width, _nextPageTiny.Height);
                        _nextButtonTinyPosition = new Vector2D(741, GameConstants.DefaultGameHeight + 15, 11);
                        _nextPageTiny.CurrentPosition = new Vector2D(741, GameConstants.DefaultGameHeight + 15, 11);
                    }
                    else
                    {
                        // Compact counterpart of the mirroring: 773 against 741 on iOS, again one
                        // arrow width apart.
                        _nextButtonTinyPosition = new Vector2D(773, GameConstants.DefaultGameHeight + 15, 11);
                        _nextPageTiny.CurrentPosition = new Vector2D(_nextButtonTinyPosition.X, _nextButtonTinyPosition.Y, 11);
                        _nextPageTiny.Width = -32;
                    }
                }
                else
                {

                    _nextPageTiny.Width = 32;
                    _nextPageTiny.Height = 69;

                    if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                    {
                        _nextPageTiny.RotationAngle = 180;
                        _nextPageTiny.RotationCenter = new Vector2D(_nextPageTiny.Width, _nextPageTiny.Height);
                        _nextButtonTinyPosition = new Vector2D(481, GameConstants.DefaultGameHeight + 15, 11);
                        _nextPageTiny.CurrentPosition = new Vector2D(481, GameConstants.DefaultGameHeight + 15, 11);
                    }
                    else
                    {
                        _nextButtonTinyPosition = new Vector2D(513, GameConstants.DefaultGameHeight + 15, 11);
                        _nextPageTiny.CurrentPosition = new Vector2D(_nextButtonTinyPosition.X, _nextButtonTinyPosition.Y, 11);
                        _nextPageTiny.Width = -32;
                    }

                }
                _nextPageTiny.OnClick += new Sprite.ClickEvent(_nextPage_OnClick);
                _nextPageTiny.IsVisible = true;
                Sprites.Add(_nextPageTiny);
            }
            else
            {

                // This layout has no open, close or speech sprites. Its strip starts already at
                // DefaultGameHeight − Height, so the first OpenMenu call moves nothing and goes
                // straight to wait with CurrentState OPEN.
                _shortMenu = new Sprite("02-999-03-044", this);
                _shortMenu.Width = 114;
                _shortMenu.Height = 93;
                _shortMenu.IsVisible = true;
                _shortMenu.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _shortMenu.Width) / 2, GameConstants.DefaultGameHeight, 9);
                Sprites.Add(_shortMenu);

                _backText = new Sprite("02-999-03-054", this);
                _backText.Width = 960;
                _backText.Height = 115;
                _backText.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight - _backText.Height);
                Sprites.Add(_backText);


                _previousPage = new Sprite("02-999-03-067", this);
                _previousPage.Resources.Add("02-999-03-067-002");
                _previousPage.Width = 37;
                _previousPage.Height = 83;
                _previousPage.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight - _previousPage.Height - 15, 11);
                _previousPage.Name += "p";
                _previousPage.OnClick += new Sprite.ClickEvent(_previousPage_OnClick);
                Sprites.Add(_previousPage);

                _nextPage = new Sprite("02-999-03-067", this);
                _nextPage.Resources.Add("02-999-03-067-002");
                _nextPage.Width = 37;
                _nextPage.Height = 83;
                _nextPage.RotationAngle = 180;
                // This arrow rotates about its own centre, while the mobile iOS arrows rotate
                // about their bottom-right corner.
                _nextPage.RotationCenter = new Vector2D(_nextPage.Width / 2, _nextPage.Height / 2);
                _nextPage.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth - _nextPage.Width, GameConstants.DefaultGameHeight - _nextPage.Height - 15, 11); ;
                _nextPage.OnClick += new Sprite.ClickEvent(_nextPage_OnClick);
                Sprites.Add(_nextPage);


                _nextPageTiny = new Sprite("02-999-03-067", this);
                _nextPageTiny.Resources.Add("02-999-03-15-002");
                _nextPageTiny.Width = 37;
                _nextPageTiny.Height = 83;
                _nextPageTiny.RotationAngle = 180;
                _nextPageTiny.RotationCenter = new Vector2D(_nextPageTiny.Width, _nextPageTiny.Height);
                // The compact next arrow sits left of the screen centre and the previous arrow
                // right of it, each 10 units from the middle.
                _nextPageTiny.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - _nextPageTiny.Width - 10, GameConstants.DefaultGameHeight + 10, 11);
                _nextPageTiny.OnClick += new Sprite.ClickEvent(_nextPage_OnClick);
                _nextPageTiny.IsVisible = true;
                Sprites.Add(_nextPageTiny);

                _previousPageTiny = new Sprite("02-999-03-067", this);
                _previousPageTiny.Resources.Add("02-999-03-15-002");
                _previousPageTiny.Width = 37;
                _previousPageTiny.Height = 83;
                _previousPageTiny.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 + 10, GameConstants.DefaultGameHeight + 10, 11);
                _previousPageTiny.Name += "previous";
                _previousPageTiny.OnClick += new Sprite.ClickEvent(_previousPage_OnClick);
                _previousPageTiny.IsVisible = true;
                Sprites.Add(_previousPageTiny);

            }
            // The first Updates raise the full bar.
            _menuStates = MenuStates.open;
        }

        /// <summary>
        /// Raises TypeChange before switching state. The next Update starts lowering the full bar,
        /// and when it is out of view the compact bar rises.
        /// </summary>
        public void Close()
        {
            if (_onTypeChange != null) _onTypeChange(this, new EventArgs());
            _menuStates = MenuStates.close;
        }

        /// <summary>
        /// Per-frame order: base update, next-arrow visibility, arrow enable state, pending TextOff
        /// request, one animation step, then the speech icons.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // The direct cast throws InvalidCastException if the active scene is not a
            // PageContainerScene. The next arrow is hidden whenever that scene has no
            // NextPageScene.
            var parentScene = (PageContainerScene)Controller.Instance.ActiveScene;

            if (parentScene.NextPageScene == null)
                _nextPage.IsVisible = false;
            else
                _nextPage.IsVisible = true;


            var controller = (BookController)Controller.Instance;

            // Pages below 2 disable both previous arrows, so on CurrentPage 1 the previous clicks
            // do nothing. Both next arrows are enabled.
            if (_parent.CurrentPage < 2)
            {
                _previousPage.CurrentResource = "02-999-03-067-002";
                _previousPageTiny.CurrentResource = "02-999-03-067-002";
                _lastPage = false;
                _nextPage.CurrentResource = _nextPage.Resources[0];
                _nextPageTiny.CurrentResource = _nextPageTiny.Resources[0];

            }
            else
            {
                _previousPage.CurrentResource = _previousPage.Resources[0];
                _previousPageTiny.CurrentResource = _previousPageTiny.Resources[0];

                // For example, with TotalPages 10 and CurrentPage 10, the first such frame calls
                // Close once, firing TypeChange and starting to hide the full bar. Later frames
                // only keep the next arrows disabled.
                if (_parent.CurrentPage >= _parent.TotalPages)
                {
                    if (!_lastPage)
                    {
                        Close();
                        _lastPage = true;
                    }
                    _nextPage.CurrentResource = "02-999-03-067-002";
                    _nextPageTiny.CurrentResource = "02-999-03-067-002";

                }
                else
                {
                    // Clearing the flag means Close runs again when the last page is reached
                    // again.
                    _lastPage = false;
                    _nextPage.CurrentResource = _nextPage.Resources[0];
                    _nextPageTiny.CurrentResource = _nextPageTiny.Resources[0];
                }
            }
            // TextOff is consulted only in wait, so a request made during a slide takes effect
            // after that slide ends.
            if (_menuStates == MenuStates.wait)
            {
                if (TextOff != null)
                {
                    if (TextOff == true)
                        _menuStates = MenuStates.close;
                    else
                        _menuStates = MenuStates.closeTiny;
                    TextOff = null;
                }

            }
            // wait has no case, so nothing moves while idle.
            switch (_menuStates)
            {
                case MenuStates.open:
                    OpenMenu(elapsed.TotalSeconds);
                    break;
                case MenuStates.close:
                    CloseMenu(elapsed.TotalSeconds);
                    break;
                case MenuStates.openTiny:
                    OpenTiny(elapsed.TotalSeconds);
                    break;
                case MenuStates.closeTiny:
                    CloseTiny(elapsed.TotalSeconds);
                    break;
            }
            // The icons are recomputed from the audio manager's mute flag every frame, so they
            // also follow mute changes made elsewhere.
            if (deviceType == DeviceType.MOBILE)
            {
                if (Device.Engine.ManagerHelper.Audio.IsSpeechMuted)
                {
                    _speakOnOff.CurrentResource = "02-999-03-070";
                    _speakOnOffTiny.CurrentResource = "02-999-03-070";
                }
                else
                {
                    _speakOnOff.CurrentResource = "02-999-03-071";
                    _speakOnOffTiny.CurrentResource = "02-999-03-071";

                }
            }





        }

        /// <summary>
        /// Starts by lowering the compact bar. CloseTiny then switches to open and the full bar
        /// rises. Unlike Close, this raises no TypeChange.
        /// </summary>
        public void Open()
        {
            _menuStates = MenuStates.closeTiny;

        }


        public void Show()
        {
            // Only visibility changes. Positions and _menuStates stay as they are.
            IsVisible = true;

        }
        public void Hide()
        {
            IsVisible = false;
            // From page 1 on it also turns off the parent's subtitles. On page 0 they are left as
            // they are.
            if (_parent.CurrentPage >= 1)
                _parent.IsShowingSubTitles = false;
        }
        /// <summary>
        /// Ignored when CurrentPage &gt;= TotalPages. Unmuting replays the parent's CurrentSpeech,
        /// and muting also stops any speech now playing.
        /// </summary>
        private void _speakOnOff_OnClick(Object sender, EventArgs e)
        {

            if (_parent.CurrentPage < _parent.TotalPages)
            {

                var parentScene = (PageContainerScene)Controller.Instance.ActiveScene;

                if (Device.Engine.ManagerHelper.Audio.IsSpeechMuted)
                {

                    Device.Engine.ManagerHelper.Audio.UnmuteSpeech();
                    Device.Engine.ManagerHelper.Audio.Play(_parent.CurrentSpeech);
                    // The icons change at once. Update sets the same keys again every frame from
                    // the mute flag.
                    _speakOnOff.CurrentResource = "02-999-03-071";
                    _speakOnOffTiny.CurrentResource = "02-999-03-071";

                }
                else
                {
                    Device.Engine.ManagerHelper.Audio.MuteSpeech();
                    Device.Engine.ManagerHelper.Audio.StopSpeech();
                    _speakOnOff.CurrentResource = "02-999-03-070";
                    _speakOnOffTiny.CurrentResource = "02-999-03-070";

                }
            }

        }


        /// <summary>
        /// Raises the full bar by VARIATION × elapsed per call. All of its sprites move by the same
        /// amount through UpdateMenuItens, so their layout relative to each other is kept.
        /// </summary>
        private void OpenMenu(double elapsed)
        {

            if (_backText.CurrentPosition.Y > GameConstants.DefaultGameHeight - _backText.Height)
            {
                double variation = -VARIATION * elapsed;
                // The comparison includes equality, so AnimationCompleted also fires when a step
                // lands exactly on the target.
                if (_backText.CurrentPosition.Y + variation <= GameConstants.DefaultGameHeight - _backText.Height)
                {
                    if (_onAnimationCompleted != null) _onAnimationCompleted(this, new EventArgs());
                    // Clamps the step to target − Y. With the strip 3 units below its target and
                    // elapsed 0.016 s, the step −6.4 would overshoot, so variation becomes −3 and
                    // the strip lands on the target exactly.
                    variation = GameConstants.DefaultGameHeight - (_backText.CurrentPosition.Y + _backText.Height);
                }

                UpdateMenuItens(variation);
            }

            else
            {
                // Reached on the call after landing. It marks the bar open and goes idle.
                CurrentState = State.OPEN;
                _menuStates = MenuStates.wait;

            }

        }


        /// <summary>
        /// Works like OpenMenu for the compact bar with target DefaultGameHeight −
        /// _shortMenu.Height, but raises no event. On mobile that is an 85-unit rise, about 0.2 s.
        /// </summary>
        private void OpenTiny(double elapsed)
        {

            if (_shortMenu.CurrentPosition.Y > GameConstants.DefaultGameHeight - _shortMenu.Height)
            {
                double variation = -VARIATION * elapsed;
                if (_shortMenu.CurrentPosition.Y + variation <= GameConstants.DefaultGameHeight - (_shortMenu.Height))
                {
                    // Same clamp: the step becomes the remaining distance, so _shortMenu ends
                    // exactly at its target.
                    variation = GameConstants.DefaultGameHeight - (_shortMenu.CurrentPosition.Y + _shortMenu.Height);
                }

                UpdateTinyMenuItens(variation);
            }

            else
            {
                _menuStates = MenuStates.wait;
            }

        }


        /// <summary>
        /// Ignored on the last page. Otherwise the compact bar is lowered first and the full bar
        /// then rises, and TypeChange is raised with the click's arguments.
        /// </summary>
        private void _openMenu_OnClick(Object sender, EventArgs e)
        {
            if (_parent.CurrentPage != _parent.TotalPages)
            {
                _menuStates = MenuStates.closeTiny;

                if (_onTypeChange != null) _onTypeChange(this, e);
            }


        }




        private void _closeMenu_OnClick(Object sender, EventArgs e)
        {

            // Starts lowering the full bar. The compact bar follows once the full bar is out of
            // view.
            _menuStates = MenuStates.close;
            if (_onTypeChange != null) _onTypeChange(this, e);

        }


        /// <summary>
        /// Does nothing on the last page or while Update shows the disabled key on the full next
        /// arrow. The compact arrow shares this handler and is gated by the full arrow's key.
        /// </summary>
        private void _nextPage_OnClick(Object sender, EventArgs e)
        {
            if (_lastPage)
                return;
            if (_nextPage.CurrentResource != "02-999-03-067-002")
                _parent.MoveToNextPage();
        }

        private void _previousPage_OnClick(Object sender, EventArgs e)
        {

            // Both previous arrows are gated by the full arrow's key, which Update keeps in step
            // with the compact one.
            if (_previousPage.CurrentResource != "02-999-03-067-002")
                _parent.MoveToPreviousPage();

        }

        /// <summary>
        /// Lowers the full bar by VARIATION × elapsed with no clamp, so the strip may end slightly
        /// below DefaultGameHeight. Once its Y reaches DefaultGameHeight it marks CLOSED and hands
        /// over to openTiny.
        /// </summary>
        private void CloseMenu(double elapsed)
        {
            if (_backText.CurrentPosition.Y < GameConstants.DefaultGameHeight)
            {
                double variation = VARIATION * elapsed;
                UpdateMenuItens(variation);
            }
            else
            {
                CurrentState = State.CLOSED;
                _menuStates = MenuStates.openTiny;
            }


        }


        /// <summary>
        /// Lowers the compact bar without a clamp. Once _shortMenu reaches DefaultGameHeight it
        /// switches to open, so the full bar rises.
        /// </summary>
        private void CloseTiny(double elapsed)
        {
            if (_shortMenu.CurrentPosition.Y < GameConstants.DefaultGameHeight)
            {
                double variation = VARIATION * elapsed;
                UpdateTinyMenuItens(variation);
            }
            else
            {
                _menuStates = MenuStates.open;
            }


        }


        /// <summary>
        /// Adds the same offset in place to the Y of every full-bar sprite. Negative values move
        /// up, positive values move down.
        /// </summary>
        private void UpdateMenuItens(double variation)
        {

            _backText.CurrentPosition.Y += variation;
            _previousPage.CurrentPosition.Y += variation;
            _nextPage.CurrentPosition.Y += variation;

            if (deviceType == DeviceType.MOBILE)
            {
                _closeMenu.CurrentPosition.Y += variation;
                _speakOnOff.CurrentPosition.Y += variation;

            }

        }

        /// <summary>
        /// Compact-bar counterpart of UpdateMenuItens. The mobile-only sprites are moved only in
        /// the mobile layout, which creates them.
        /// </summary>
        private void UpdateTinyMenuItens(double variation)
        {
            if (deviceType == DeviceType.MOBILE)
            {
                _speakOnOffTiny.CurrentPosition.Y += variation;
                _openMenu.CurrentPosition.Y += variation;
            }
            _shortMenu.CurrentPosition.Y += variation;
            _previousPageTiny.CurrentPosition.Y += variation;
            _nextPageTiny.CurrentPosition.Y += variation;
        }
        /// <summary>
        /// Shows or hides all compact-bar sprites together, with the same mobile guard.
        /// </summary>
        private void ShowTinyElements(bool visible)
        {

            if (deviceType == DeviceType.MOBILE)
            {
                _speakOnOffTiny.IsVisible = visible;
                _openMenu.IsVisible = visible;
            }
            _shortMenu.IsVisible = visible;
            _previousPageTiny.IsVisible = visible;
            _nextPageTiny.IsVisible = visible;
        }


        /// <summary>
        /// In mobile landscape this puts each sprite at a fixed position, with the full strip
        /// Height below DefaultGameHeight. In mobile portrait nothing moves. The other layout gets
        /// the constructor's positions. _menuStates is not changed, so a slide in progress
        /// continues from the new positions on the next Update.
        /// </summary>
        public void ResetPositions()
        {
            var controller = (BookController)Controller.Instance;

            if (deviceType == DeviceType.MOBILE)
            {
                if (!controller.IsPortrait)
                {

                    _shortMenu.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _shortMenu.Width) / 2, GameConstants.DefaultGameHeight, 9);
                    _speakOnOffTiny.CurrentPosition = new Vector2D(575, GameConstants.DefaultGameHeight + 20, 11);
                    _speakOnOff.CurrentPosition = new Vector2D(32, 1032, 11);
                    _openMenu.CurrentPosition = new Vector2D(653, GameConstants.DefaultGameHeight + 20, 11);
                    _closeMenu.CurrentPosition = new Vector2D(1193, 1032, 11);
                    _backText.CurrentPosition = new Vector2D(15, GameConstants.DefaultGameHeight + _backText.Height);
                    _previousPage.CurrentPosition = new Vector2D(40, 1115, 11);
                    _previousPageTiny.CurrentPosition = new Vector2D(511, GameConstants.DefaultGameHeight + 15, 11);
                    // Uses the positions saved in the constructor, so the iOS or other-platform
                    // offset chosen there is kept.
                    _nextPage.CurrentPosition = new Vector2D(_nextButtonPosition.X, _nextButtonPosition.Y, 11);
                    _nextPageTiny.CurrentPosition = new Vector2D(_nextButtonTinyPosition.X, _nextButtonTinyPosition.Y, 11);

                }

            }
            else
            {
                _shortMenu.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _shortMenu.Width) / 2, GameConstants.DefaultGameHeight, 9);
                _backText.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight - _backText.Height);
                _previousPage.CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight - _previousPage.Height - 15, 11);
                _nextPage.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth - _nextPage.Width, GameConstants.DefaultGameHeight - _nextPage.Height - 15, 11);
                _nextPageTiny.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - _nextPageTiny.Width - 10, GameConstants.DefaultGameHeight + 10, 11);
                _previousPageTiny.CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 + 10, GameConstants.DefaultGameHeight + 10, 11);

            }
        }
        #endregion

    }
}
