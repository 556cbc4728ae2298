/*
 * Builds and animates a slide-down menu overlay for a book page scene: a small option button, a
 * main bar of toggle buttons, and record, language and page-thumbnail panels. Every piece is a
 * sprite that starts at a negative Y and is slid to Y 0 when shown. Taps only change three state
 * fields, and each Update then runs one open or close step per frame, moving a panel and its
 * buttons by SPEED times the frame's seconds and clamping at the end stop. Closing a panel can
 * hand over to a queued state, so moving to another panel runs as a close followed by an open.
 * Toggles write settings through the configuration manager, and recording goes through the
 * microphone manager's asynchronous stop callbacks before the recorded voice is handed to the
 * parent scene.
 */
using System;
using System.Collections.Generic;
using Velvetra.Game.Engine.Shared;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared.Helpers;
using Position = Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    /// <summary>
    /// Landscape layouts place sprites at fixed coordinates on a 1280-wide bar, while the portrait
    /// layout computes its row of buttons from a gap, a width and a left margin. Tap handlers and
    /// Update share _generalState, _menuStates, _nextStates and the idle timer _time.
    /// </summary>
    public class MenuBar : UpdateableElement
    {
        /// <summary>
        /// Idle limit in seconds: _time accumulates elapsed.TotalSeconds while a panel sits fully
        /// open, and once it exceeds 30 the panel starts closing on its own.
        /// </summary>
        private const int _timeToClose = 30;
        /// <summary>
        /// Slide speed in position units per second; at 60 updates a second one frame moves about
        /// 6.67 units, so a 157-high bar needs about 157 / 400 = 0.39 s to travel in.
        /// </summary>
        private const double SPEED = 400;

        /// <summary>
        /// Names which animation Update runs; _generalState decides whether the open or the close
        /// branch of Update's switch reads it.
        /// </summary>
        public MenuStates _menuStates { get; set; }
        /// <summary>
        /// Queued state taken over when a close animation finishes; WAIT means nothing is queued,
        /// and the main-bar and navigation close routines then fall back to showing the option
        /// button.
        /// </summary>
        private MenuStates _nextStates;
        /// <summary>
        /// OPEN runs the open animation named by _menuStates, CLOSE runs the close one, and WAIT
        /// does nothing; WAIT is reached once the option button is fully down.
        /// </summary>
        private GeneralState _generalState;

        /// <summary>
        /// Read as guards by the arrow handlers, which clear them; each arrow pages the thumbnails
        /// only while the other flag is false.
        /// </summary>
        private bool _lookLeft;
        private bool _lookRight;
        /// <summary>
        /// Set by a press on the overlay or by a tap on the page mask and cleared on release; Drag
        /// scrolls the thumbnails only while it is set.
        /// </summary>
        private bool _isDragging;

        private PageContainerScene _parent;

        private Sprite _optionsMenu;
        private Sprite _menuBar;
        private LocalizedSprite _record;
        private LocalizedSprite _readOnOff;
        private LocalizedSprite _tips;
        private LocalizedSprite _txtOnOff;
        private LocalizedSprite _soundOnOff;
        private LocalizedSprite _moreBooks;
        private LocalizedSprite _pages;
        private LocalizedSprite _startStopRecorging;
        private LocalizedSprite _useMyRecording;
        private LocalizedSprite _languages;
        private Sprite _recordMenu;
        private Sprite _languageMenu;
        private Sprite _english;
        private Sprite _portuguese;
        private Sprite _pagesMask;
        private Sprite _leftNav;
        private Sprite _rightNav;
        private Sprite _navigationMenu;
        /// <summary>
        /// Scroll bounds for dragging: the first thumbnail may not pass X 45 going right, and the
        /// last may not pass X 929 going left.
        /// </summary>
        private double _leftLimit;
        private double _rightLimit;
        /// <summary>
        /// Idle timer in seconds for open panels; taps, drags and an ongoing recording put it back
        /// to 0.
        /// </summary>
        private double _time;

        /// <summary>
        /// One sprite per page of the parent scene, in page order, so a sprite's index in this list
        /// equals its AdIndex.
        /// </summary>
        public List<Sprite> _thumbs { get; set; }

        /// <summary>
        /// Press position stored by Click; Release and Drag measure horizontal movement against it.
        /// </summary>
        private Position.Vector2D initial;

        public bool HasMoviment { get; set; }

        public bool? TextOff { get; set; }

        public delegate void SpeechOptionChange(EventArgs e);
        public event SpeechOptionChange OnSpeechOptionChange;

        public delegate void SubsOptionChange(EventArgs e);
        /// <summary>
        /// Raised by the text toggle with the tap's EventArgs; the menu does not change subtitles
        /// itself, and its text icon follows _parent.IsShowingSubTitles in Update.
        /// </summary>
        public event SubsOptionChange OnSubsOptionChage;

        #region Variáveis de gravação
        /// <summary>
        /// True between the start and the stop of a recording; while it is set, Update holds _time
        /// at 0 so an open panel cannot time out, and the use-my-recording toggle ignores taps.
        /// </summary>
        private bool isRecording;
        /// <summary>
        /// Base name of the last finished recording, built as "VoiceVolume" + chapter + "Page" +
        /// page; FileManager_OnSaveFileCompleted hands it to the parent's ChangeSpeech.
        /// </summary>
        private string RecordFileName = "";
        #endregion

        /// <summary>
        /// Selects the layout in the landscape branch of the constructor and the matching
        /// coordinates in ResetPositions; it starts at 1.
        /// </summary>
        private int _deviceType = 1;

        /// <summary>
        /// Creates every sprite, sizes it, places it at its hidden start position, wires its tap
        /// handler and adds it to Sprites, then starts the state machine on the option button. The
        /// order of Sprites.Add calls matters for taps: Release scans Sprites from the end, so
        /// where two visible sprites overlap the later-added one receives the click.
        /// </summary>
        public MenuBar(PageContainerScene parent)
        {
            _parent = parent;
            _time = 0d;
            // A disabled microphone shows a message through this handler, and closing that message
            // resets the record button.
            ManagerHelper.Microphone.OnMicrophoneDisabledError += new MicrophoneDisableError(MicrophoneManager_OnMicrophoneDisabledError);
            BookController controller = (BookController)Controller.Instance;
            // Lets Click set the base element's IsDragging flag on each press.
            CanDrag = true;

            // Landscape layouts are built in this branch; the portrait branch further down lays
            // out a 768-wide overlay.
            if (!controller.IsPortrait)
            {

                if(_deviceType == 1)
                {
                    // Option button, hidden at Y -80 (minus its own height); OpenOptionMenuButton
                    // brings it down to Y 0 at start-up.
                    _optionsMenu = new Sprite("02-999-03-055", this);
                    _optionsMenu.Width = 312;
                    _optionsMenu.Height = 80;
                    _optionsMenu.CurrentPosition = new Position.Vector2D(462, -_optionsMenu.Height, 10);
                    _optionsMenu.OnClick += _optionMenu_OnClick;
                    Sprites.Add(_optionsMenu);

                    // Main bar background; tapping it closes the main menu. OpenMenu and CloseMenu
                    // test this sprite's Y, and every main-menu button moves by the same step, so
                    // each keeps its offset from the bar.
                    _menuBar = new Sprite("02-999-03-056", this);
                    _menuBar.Width = 1280;
                    _menuBar.Height = 157;
                    _menuBar.OnClick += _menuBar_OnClick;
                    _menuBar.CurrentPosition = new Position.Vector2D(0, -_menuBar.Height, 10);
                    Sprites.Add(_menuBar);

                    // Mask over the thumbnail strip; tapping it arms dragging. It moves with the
                    // navigation panel in UpdateNavigationItens.
                    _pagesMask = new Sprite("02-999-03-078", this);
                    _pagesMask.Width = 1280;
                    _pagesMask.Height = 204;
                    _pagesMask.OnClick += _pagesMask_OnClick;
                    _pagesMask.CurrentPosition = new Position.Vector2D(0, -_pagesMask.Height, 14);
                    Sprites.Add(_pagesMask);

                    // Two images are registered for each culture; Update switches CurrentResource
                    // every frame between the localized ReadOn and ReadOff resources according to
                    // whether speech is muted.
                    _readOnOff = new LocalizedSprite(this);
                    _readOnOff.AddResource("pt-BR", "02-999-03-028");
                    _readOnOff.AddResource("pt-BR", "02-999-03-027");
                    _readOnOff.AddResource("en-US", "02-999-03-010");
                    _readOnOff.AddResource("en-US", "02-999-03-009");
                    _readOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.ReadOn);
                    _readOnOff.Width = 150;
                    _readOnOff.Height = 107;
                    // Starts at Y -150 while the bar starts at -157, so after OpenMenu shifts
                    // everything by 157 this button ends at Y 7, inside the bar.
                    _readOnOff.CurrentPosition = new Position.Vector2D(808, -150, 11);
                    _readOnOff.OnClick += _readOnOff_OnClick;
                    Sprites.Add(_readOnOff);

                    _tips = new LocalizedSprite(this);
                    _tips.AddResource("pt-BR", "02-999-03-076");
                    _tips.AddResource("en-US", "02-999-03-007");
                    // Set straight to the first registered name; unlike the toggles, Update never
                    // reassigns this image.
                    _tips.CurrentResource = "02-999-03-076";
                    _tips.Width = 150;
                    _tips.Height = 107;
                    _tips.CurrentPosition = new Position.Vector2D(372, -150, 11);
                    _tips.OnClick += _tips_OnClick;
                    Sprites.Add(_tips);

                    // Opens the record panel through a close of the main bar followed by an open
                    // of the record panel.
                    _record = new LocalizedSprite(this);
                    _record.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Record, "pt-BR"));
                    _record.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Record, "en-US"));
                    _record.Width = 150;
                    _record.Height = 107;
                    _record.OnClick += _record_OnClick;
                    _record.CurrentPosition = new Position.Vector2D(515, -150, 11);
                    Sprites.Add(_record);

                    // This button exists only in this layout, which is why UpdateMenuItens checks
                    // it for null before moving it.
                    _languages = new LocalizedSprite(this);
                    _languages.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Language, "pt-BR"));
                    _languages.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Language, "en-US"));
                    _languages.Width = 150;
                    _languages.Height = 107;
                    _languages.OnClick += _openLanguagesMenu_OnClick;
                    _languages.CurrentPosition = new Position.Vector2D(653, -150, 11);
                    Sprites.Add(_languages);

                    // Its tap raises OnSubsOptionChage; the image shown is chosen in Update from
                    // the parent's subtitle state.
                    _txtOnOff = new LocalizedSprite(this);
                    _txtOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn, "pt-BR"));
                    _txtOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff, "pt-BR"));
                    _txtOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn, "en-US"));
                    _txtOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff, "en-US"));
                    _txtOnOff.Width = 150;
                    _txtOnOff.Height = 107;
                    _txtOnOff.OnClick += _txtOnOff_OnClick;
                    _txtOnOff.CurrentPosition = new Position.Vector2D(976, -150, 11);
                    Sprites.Add(_txtOnOff);

                    _soundOnOff = new LocalizedSprite(this);
                    _soundOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn, "pt-BR"));
                    _soundOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff, "pt-BR"));
                    _soundOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn, "en-US"));
                    _soundOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff, "en-US"));
                    _soundOnOff.Width = 150;
                    _soundOnOff.Height = 107;
                    _soundOnOff.OnClick += _soundOnOff_OnClick;
                    _soundOnOff.CurrentPosition = new Position.Vector2D(1118, -150, 11);
                    Sprites.Add(_soundOnOff);

                    // Record panel, centred horizontally at X (DefaultGameWidth - 815) / 2 and
                    // hidden at Y -171; tapping it closes the panel.
                    _recordMenu = new Sprite("02-999-03-029", this);
                    _recordMenu.Width = 815;
                    _recordMenu.Height = 171;
                    _recordMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _recordMenu.Width) / 2, -_recordMenu.Height, 10);
                    _recordMenu.OnClick += _recordMenuOpen_OnClick;
                    Sprites.Add(_recordMenu);

                    // Record start/stop button; its current image doubles as the state checked by
                    // _startRecorging_OnClick, which compares it with the localized StartRecord
                    // resource.
                    _startStopRecorging = new LocalizedSprite(this);
                    _startStopRecorging.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord, "pt-BR"));
                    _startStopRecorging.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord, "pt-BR"));
                    _startStopRecorging.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord, "en-US"));
                    _startStopRecorging.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord, "en-US"));
                    _startStopRecorging.Width = 198;
                    _startStopRecorging.Height = 110;
                    _startStopRecorging.CurrentPosition = new Position.Vector2D(325, -160, 11);
                    _startStopRecorging.OnClick += _startRecorging_OnClick;
                    Sprites.Add(_startStopRecorging);

                    // Toggles playing the user's own recording in place of the book's speech; it
                    // is hidden while a recording runs.
                    _useMyRecording = new LocalizedSprite(this);
                    _useMyRecording.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, "pt-BR"));
                    _useMyRecording.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, "pt-BR"));
                    _useMyRecording.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, "en-US"));
                    _useMyRecording.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, "en-US"));
                    _useMyRecording.Width = 198;
                    _useMyRecording.Height = 110;
                    _useMyRecording.CurrentPosition = new Position.Vector2D(760, -160, 11);
                    _useMyRecording.OnClick += _useMyRecording_OnClick;
                    Sprites.Add(_useMyRecording);

                    // Leaves the book through MoveToPage(-1) in _moreBooks_OnClick.
                    _moreBooks = new LocalizedSprite(this);
                    _moreBooks.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.MoreBooks, "pt-BR"));
                    _moreBooks.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.MoreBooks, "en-US"));
                    _moreBooks.Width = 173;
                    _moreBooks.Height = 107;
                    _moreBooks.CurrentPosition = new Position.Vector2D(28, -150, 11);
                    _moreBooks.OnClick += _moreBooks_OnClick;
                    Sprites.Add(_moreBooks);

                    // Opens the page navigation panel.
                    _pages = new LocalizedSprite(this);
                    _pages.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Pages, "pt-BR"));
                    _pages.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Pages, "en-US"));
                    _pages.Width = 150;
                    _pages.Height = 107;
                    _pages.OnClick += _openNavMenu_OnClick;
                    _pages.CurrentPosition = new Position.Vector2D(217, -150, 11);
                    Sprites.Add(_pages);

                    // Language panel, centred the same way as the record panel and hidden at minus
                    // its height.
                    _languageMenu = new Sprite("02-999-03-073", this);
                    _languageMenu.Width = 561;
                    _languageMenu.Height = 171;
                    _languageMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _languageMenu.Width) / 2, -_languageMenu.Height, 10);
                    _languageMenu.OnClick += _languageMenu_OnClick;
                    Sprites.Add(_languageMenu);

                    // Each language button switches the app language, reloads the scene and saves
                    // the choice to the configuration file.
                    _portuguese = new Sprite("02-999-03-075", this);
                    _portuguese.CurrentPosition = new Position.Vector2D(472, -160, 11);
                    _portuguese.Width = 153;
                    _portuguese.Height = 113;
                    _portuguese.OnClick += _portuguese_OnClick;
                    Sprites.Add(_portuguese);

                    _english = new Sprite("02-999-03-074", this);
                    _english.CurrentPosition = new Position.Vector2D(650, -160, 11);
                    _english.Width = 153;
                    _english.Height = 113;
                    _english.OnClick += _english_OnClick;
                    Sprites.Add(_english);

                    // Navigation panel background; tapping it closes the panel and queues the
                    // option button.
                    _navigationMenu = new Sprite("02-999-03-043", this);
                    _navigationMenu.Width = 1280;
                    _navigationMenu.Height = 204;
                    _navigationMenu.OnClick += _closeNavigationMenu_OnClick;
                    _navigationMenu.CurrentPosition = new Position.Vector2D(0, -_navigationMenu.Height, 11);
                    Sprites.Add(_navigationMenu);

                    _thumbs = new List<Sprite>();
                    // One thumbnail per page; with no pages the list stays empty.
                    for (var i = 0; i < _parent.TotalPages; i++)
                    {
                        Sprite sprite;

                        // On iOS thumbnails are loaded from a folder named after the chapter;
                        // other platforms use the bare resource name.
                        if(EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                        {
                            // For page i the name ends in "-0" plus i padded to two digits, e.g. i
                            // 3 gives "-0" + "03" and i 12 gives "-0" + "12".
                            sprite = new Sprite(_parent.Chapter + "/02-999-03-045-0" + (i < 10 ? "0" + i : "" + i), this);
                        }
                        else
                        {
                            sprite = new Sprite("02-999-03-045-0" + (i < 10 ? "0" + i : "" + i), this);
                        }
                        
                        sprite.Width = 216;
                        sprite.Height = 135;
                        // Stores the zero-based page index; sprite_OnClick adds 1 to get the page
                        // to open.
                        sprite.AdIndex = i;
                        sprite.OnClick += sprite_OnClick;
                        // X is 45 + 236 i, so pages 0, 1 and 2 sit at 45, 281 and 517; every
                        // thumbnail starts at Y -190 and moves down with the panel.
                        sprite.CurrentPosition = new Position.Vector2D(45 + (20 + sprite.Width) * i, -190, 13);
                        Sprites.Add(sprite);
                        _thumbs.Add(sprite);
                    }

                    // Drag bounds matching the first thumbnail's start X of 45.
                    _leftLimit = 45;
                    _rightLimit = 929;

                    _leftNav = new Sprite("02-999-03-041", this);
                    // Adds a second image to the arrow's resource list next to the one given in
                    // the constructor.
                    _leftNav.Resources.Add("02-999-03-042");
                    _leftNav.Width = 34;
                    _leftNav.Height = 67;
                    _leftNav.CurrentPosition = new Position.Vector2D(0, -160, 15);
                    _leftNav.OnClick += _leftNav_OnClick;
                    Sprites.Add(_leftNav);

                    _rightNav = new Sprite("02-999-03-041", this);
                    _rightNav.Resources.Add("02-999-03-042");
                    _rightNav.Width = 34;
                    _rightNav.Height = 67;

                    // iOS turns the right arrow 180 degrees around the point (34, 67); other
                    // platforms give it Width -34 at X 1270 instead of a rotation.
                    if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                    {
                        _rightNav.CurrentPosition = new Position.Vector2D(1236, -160, 15);
                        _rightNav.RotationCenter = new Position.Vector2D(_rightNav.Width, _rightNav.Height);
                        _rightNav.RotationAngle = 180;
                    }
                    else
                    {
                        _rightNav.Width = -34;
                        _rightNav.CurrentPosition = new Position.Vector2D(1270, -160, 15);
                    }

                    // Both arrows are added after the thumbnails and the mask, so Release's
                    // back-to-front scan reaches them first.
                    _rightNav.OnClick += _rightNav_OnClick;
                    Sprites.Add(_rightNav);
                }
                else
                {
                    _optionsMenu = new Sprite("02-999-03-055", this);
                    _optionsMenu.Width = 284;
                    _optionsMenu.Height = 77;
                    _optionsMenu.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - _optionsMenu.Width / 2, -_optionsMenu.Height, 10);
                    _optionsMenu.OnClick += _optionMenu_OnClick;
                    Sprites.Add(_optionsMenu);

                    _menuBar = new Sprite("02-999-03-056", this);
                    _menuBar.Width = 960;
                    _menuBar.Height = 412;
                    _menuBar.OnClick += _menuBar_OnClick;
                    _menuBar.CurrentPosition = new Position.Vector2D(0, -_menuBar.Height, 10);
                    Sprites.Add(_menuBar);

                    _moreBooks = new LocalizedSprite(this);
                    _moreBooks.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.MoreBooks, "pt-BR"));
                    _moreBooks.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.MoreBooks, "en-US"));
                    _moreBooks.Width = 238;
                    _moreBooks.Height = 147;
                    _moreBooks.CurrentPosition = new Position.Vector2D(18, -400, 11);
                    _moreBooks.OnClick += _moreBooks_OnClick;
                    Sprites.Add(_moreBooks);

                    _pages = new LocalizedSprite(this);
                    _pages.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Pages, "pt-BR"));
                    _pages.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Pages, "en-US"));
                    _pages.Width = 209;
                    _pages.Height = 150;
                    _pages.OnClick += _openNavMenu_OnClick;
                    _pages.CurrentPosition = new Position.Vector2D(282, -400, 11);
                    Sprites.Add(_pages);

                    _tips = new LocalizedSprite(this);
                    _tips.AddResource("pt-BR", "02-999-03-076");
                    _tips.AddResource("en-US", "02-999-03-007");
                    _tips.CurrentResource = "02-999-03-076";
                    _tips.Width = 203;
                    _tips.Height = 145;
                    _tips.CurrentPosition = new Position.Vector2D(502, -400, 11);
                    _tips.OnClick += _tips_OnClick;
                    Sprites.Add(_tips);

                    _record = new LocalizedSprite(this);
                    _record.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Record, "pt-BR"));
                    _record.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Record, "en-US"));
                    _record.Width = 198;
                    _record.Height = 141;
                    _record.OnClick += _record_OnClick;
                    _record.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth - _record.Width - 18, -400, 11);
                    Sprites.Add(_record);

                    _soundOnOff = new LocalizedSprite(this);
                    _soundOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn, "pt-BR"));
                    _soundOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff, "pt-BR"));
                    _soundOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn, "en-US"));
                    _soundOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff, "en-US"));
                    _soundOnOff.Width = 198;
                    _soundOnOff.Height = 142;
                    _soundOnOff.OnClick += _soundOnOff_OnClick;
                    _soundOnOff.CurrentPosition = new Position.Vector2D(282, -200, 11);
                    Sprites.Add(_soundOnOff);

                    _txtOnOff = new LocalizedSprite(this);
                    _txtOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn, "pt-BR"));
                    _txtOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff, "pt-BR"));
                    _txtOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn, "en-US"));
                    _txtOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff, "en-US"));
                    _txtOnOff.Width = 203;
                    _txtOnOff.Height = 145;
                    _txtOnOff.OnClick += _txtOnOff_OnClick;
                    _txtOnOff.CurrentPosition = new Position.Vector2D(502, -200, 11);
                    Sprites.Add(_txtOnOff);

                    _readOnOff = new LocalizedSprite(this);
                    _readOnOff.AddResource("pt-BR", "02-999-03-028");
                    _readOnOff.AddResource("pt-BR", "02-999-03-027");
                    _readOnOff.AddResource("en-US", "02-999-03-010");
                    _readOnOff.AddResource("en-US", "02-999-03-009");
                    _readOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.ReadOn);
                    _readOnOff.Width = 227;
                    _readOnOff.Height = 140;
                    _readOnOff.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth - _readOnOff.Width - 18, -200, 11);
                    _readOnOff.OnClick += _readOnOff_OnClick;
                    Sprites.Add(_readOnOff);

                    _recordMenu = new Sprite("02-999-03-029", this);
                    _recordMenu.Width = 960;
                    _recordMenu.Height = 264;
                    _recordMenu.CurrentPosition = new Position.Vector2D(0, -_recordMenu.Height, 10);
                    _recordMenu.OnClick += _recordMenuOpen_OnClick;
                    Sprites.Add(_recordMenu);

                    _startStopRecorging = new LocalizedSprite(this);
                    _startStopRecorging.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord, "pt-BR"));
                    _startStopRecorging.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord, "pt-BR"));
                    _startStopRecorging.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord, "en-US"));
                    _startStopRecorging.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord, "en-US"));
                    _startStopRecorging.Width = 307;
                    _startStopRecorging.Height = 167;
                    _startStopRecorging.CurrentPosition = new Position.Vector2D(20, -220, 11);
                    _startStopRecorging.OnClick += _startRecorging_OnClick;
                    Sprites.Add(_startStopRecorging);

                    _useMyRecording = new LocalizedSprite(this);
                    _useMyRecording.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, "pt-BR"));
                    _useMyRecording.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, "pt-BR"));
                    _useMyRecording.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, "en-US"));
                    _useMyRecording.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, "en-US"));
                    _useMyRecording.Width = 347;
                    _useMyRecording.Height = 168;
                    _useMyRecording.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth - _useMyRecording.Width - 20, -220, 11);
                    _useMyRecording.OnClick += _useMyRecording_OnClick;
                    Sprites.Add(_useMyRecording);

                    _languageMenu = new Sprite("02-999-03-073", this);
                    _languageMenu.Width = 597;
                    _languageMenu.Height = 216;
                    _languageMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _languageMenu.Width) / 2, -_languageMenu.Height, 10);
                    _languageMenu.OnClick += _languageMenu_OnClick;
                    Sprites.Add(_languageMenu);

                    _portuguese = new Sprite("02-999-03-075", this);
                    _portuguese.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - _portuguese.Width / 2 + 10, -_portuguese.Height, 11);
                    _portuguese.Width = 206;
                    _portuguese.Height = 150;
                    _portuguese.OnClick += _portuguese_OnClick;
                    Sprites.Add(_portuguese);

                    _english = new Sprite("02-999-03-074", this);
                    _english.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - _english.Width / 2 - 10, -_english.Height, 11);
                    _english.Width = 206;
                    _english.Height = 150;
                    _english.OnClick += _english_OnClick;
                    Sprites.Add(_english);

                    _navigationMenu = new Sprite("02-999-03-043", this);
                    _navigationMenu.Width = 960;
                    _navigationMenu.Height = 320;
                    _navigationMenu.OnClick += _closeNavigationMenu_OnClick;
                    _navigationMenu.CurrentPosition = new Position.Vector2D(0, -_navigationMenu.Height, 11);
                    Sprites.Add(_navigationMenu);

                    _thumbs = new List<Sprite>();
                    for (var i = 0; i < _parent.TotalPages; i++)
                    {
                        var sprite = new Sprite(_parent.Chapter + "/02-999-03-045-0" + (i < 10 ? "0" + i : "" + i), this);
                        sprite.Width = 345;
                        sprite.Height = 216;
                        sprite.AdIndex = i;
                        sprite.OnClick += sprite_OnClick;
                        sprite.CurrentPosition = new Position.Vector2D(45 + (20 + sprite.Width) * i, -(sprite.Width + 20), 12);
                        Sprites.Add(sprite);
                        _thumbs.Add(sprite);
                    }

                    _leftLimit = 45;
                    _rightLimit = 929;

                    _leftNav = new Sprite("02-999-03-067", this);
                    _leftNav.Resources.Add("02-999-03-067-002");
                    _leftNav.Width = 34;
                    _leftNav.Height = 67;
                    _leftNav.CurrentPosition = new Position.Vector2D(0, -160, 12);
                    _leftNav.OnClick += _leftNav_OnClick;
                    Sprites.Add(_leftNav);

                    _rightNav = new Sprite("02-999-03-067", this);
                    _rightNav.Resources.Add("02-999-03-067-002");
                    _rightNav.Width = 37;
                    _rightNav.Height = 83;
                    _rightNav.CurrentPosition = new Position.Vector2D(1236, -160, 12);
                    _rightNav.RotationCenter = new Position.Vector2D(_rightNav.Width / 2, _rightNav.Height / 2);
                    _rightNav.RotationAngle = 180;
                    _rightNav.OnClick += _rightNav_OnClick;
                    Sprites.Add(_rightNav);
                }
            }
            else
            {
                // Portrait overlay of 768 by 400; seven buttons share one size of 88 by 108 and
                // sit in one row at Y -190.
                Width = 768;
                Height = 400;

                // Button k, counted from 1, gets X = left + gap k + width (k - 1) = 20 + 15k +
                // 88(k - 1), which gives 35, 138, 241 and so on, 103 apart.
                int gap = 15;
                int width = 88;
                int height = 108;
                int left = 20;
                int top = 190;

                _moreBooks = new LocalizedSprite(this);
                _moreBooks.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.MoreBooks, "pt-BR"));
                _moreBooks.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.MoreBooks, "en-US"));
                _moreBooks.Width = width;
                _moreBooks.Height = height;
                _moreBooks.CurrentPosition = new Position.Vector2D(left + gap, -top, 11);
                _moreBooks.OnClick += _moreBooks_OnClick;
                Sprites.Add(_moreBooks);

                _pages = new LocalizedSprite(this);
                _pages.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Pages, "pt-BR"));
                _pages.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Pages, "en-US"));
                _pages.Width = width;
                _pages.Height = height;
                _pages.CurrentPosition = new Position.Vector2D(left + gap * 2 + width, -top, 11);
                Sprites.Add(_pages);

                _tips = new LocalizedSprite(this);
                _tips.AddResource("pt-BR", "02-999-03-076");
                _tips.AddResource("en-US", "02-999-03-007");
                _tips.CurrentResource = "02-999-03-076";
                _tips.Width = width;
                _tips.Height = height;
                _tips.CurrentPosition = new Position.Vector2D(left + gap * 3 + width * 2, -top, 11);
                Sprites.Add(_tips);

                _record = new LocalizedSprite(this);
                _record.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.Record, "pt-BR"));
                _record.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.Record, "en-US"));
                _record.Width = width;
                _record.Height = height;
                _record.CurrentPosition = new Position.Vector2D(left + gap * 4 + width * 3, -top, 11);

                Sprites.Add(_record);

                _readOnOff = new LocalizedSprite(this);
                _readOnOff.AddResource("pt-BR", "02-999-03-028");
                _readOnOff.AddResource("pt-BR", "02-999-03-027");
                _readOnOff.AddResource("en-US", "02-999-03-010");
                _readOnOff.AddResource("en-US", "02-999-03-061");
                // Speech icon starts from the localized ReadOn resource and is then kept in step
                // with the mute state by Update.
                _readOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.ReadOn);
                _readOnOff.Width = width;
                _readOnOff.Height = height;
                _readOnOff.CurrentPosition = new Position.Vector2D(left + gap * 5 + width * 4, -top, 11);
                _readOnOff.OnClick += _readOnOff_OnClick;
                Sprites.Add(_readOnOff);

                _txtOnOff = new LocalizedSprite(this);
                _txtOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn, "pt-BR"));
                _txtOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff, "pt-BR"));
                _txtOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn, "en-US"));
                _txtOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff, "en-US"));
                _txtOnOff.Width = width;
                _txtOnOff.Height = height;
                _txtOnOff.OnClick += _txtOnOff_OnClick;
                _txtOnOff.CurrentPosition = new Position.Vector2D(left + gap * 6 + width * 5, -top, 11);
                Sprites.Add(_txtOnOff);

                _soundOnOff = new LocalizedSprite(this);
                _soundOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn, "pt-BR"));
                _soundOnOff.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff, "pt-BR"));
                _soundOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn, "en-US"));
                _soundOnOff.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff, "en-US"));
                _soundOnOff.Width = width;
                _soundOnOff.Height = height;
                _soundOnOff.OnClick += _soundOnOff_OnClick;
                _soundOnOff.CurrentPosition = new Position.Vector2D(left + gap * 7 + width * 6, -top, 11);
                Sprites.Add(_soundOnOff);

                // Option button centred with a fixed half width of 156, half of its 312 width.
                _optionsMenu = new Sprite("02-999-03-055", this);
                _optionsMenu.Width = 312;
                _optionsMenu.Height = 80;
                _optionsMenu.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - 156, -_optionsMenu.Height, 10);
                _optionsMenu.OnClick += _optionMenu_OnClick;
                Sprites.Add(_optionsMenu);

                _menuBar = new Sprite("02-999-03-056", this);
                _menuBar.Width = 768;
                _menuBar.Height = 209;
                _menuBar.OnClick += _menuBar_OnClick;
                _menuBar.CurrentPosition = new Position.Vector2D(0, -_menuBar.Height, 10);
                Sprites.Add(_menuBar);

                // Mask over the thumbnail strip, same as in landscape, armed for dragging by a
                // tap.
                _pagesMask = new Sprite("02-999-03-078", this);
                _pagesMask.Width = 768;
                _pagesMask.Height = 204;
                _pagesMask.OnClick += _pagesMask_OnClick;
                _pagesMask.CurrentPosition = new Position.Vector2D(0, -_pagesMask.Height, 14);
                Sprites.Add(_pagesMask);

                // Record, language and navigation panels below reuse the landscape sizes and
                // coordinates.
                _recordMenu = new Sprite("02-999-03-029", this);
                _recordMenu.Width = 815;
                _recordMenu.Height = 171;
                _recordMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _recordMenu.Width) / 2, -_recordMenu.Height, 10);
                _recordMenu.OnClick += _recordMenuOpen_OnClick;
                Sprites.Add(_recordMenu);

                _startStopRecorging = new LocalizedSprite(this);
                _startStopRecorging.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord, "pt-BR"));
                _startStopRecorging.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord, "pt-BR"));
                _startStopRecorging.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord, "en-US"));
                _startStopRecorging.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord, "en-US"));
                _startStopRecorging.Width = 198;
                _startStopRecorging.Height = 110;
                _startStopRecorging.CurrentPosition = new Position.Vector2D(325, -160, 11);
                _startStopRecorging.OnClick += _startRecorging_OnClick;
                Sprites.Add(_startStopRecorging);

                _useMyRecording = new LocalizedSprite(this);
                _useMyRecording.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, "pt-BR"));
                _useMyRecording.AddResource("pt-BR", GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, "pt-BR"));
                _useMyRecording.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, "en-US"));
                _useMyRecording.AddResource("en-US", GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, "en-US"));
                _useMyRecording.Width = 198;
                _useMyRecording.Height = 110;
                _useMyRecording.CurrentPosition = new Position.Vector2D(760, -160, 11);
                _useMyRecording.OnClick += _useMyRecording_OnClick;
                Sprites.Add(_useMyRecording);

                _languageMenu = new Sprite("02-999-03-073", this);
                _languageMenu.Width = 561;
                _languageMenu.Height = 171;
                _languageMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _languageMenu.Width) / 2, -_languageMenu.Height, 10);
                _languageMenu.OnClick += _languageMenu_OnClick;
                Sprites.Add(_languageMenu);

                _portuguese = new Sprite("02-999-03-075", this);
                _portuguese.CurrentPosition = new Position.Vector2D(472, -160, 11);
                _portuguese.Width = 153;
                _portuguese.Height = 113;
                _portuguese.OnClick += _portuguese_OnClick;
                Sprites.Add(_portuguese);

                _english = new Sprite("02-999-03-074", this);
                _english.CurrentPosition = new Position.Vector2D(650, -160, 11);
                _english.Width = 153;
                _english.Height = 113;
                _english.OnClick += _english_OnClick;
                Sprites.Add(_english);

                _navigationMenu = new Sprite("02-999-03-043", this);
                _navigationMenu.Width = 768;
                _navigationMenu.Height = 204;
                _navigationMenu.OnClick += _closeNavigationMenu_OnClick;
                _navigationMenu.CurrentPosition = new Position.Vector2D(0, -_navigationMenu.Height, 11);
                Sprites.Add(_navigationMenu);

                // Here thumbnails always load from the chapter folder, whatever the platform, with
                // the same 216 by 135 size and 236 step as in landscape.
                _thumbs = new List<Sprite>();
                for (var i = 0; i < _parent.TotalPages; i++)
                {
                    var sprite = new Sprite(_parent.Chapter + "/02-999-03-045-0" + (i < 10 ? "0" + i : "" + i), this);
                    sprite.Width = 216;
                    sprite.Height = 135;
                    sprite.AdIndex = i;
                    sprite.OnClick += sprite_OnClick;
                    sprite.CurrentPosition = new Position.Vector2D(45 + (20 + sprite.Width) * i, -190, 13);
                    Sprites.Add(sprite);
                    _thumbs.Add(sprite);
                }

                // Same drag bounds as the landscape layout.
                _leftLimit = 45;
                _rightLimit = 929;

                _leftNav = new Sprite("02-999-03-041", this);
                _leftNav.Resources.Add("02-999-03-042");
                _leftNav.Width = 34;
                _leftNav.Height = 67;
                _leftNav.CurrentPosition = new Position.Vector2D(0, -160, 15);
                _leftNav.OnClick += _leftNav_OnClick;
                Sprites.Add(_leftNav);

                _rightNav = new Sprite("02-999-03-041", this);
                _rightNav.Resources.Add("02-999-03-042");
                _rightNav.Width = 34;
                _rightNav.Height = 67;
                
                // Same per-platform handling of the right arrow as in landscape.
                if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                {
                    _rightNav.CurrentPosition = new Position.Vector2D(1236, -160, 15);
                    _rightNav.RotationCenter = new Position.Vector2D(_rightNav.Width, _rightNav.Height);
                    _rightNav.RotationAngle = 180;
                }
                else
                {
                    _rightNav.Width = -34;
                    _rightNav.CurrentPosition = new Position.Vector2D(1270, -160, 15);
                }
                

                _rightNav.OnClick += _rightNav_OnClick;
                Sprites.Add(_rightNav);
            }

            // Starting state: slide the option button in, with nothing queued.
            _generalState = GeneralState.OPEN;
            _menuStates = MenuStates.OPEN_OPTION_MENU;
            _nextStates = MenuStates.WAIT;
        }

        /// <summary>
        /// Shows the localized microphone-disabled message; OnMessageBoxClosed runs when the user
        /// dismisses it.
        /// </summary>
        private void MicrophoneManager_OnMicrophoneDisabledError(object sender, EventArgs e)
        {
            MessageBox.Show(GlobalizationManager.GetLocalizedString(LocalizedString.MicrophoneDisabled), this.OnMessageBoxClosed);
        }

        /// <summary>
        /// Restores the music and speech that starting a recording mutes, and puts the record
        /// button back on its start image so the next tap starts a recording instead of stopping
        /// one.
        /// </summary>
        private void OnMessageBoxClosed(object sender, MessageBoxArgs e)
        {
            ManagerHelper.Audio.UnmuteMusic();
            ManagerHelper.Audio.UnmuteSpeech();
            _startStopRecorging.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord);
        }

        #region Eventos do Sprite

        /// <summary>
        /// Runs once per frame: the base update, one animation step chosen by _generalState and
        /// _menuStates, then a refresh of the toggle icons. Because the icons are recomputed every
        /// frame from audio and scene state, they follow changes made anywhere, not only taps on
        /// this menu.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Holds the idle timer at zero for the whole recording, so the open record panel
            // cannot close itself mid-recording.
            if (isRecording)
            {
                _time = 0;
            }
            switch (_generalState)
            {
                // Only the fully open stage of each Open* routine advances _time, so the 30 s
                // limit counts from the moment a panel stops moving.
                case GeneralState.OPEN:
                    {
                        switch (_menuStates)
                        {
                            case MenuStates.OPEN_MENU:
                                {
                                    OpenMenu(elapsed.TotalSeconds);
                                    break;
                                }

                            case MenuStates.OPEN_RECORD_MENU:
                                {
                                    OpenRecordMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.OPEN_LANGUAGE_MENU:
                                {
                                    OpenLanguageMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.OPEN_NAV_MENU:
                                {
                                    OpenNavigationMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.OPEN_OPTION_MENU:
                                {
                                    OpenOptionMenuButton(elapsed.TotalSeconds);
                                    break;
                                }
                        }
                        break;
                    }
                case GeneralState.CLOSE:
                    {
                        // Clears the idle timer on every closing frame, so the next panel starts
                        // its count from 0.
                        _time = 0;
                        switch (_menuStates)
                        {
                            case MenuStates.CLOSE_MENU:
                                {
                                    CloseMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.CLOSE_RECORD_MENU:
                                {
                                    CloseRecordMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.CLOSE_LANGUAGE_MENU:
                                {
                                    CloseLanguageMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.CLOSE_NAV_MENU:
                                {
                                    CloseNavigationMenu(elapsed.TotalSeconds);
                                    break;
                                }
                            case MenuStates.CLOSE_OPTION_MENU:
                                {
                                    CloseOptionMenuButton(elapsed.TotalSeconds);
                                    break;
                                }
                        }
                        break;
                    }
                // Reached once the option button is fully shown; nothing moves until a tap changes
                // the state.
                case GeneralState.WAIT:
                    break;
            }

            // When the parent sets READ_IT_MYSELF, speech is muted and stopped once and the option
            // is moved to DONE, so later frames skip this block.
            if(_parent.NavigationOption == NavigationOptions.READ_IT_MYSELF)
            {
                ManagerHelper.Audio.MuteSpeech();
                ManagerHelper.Audio.StopSpeech();
                _parent.NavigationOption = NavigationOptions.DONE;
            }

            

            // These four lines decide every toggle image, so images set directly in the tap
            // handlers last at most until this point of the next frame.
            _readOnOff.CurrentResource = ManagerHelper.Audio.IsSpeechMuted ? GlobalizationManager.GetLocalizedResource(ImageResource.ReadOff) : GlobalizationManager.GetLocalizedResource(ImageResource.ReadOn);
            _txtOnOff.CurrentResource = _parent.IsShowingSubTitles ? GlobalizationManager.GetLocalizedResource(ImageResource.TxtOn) : GlobalizationManager.GetLocalizedResource(ImageResource.TxtOff);
            _soundOnOff.CurrentResource = ManagerHelper.Audio.IsSoundMuted ? GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff) : GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn);
            // Shows the stop image while the parent plays the user's recording and the use image
            // otherwise.
            _useMyRecording.CurrentResource = _parent.IsUsingUserSpeech ? GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord) : GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord);
        }

        /// <summary>
        /// Scrolls the thumbnail strip right by one slot. The stop test runs at i 0, before any
        /// thumbnail moves, so the strip shifts as a whole or not at all, and once the first
        /// thumbnail is at X 0 or beyond further taps do nothing. It reads _thumbs[0], so it relies
        /// on at least one page.
        /// </summary>
        private void _leftNav_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _lookLeft = false;
            // Slot width: thumbnail width plus the 20-unit gap, 216 + 20 = 236 in the 216-wide
            // layouts.
            double talhoes = (_thumbs[0].Width + 20);
            if (!_lookRight)
            {
                for (var i = 0; i < _thumbs.Count; i++)
                {
                    if (i == 0 && _thumbs[i].CurrentPosition.X >= 0)
                    {
                        return;
                    }
                    _thumbs[i].CurrentPosition.X += talhoes;
                }
            }
        }

        /// <summary>
        /// Scrolls one slot left. It stops once the first thumbnail is at or left of -(45 + 236
        /// (Count - 6)); with 10 pages that is -989, so from 45 taps take it to -191, -427, -663,
        /// -899 and -1135, and the tap after that is ignored.
        /// </summary>
        private void _rightNav_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _lookRight = false;
            if (!_lookLeft)
            {
                for (var i = 0; i < _thumbs.Count; i++)
                {
                    if (i == 0 && _thumbs[i].CurrentPosition.X <= -(45 + (20 + _thumbs[i].Width) * (_thumbs.Count - 6)))
                    {
                        return;
                    }
                    // Every thumbnail moves the same amount, so the 236-unit spacing between them
                    // is kept.
                    _thumbs[i].CurrentPosition.X -= (_thumbs[i].Width + 20);
                }
            }
        }

        /// <summary>
        /// Closes the language panel, switches the app language to en-US, reloads the scene and
        /// saves "language" to the configuration file. CloseLanguageMenu always ends on the option
        /// button, so the queued value here leads to the same place.
        /// </summary>
        private void _english_OnClick(object sender, EventArgs e)
        {
            _generalState = GeneralState.CLOSE;
            _menuStates = MenuStates.CLOSE_LANGUAGE_MENU;
            _nextStates = MenuStates.OPEN_OPTION_MENU;
            Controller.Instance.CurrentAppLanguage = "en-US";
            _parent.ReloadScene();
            ManagerHelper.Configuration.AddValue("language", "en-US");
            ManagerHelper.Configuration.SaveToFile();
        }

        /// <summary>
        /// Same as the English handler, with pt-BR.
        /// </summary>
        private void _portuguese_OnClick(object sender, EventArgs e)
        {
            _generalState = GeneralState.CLOSE;
            _menuStates = MenuStates.CLOSE_LANGUAGE_MENU;
            _nextStates = MenuStates.OPEN_OPTION_MENU;
            Controller.Instance.CurrentAppLanguage = "pt-BR";
            _parent.ReloadScene();
            ManagerHelper.Configuration.AddValue("language", "pt-BR");
            ManagerHelper.Configuration.SaveToFile();
        }

        /// <summary>
        /// Shows the parent's tips and restarts the idle timer.
        /// </summary>
        private void _tips_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _parent.ShowTips();
        }

        /// <summary>
        /// Leaves the book: hides subtitles, stops speech and music, moves the parent to page -1
        /// and puts the menu sprites back at their hidden coordinates. _menuStates is left as it
        /// is, so if it names an open animation the next Update resumes it from those reset
        /// positions.
        /// </summary>
        private void _moreBooks_OnClick(object sender, EventArgs e)
        {
            _generalState = GeneralState.OPEN;
            _parent.IsShowingSubTitles = false;
            ManagerHelper.Audio.StopSpeech();
            ManagerHelper.Audio.StopMusic();
            _parent.MoveToPage(-1);
            ResetPositions();
        }

        /// <summary>
        /// Arms thumbnail dragging when the page mask is tapped.
        /// </summary>
        public void _pagesMask_OnClick(object sender, EventArgs e)
        {
            _isDragging = true;
        }

        /// <summary>
        /// Starts a press. With no modal element on the active scene it records the press point and
        /// arms dragging; while one is set the press is not recorded, and a press inside the record
        /// start/stop button's click range clicks it at once instead of waiting for Release.
        /// </summary>
        public override void Click(Position.Vector2D position)
        {
            if (Controller.Instance.ActiveScene.ModalElement == null)
            {
                if (CanDrag)
                {
                    IsDragging = true;
                }
                initial = position;
                _isDragging = true;
            }
            else
            {
                // The square click range of the button is the polygon tested here, the same test
                // Release uses for every sprite.
                if (MathHelper.PointInPolygon(position, _startStopRecorging.GetSquareClickRange()))
                    _startStopRecorging.Click();
            }
        }

        /// <summary>
        /// Treats a gesture as a tap when the horizontal distance between press and release, after
        /// rounding both X values up, is within the controller's ClickVariation: 100.2 to 103.7
        /// gives |101 - 104| = 3. It then clicks the first visible sprite, scanning Sprites from
        /// last to first, whose square click range holds the point. Wider gestures count as drags
        /// and click nothing; vertical movement is not measured.
        /// </summary>
        public override void Release(Position.Vector2D position)
        {
            if (initial != null)
            {
                var difference_X = Math.Abs(Math.Ceiling(initial.X) - Math.Ceiling(position.X));
                var controller = (BookController)Controller.Instance;
                if (difference_X <= controller.ClickVariation)
                {
                    for (var i = Sprites.Count - 1; i >= 0; i--)
                    {
                        var sprite = Sprites[i];
                        if (sprite.IsVisible && MathHelper.PointInPolygon(position, sprite.GetSquareClickRange()))
                        {
                            sprite.Click();
                            // Stopping after the first hit keeps one release from clicking two
                            // overlapping sprites.
                            break;
                        }
                    }
                }
                // The base release and the reset of _isDragging run for taps and drags alike, but
                // only when a press point was recorded.
                base.Release(position);
                _isDragging = false;
            }
        }

        /// <summary>
        /// Each drag event more than 1 unit from the press point moves every thumbnail 20 units,
        /// right if the finger is right of the press point and left otherwise; direction is judged
        /// against the press point, not the previous event. With 10 pages the last thumbnail starts
        /// at 45 + 236 × 9 = 2169 and can take 62 left steps before it reaches 929.
        /// </summary>
        public override void Drag(Position.Vector2D newPosition)
        {
            // Any drag counts as activity for the idle timer, even one too short to scroll.
            _time = 0;
            var difference_X = Math.Abs(Math.Ceiling(initial.X) - Math.Ceiling(newPosition.X));
            if (difference_X > 1)
            {
                base.Drag(newPosition);

                if (_isDragging)
                {
                    if (newPosition.X > initial.X)
                    {
                        // The bound is tested on the position after the step, so the first
                        // thumbnail ends at most at X 45.
                        if (_thumbs[0].CurrentPosition.X + 20 > _leftLimit)
                            return;

                        foreach (var thumb in _thumbs)
                        {
                            thumb.CurrentPosition.X = thumb.CurrentPosition.X + 20;
                        }
                    }
                    else
                    {
                        // Likewise the last thumbnail ends no further left than X 929.
                        if (_thumbs[_thumbs.Count - 1].CurrentPosition.X - 20 < _rightLimit)
                            return;

                        foreach (var thumb in _thumbs)
                        {
                            thumb.CurrentPosition.X = thumb.CurrentPosition.X - 20;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Closes the navigation panel and queues the option button for when it is hidden.
        /// </summary>
        private void _closeNavigationMenu_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _menuStates = MenuStates.CLOSE_NAV_MENU;
            _generalState = GeneralState.CLOSE;
            _nextStates = MenuStates.OPEN_OPTION_MENU;
        }

        /// <summary>
        /// Closes the main bar and queues the navigation panel, which CloseMenu opens once the bar
        /// is fully hidden.
        /// </summary>
        private void _openNavMenu_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _menuStates = MenuStates.CLOSE_MENU;
            _generalState = GeneralState.CLOSE;
            _nextStates = MenuStates.OPEN_NAV_MENU;
        }

        /// <summary>
        /// Same close-then-open handover, here to the language panel.
        /// </summary>
        private void _openLanguagesMenu_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _nextStates = MenuStates.OPEN_LANGUAGE_MENU;
            _menuStates = MenuStates.CLOSE_MENU;
            _generalState = GeneralState.CLOSE;
        }

        /// <summary>
        /// Tapping the language panel background closes it without changing the language.
        /// </summary>
        private void _languageMenu_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _generalState = GeneralState.CLOSE;
            _menuStates = MenuStates.CLOSE_LANGUAGE_MENU;
            _nextStates = MenuStates.OPEN_OPTION_MENU;
        }

        /// <summary>
        /// Ignored while recording. Turning it on saves "userVoice" 1, shows the stop image and, if
        /// the configuration has an entry named "VoiceVolume" + chapter + "Page" + current page,
        /// e.g. "VoiceVolume3Page5" for chapter "3" and page 5, switches the parent's speech to
        /// that name. Turning it off flips the parent's flag and saves "userVoice" 0.
        /// </summary>
        private void _useMyRecording_OnClick(object sender, EventArgs e)
        {
            if (!isRecording)
            {
                _time = 0;
                var controller = (BookController)Controller.Instance;
                if (!_parent.IsUsingUserSpeech)
                {
                    _parent.IsUsingUserSpeech = !_parent.IsUsingUserSpeech;
                    ManagerHelper.Configuration.AddValue("userVoice", "1");
                    ManagerHelper.Configuration.SaveToFile();
                    _useMyRecording.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.StopUseMyRecord, Controller.Instance.CurrentAppLanguage);
                    string recordName = "VoiceVolume" + _parent.Chapter + "Page" + _parent.CurrentPage;
                    // That entry is written with value "1" by MicrophoneManager_OnStopCompleted
                    // after a recording for the page finishes.
                    Device.Engine.Configuration.ConfigurationModel record = ManagerHelper.Configuration.GetValue(recordName);
                    if (record != null)
                    {
                        string recordsPath = record.Value;
                        _parent.ChangeSpeech(recordName);
                    }
                }
                else
                {
                    _parent.IsUsingUserSpeech = !_parent.IsUsingUserSpeech;
                    ManagerHelper.Configuration.AddValue("userVoice", "0");
                    _useMyRecording.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.UseMyRecord, Controller.Instance.CurrentAppLanguage);
                    ManagerHelper.Configuration.SaveToFile();
                }
            }
        }

        /// <summary>
        /// Closes the main bar and queues the record panel.
        /// </summary>
        private void _record_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _menuStates = MenuStates.CLOSE_MENU;
            _generalState = GeneralState.CLOSE;
            _nextStates = MenuStates.OPEN_RECORD_MENU;
        }

        /// <summary>
        /// Tapping the record panel background closes it; CloseRecordMenu ends on the option
        /// button.
        /// </summary>
        private void _recordMenuOpen_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _menuStates = MenuStates.CLOSE_RECORD_MENU;
            _generalState = GeneralState.CLOSE;
            _nextStates = MenuStates.OPEN_OPTION_MENU;
        }

        /// <summary>
        /// Runs on iOS once the recording has been written. It unsubscribes itself so each save
        /// produces one call, restores audio, makes sure the parent uses the user's voice and
        /// switches its speech to RecordFileName, then saves the configuration, which holds the key
        /// added when the microphone stopped.
        /// </summary>
        private void FileManager_OnSaveFileCompleted(object sender, SaveFileArgs e)
        {
            ManagerHelper.File.OnSaveFileCompleted -= FileManager_OnSaveFileCompleted;
            ManagerHelper.Audio.UnmuteMusic();
            ManagerHelper.Audio.UnmuteSpeech();
            if (!_parent.IsUsingUserSpeech)
            {
                _parent.IsUsingUserSpeech = true;
            }
            _parent.ChangeSpeech(RecordFileName);
            ManagerHelper.Configuration.SaveToFile();
        }

        /// <summary>
        /// Starts only when the button shows the StartRecord image and the microphone is not
        /// already recording; any other tap stops. Starting stops and mutes speech and music, hides
        /// the use-my-recording toggle and swaps the image to StopRecord.
        /// </summary>
        private void _startRecorging_OnClick(object sender, EventArgs e)
        {
            if (_startStopRecorging.CurrentResource.Equals(GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord)) && !ManagerHelper.Microphone.IsRecording)
            {
                ManagerHelper.Audio.StopSpeech();
                ManagerHelper.Audio.StopMusic();
                ManagerHelper.Audio.MuteMusic();
                ManagerHelper.Audio.MuteSpeech();
                // Set before StartRecord, so Update and the use-my-recording toggle treat the page
                // as recording from this frame on.
                isRecording = true;
                _useMyRecording.IsVisible = false;
                ManagerHelper.Microphone.StartRecord();
                _startStopRecorging.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.StopRecord);
            }
            else
            {
                // Stopping clears the scene's modal element so Click returns to normal handling,
                // shows a loading message until the stop completes, and subscribes the completion
                // handler before StopAsync so a completion raised during the call still reaches
                // it.
                Controller.Instance.ActiveScene.ModalElement = null;
                isRecording = false;
                _startStopRecorging.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord);
                LoadingMessage.Show();
                ManagerHelper.Microphone.OnStopCompleted += MicrophoneManager_OnStopCompleted;
                _useMyRecording.IsVisible = true;
                // iOS stops without a target and saves the returned data later in
                // MicrophoneManager_OnStopCompleted; other platforms pass the folder
                // "Resources/Sounds" and the file name "VoiceVolume{chapter}Page{page}.wav".
                if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
                {
                    ManagerHelper.Microphone.StopAsync();
                }
                else
                {
                    ManagerHelper.Microphone.StopAsync("Resources/Sounds", "VoiceVolume" + _parent.Chapter + "Page" + _parent.CurrentPage + ".wav");
                }
            }
        }

        /// <summary>
        /// Handles the completion of a stop. It hides the loading message and unsubscribes, so each
        /// StopAsync call gets one run; it marks the page's recording in the configuration,
        /// restores audio and remembers the base name. Chapter and page are read here, so they name
        /// the page current when the stop completes.
        /// </summary>
        private void MicrophoneManager_OnStopCompleted(object sender, StopMicrophoneArgs e)
        {
            LoadingMessage.Hide();
            ManagerHelper.Microphone.OnStopCompleted -= MicrophoneManager_OnStopCompleted;
            ManagerHelper.Configuration.AddValue("VoiceVolume" + _parent.Chapter + "Page" + _parent.CurrentPage, "1");
            ManagerHelper.Audio.UnmuteMusic();
            ManagerHelper.Audio.UnmuteSpeech();
            RecordFileName = "VoiceVolume" + _parent.Chapter + "Page" + _parent.CurrentPage;
            // On iOS the data in e.Result is saved as Content\ + name + .mp3, and
            // FileManager_OnSaveFileCompleted continues from there.
            if (EvritroConstants.DeviceTypeCode == DeviceTypeCode.IOS)
            {
                ManagerHelper.File.OnSaveFileCompleted += FileManager_OnSaveFileCompleted;
                ManagerHelper.File.SaveAsync("Content\\" + RecordFileName + ".mp3", e.Result);
            }
        }

        /// <summary>
        /// Ends a running recording from outside the menu and does nothing when none is running; it
        /// uses the parameterless StopAsync and the same completion handler as the button.
        /// </summary>
        public void StopRecording()
        {
            if (isRecording)
            {
                isRecording = false;
                _startStopRecorging.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.StartRecord);
                LoadingMessage.Show();
                ManagerHelper.Microphone.OnStopCompleted += MicrophoneManager_OnStopCompleted;
                ManagerHelper.Microphone.StopAsync();
            }
        }

        /// <summary>
        /// Raises OnSubsOptionChage only when the current page is below TotalPages; otherwise, or
        /// with no subscriber, the tap has no effect.
        /// </summary>
        private void _txtOnOff_OnClick(object sender, EventArgs e)
        {
            if (_parent.CurrentPage < _parent.TotalPages)
            {
                _time = 0;
                if (OnSubsOptionChage != null)
                {
                    OnSubsOptionChage.Invoke(e);
                }
            }
        }

        /// <summary>
        /// Flips the sound mute from its current state, saves "sounds" as 1 or 0 and sets the icon
        /// at once; Update sets the same icon on the next frame.
        /// </summary>
        private void _soundOnOff_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            if (ManagerHelper.Audio.IsSoundMuted)
            {
                ManagerHelper.Configuration.AddValue("sounds", "1");
                ManagerHelper.Configuration.SaveToFile();
                ManagerHelper.Audio.UnmuteSounds();
                _soundOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.SoundOn);
            }
            else
            {
                ManagerHelper.Configuration.AddValue("sounds", "0");
                ManagerHelper.Configuration.SaveToFile();
                ManagerHelper.Audio.MuteSounds();
                _soundOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.SoundOff);
            }
        }

        /// <summary>
        /// Same page gate as the text toggle; flips speech mute, shows the matching icon and saves
        /// "speech" as 1 or 0.
        /// </summary>
        private void _readOnOff_OnClick(object sender, EventArgs e)
        {
            if (_parent.CurrentPage < _parent.TotalPages)
            {
                _time = 0;
                if (ManagerHelper.Audio.IsSpeechMuted)
                {
                    ManagerHelper.Audio.UnmuteSpeech();
                    _readOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.ReadOn);
                    ManagerHelper.Configuration.AddValue("speech", "1");
                    ManagerHelper.Configuration.SaveToFile();
                }
                else
                {
                    ManagerHelper.Audio.MuteSpeech();
                    _readOnOff.CurrentResource = GlobalizationManager.GetLocalizedResource(ImageResource.ReadOff);
                    ManagerHelper.Configuration.AddValue("speech", "0");
                    ManagerHelper.Configuration.SaveToFile();
                }
            }
        }

        /// <summary>
        /// Hides the option button and queues the main bar, which CloseOptionMenuButton opens when
        /// the button is fully hidden.
        /// </summary>
        private void _optionMenu_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _menuStates = MenuStates.CLOSE_OPTION_MENU;
            _generalState = GeneralState.CLOSE;
            _nextStates = MenuStates.OPEN_MENU;
        }

        /// <summary>
        /// Tapping the bar background closes the main bar and brings back the option button.
        /// </summary>
        private void _menuBar_OnClick(object sender, EventArgs e)
        {
            _time = 0;
            _menuStates = MenuStates.CLOSE_MENU;
            _generalState = GeneralState.CLOSE;
            _nextStates = MenuStates.OPEN_OPTION_MENU;
        }

        /// <summary>
        /// AdIndex is zero-based, so the third thumbnail (AdIndex 2) opens page 3. It closes the
        /// navigation panel without touching _nextStates; when that is WAIT, CloseNavigationMenu
        /// ends on the option button.
        /// </summary>
        private void sprite_OnClick(object sender, EventArgs e)
        {
            _time = 0;

            _generalState = GeneralState.CLOSE;
            _menuStates = MenuStates.CLOSE_NAV_MENU;

            var pageNumber = ((Sprite)sender).AdIndex + 1;
            _parent.MoveToPage(pageNumber);
        }

        #endregion

        #region Funções de movimentação

        /// <summary>
        /// Slides the thumbnails, mask, arrows and panel down together until the panel's Y reaches
        /// 0, then counts idle seconds and starts closing after 30.
        /// </summary>
        private void OpenNavigationMenu(double elapsed)
        {
            if (_navigationMenu.CurrentPosition.Y < 0)
            {
                // The step grows with the frame time, so the slide speed is the same whatever the
                // frame rate.
                var variation = SPEED * elapsed;

                var newY = _navigationMenu.CurrentPosition.Y + variation;

                if (newY > 0)
                {
                    // Clamps the last step to the remaining distance: at Y -3 with a 6.4 step
                    // (0.016 s at 400) the step becomes 3 and the panel lands on 0.
                    variation = 0 - _navigationMenu.CurrentPosition.Y;
                }

                UpdateNavigationItens(variation);

            }
            else
            {
                _time += elapsed;
                if (_time > _timeToClose)
                {
                    _generalState = GeneralState.CLOSE;
                    _menuStates = MenuStates.CLOSE_NAV_MENU;
                    _time = 0;
                }
            }
        }

        /// <summary>
        /// Slides the same group up until the panel is at minus its height, then hands over to the
        /// queued state, or to the option button if nothing is queued.
        /// </summary>
        private void CloseNavigationMenu(double elapsed)
        {
            if (_navigationMenu.CurrentPosition.Y > -_navigationMenu.Height)
            {
                var variation = -SPEED * elapsed;

                var newY = _navigationMenu.CurrentPosition.Y + variation;

                if (newY < -_navigationMenu.Height)
                {
                    // Cuts the last step to the remaining distance: height 204, Y -200, step -6.4
                    // gives (204 - 200) × -1 = -4, ending at -204.
                    variation = (_navigationMenu.Height + _navigationMenu.CurrentPosition.Y) * -1;
                }


                UpdateNavigationItens(variation);

            }
            else if (_nextStates != MenuStates.WAIT)
            {
                _generalState = GeneralState.OPEN;
                _menuStates = _nextStates;
                _nextStates = MenuStates.WAIT;
            }
            else
            {
                _generalState = GeneralState.OPEN;
                _menuStates = MenuStates.OPEN_OPTION_MENU;
                _nextStates = MenuStates.WAIT;

            }
        }

        /// <summary>
        /// Slides the language panel and both language buttons down to Y 0, clamped like the other
        /// panels, then closes it after 30 idle seconds.
        /// </summary>
        private void OpenLanguageMenu(double elapsed)
        {
            if (_languageMenu.CurrentPosition.Y < 0)
            {
                var variation = SPEED * elapsed;

                var newY = _languageMenu.CurrentPosition.Y + variation;

                if (newY > 0)
                {
                    variation = 0 - _languageMenu.CurrentPosition.Y;
                }

                UpdateLanguageMenuItens(variation);

            }
            else
            {
                _time += elapsed;
                if (_time > _timeToClose)
                {
                    _generalState = GeneralState.CLOSE;
                    _menuStates = MenuStates.CLOSE_LANGUAGE_MENU;
                    _time = 0;
                }
            }
        }

        /// <summary>
        /// Slides the language group up; once hidden it always returns to the option button and
        /// clears the queue, whatever was queued.
        /// </summary>
        private void CloseLanguageMenu(double elapsed)
        {
            if (_languageMenu.CurrentPosition.Y > -_languageMenu.Height)
            {
                var variation = -SPEED * elapsed;

                var newY = _languageMenu.CurrentPosition.Y + variation;

                if (newY < -_languageMenu.Height)
                {
                    variation = (_languageMenu.Height + _languageMenu.CurrentPosition.Y) * -1;
                }


                UpdateLanguageMenuItens(variation);

            }
            else
            {
                _generalState = GeneralState.OPEN;
                _menuStates = MenuStates.OPEN_OPTION_MENU;
                _nextStates = MenuStates.WAIT;

            }
        }

        /// <summary>
        /// Moves only the option button; once it reaches 0 the general state becomes WAIT, so it
        /// has no idle timeout and stays until tapped.
        /// </summary>
        private void OpenOptionMenuButton(double elapsed)
        {
            if (_optionsMenu.CurrentPosition.Y < 0)
            {
                var variation = SPEED * elapsed;

                var newY = _optionsMenu.CurrentPosition.Y + variation;

                if (newY > 0)
                {
                    variation = 0 - _optionsMenu.CurrentPosition.Y;
                }

                _optionsMenu.CurrentPosition.Y = _optionsMenu.CurrentPosition.Y + variation;
            }
            else
            {
                _generalState = GeneralState.WAIT;
            }
        }

        /// <summary>
        /// Slides the option button up and, once it is fully hidden, opens whatever the tap queued,
        /// usually the main bar.
        /// </summary>
        private void CloseOptionMenuButton(double elapsed)
        {
            if (_optionsMenu.CurrentPosition.Y > -_optionsMenu.Height)
            {
                var variation = -SPEED * elapsed;

                var newY = _optionsMenu.CurrentPosition.Y + variation;

                if (newY < -_optionsMenu.Height)
                {
                    variation = (_optionsMenu.Height + _optionsMenu.CurrentPosition.Y) * -1;
                }

                _optionsMenu.CurrentPosition.Y = _optionsMenu.CurrentPosition.Y + variation;
            }
            else
            {
                _generalState = GeneralState.OPEN;
                _menuStates = _nextStates;
                _nextStates = MenuStates.WAIT;
            }
        }

        /// <summary>
        /// Moves the bar and all its buttons by the clamped step; once the bar is at 0 the panel
        /// closes after 30 idle seconds.
        /// </summary>
        private void OpenMenu(double elapsed)
        {
            if (_menuBar.CurrentPosition.Y < 0)
            {
                var variation = SPEED * elapsed;

                var newY = _menuBar.CurrentPosition.Y + variation;

                if (newY > 0)
                {
                    variation = 0 - _menuBar.CurrentPosition.Y;
                }

                UpdateMenuItens(variation);

            }
            else
            {

                _time += elapsed;
                if (_time > _timeToClose)
                {
                    _generalState = GeneralState.CLOSE;
                    _menuStates = MenuStates.CLOSE_MENU;
                    _time = 0;
                }
            }
        }

        /// <summary>
        /// Slides the bar group up, then hands over to the queued panel or, with nothing queued, to
        /// the option button.
        /// </summary>
        private void CloseMenu(double elapsed)
        {
            if (_menuBar.CurrentPosition.Y > -_menuBar.Height)
            {
                var variation = -SPEED * elapsed;

                var newY = _menuBar.CurrentPosition.Y + variation;

                if (newY < -_menuBar.Height)
                {
                    variation = (_menuBar.Height + _menuBar.CurrentPosition.Y) * -1;
                }


                UpdateMenuItens(variation);

            }
            else if (_nextStates != MenuStates.WAIT)
            {
                _generalState = GeneralState.OPEN;
                _menuStates = _nextStates;
                _nextStates = MenuStates.WAIT;
            }
            else
            {
                _generalState = GeneralState.OPEN;
                _menuStates = MenuStates.OPEN_OPTION_MENU;
                _nextStates = MenuStates.WAIT;

            }
        }

        /// <summary>
        /// Opens the record panel; its idle count cannot run during a recording because Update
        /// holds _time at 0.
        /// </summary>
        private void OpenRecordMenu(double elapsed)
        {
            if (_recordMenu.CurrentPosition.Y < 0)
            {
                var variation = SPEED * elapsed;

                var newY = _recordMenu.CurrentPosition.Y + variation;

                if (newY > 0)
                {
                    variation = 0 - _recordMenu.CurrentPosition.Y;
                }

                UpdateRecordMenuItens(variation);

            }
            else
            {

                _time += elapsed;
                if (_time > _timeToClose)
                {
                    _generalState = GeneralState.CLOSE;
                    _menuStates = MenuStates.CLOSE_RECORD_MENU;
                    _time = 0;
                }
            }
        }

        /// <summary>
        /// Slides the record group up; once hidden it always returns to the option button and
        /// clears the queue.
        /// </summary>
        private void CloseRecordMenu(double elapsed)
        {
            if (_recordMenu.CurrentPosition.Y > -_recordMenu.Height)
            {
                var variation = -SPEED * elapsed;

                var newY = _recordMenu.CurrentPosition.Y + variation;

                if (newY < -_recordMenu.Height)
                {
                    variation = (_recordMenu.Height + _recordMenu.CurrentPosition.Y) * -1;
                }


                UpdateRecordMenuItens(variation);

            }
            else
            {
                _generalState = GeneralState.OPEN;
                _menuStates = MenuStates.OPEN_OPTION_MENU;
                _nextStates = MenuStates.WAIT;

            }
        }

        #endregion

        #region "Auxiliar"

        /// <summary>
        /// Applies one vertical step to the bar and every main-menu button so they move as one
        /// block; _languages is checked because the portrait layout never creates it.
        /// </summary>
        private void UpdateMenuItens(double variation)
        {
            // The bar and the read toggle get a new vector while the others change Y in place;
            // either way X and the third coordinate are kept.
            _menuBar.CurrentPosition = new Position.Vector2D(_menuBar.CurrentPosition.X, _menuBar.CurrentPosition.Y + variation, _menuBar.CurrentPosition.Z);
            _readOnOff.CurrentPosition = new Position.Vector2D(_readOnOff.CurrentPosition.X, _readOnOff.CurrentPosition.Y + variation, _readOnOff.CurrentPosition.Z);
            if (_languages != null)
                _languages.CurrentPosition.Y = _languages.CurrentPosition.Y + variation;
            _tips.CurrentPosition.Y = _tips.CurrentPosition.Y + variation;
            _record.CurrentPosition.Y = _record.CurrentPosition.Y + variation;
            _pages.CurrentPosition.Y = _pages.CurrentPosition.Y + variation;
            _moreBooks.CurrentPosition.Y = _moreBooks.CurrentPosition.Y + variation;
            _txtOnOff.CurrentPosition.Y = _txtOnOff.CurrentPosition.Y + variation;
            _soundOnOff.CurrentPosition.Y = _soundOnOff.CurrentPosition.Y + variation;
        }

        /// <summary>
        /// Moves the record panel and its two buttons together by one vertical step.
        /// </summary>
        private void UpdateRecordMenuItens(double variation)
        {
            _recordMenu.CurrentPosition = new Position.Vector2D(_recordMenu.CurrentPosition.X, _recordMenu.CurrentPosition.Y + variation, _menuBar.CurrentPosition.Z);
            _useMyRecording.CurrentPosition = new Position.Vector2D(_useMyRecording.CurrentPosition.X, _useMyRecording.CurrentPosition.Y + variation, _useMyRecording.CurrentPosition.Z);
            _startStopRecorging.CurrentPosition = new Position.Vector2D(_startStopRecorging.CurrentPosition.X, _startStopRecorging.CurrentPosition.Y + variation, _startStopRecorging.CurrentPosition.Z);
        }

        /// <summary>
        /// Moves the language panel and both language buttons together by one vertical step.
        /// </summary>
        private void UpdateLanguageMenuItens(double variation)
        {
            _languageMenu.CurrentPosition.Y = _languageMenu.CurrentPosition.Y + variation;
            _portuguese.CurrentPosition.Y = _portuguese.CurrentPosition.Y + variation;
            _english.CurrentPosition.Y = _english.CurrentPosition.Y + variation;
        }

        /// <summary>
        /// Every thumbnail moves with the panel, so the horizontal scroll offset is kept while Y
        /// changes.
        /// </summary>
        private void UpdateNavigationItens(double variation)
        {
            for (var i = 0; i < _thumbs.Count; i++)
            {
                _thumbs[i].CurrentPosition.Y = _thumbs[i].CurrentPosition.Y + variation;
            }
            _pagesMask.CurrentPosition.Y = _pagesMask.CurrentPosition.Y + variation;
            _leftNav.CurrentPosition.Y = _leftNav.CurrentPosition.Y + variation;
            _rightNav.CurrentPosition.Y = _rightNav.CurrentPosition.Y + variation;
            _navigationMenu.CurrentPosition.Y = _navigationMenu.CurrentPosition.Y + variation;
        }

        /// <summary>
        /// Puts the sprites listed here back at hidden starting coordinates; the thumbnails keep
        /// their current positions.
        /// </summary>
        private void ResetPositions()
        {
            if (_deviceType == 1)
            {
                _optionsMenu.CurrentPosition = new Position.Vector2D(462, -_optionsMenu.Height, 10);
                _menuBar.CurrentPosition = new Position.Vector2D(0, -_menuBar.Height, 10);
                _readOnOff.CurrentPosition = new Position.Vector2D(808, -150, 11);
                _tips.CurrentPosition = new Position.Vector2D(372, -150, 11);
                _record.CurrentPosition = new Position.Vector2D(515, -150, 11);
                _txtOnOff.CurrentPosition = new Position.Vector2D(976, -150, 11);
                _soundOnOff.CurrentPosition = new Position.Vector2D(1118, -150, 11);
                _recordMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _recordMenu.Width) / 2, -_recordMenu.Height, 10);
                _startStopRecorging.CurrentPosition = new Position.Vector2D(325, -160, 11);
                _useMyRecording.CurrentPosition = new Position.Vector2D(760, -160, 11);
                _moreBooks.CurrentPosition = new Position.Vector2D(28, -150, 11);
                _pages.CurrentPosition = new Position.Vector2D(217, -150, 11);
                _languageMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _languageMenu.Width) / 2, -_languageMenu.Height, 10);
                _portuguese.CurrentPosition = new Position.Vector2D(472, -160, 11);
                _english.CurrentPosition = new Position.Vector2D(650, -160, 11);
                _navigationMenu.CurrentPosition = new Position.Vector2D(0, -_navigationMenu.Height, 11);
                _leftNav.CurrentPosition = new Position.Vector2D(0, -160, 12);
                _rightNav.CurrentPosition = new Position.Vector2D(1236, -160, 12);
            }
            else
            {
                _optionsMenu.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - _optionsMenu.Width / 2, -_optionsMenu.Height, 10);
                _menuBar.CurrentPosition = new Position.Vector2D(0, -_menuBar.Height, 10);
                _moreBooks.CurrentPosition = new Position.Vector2D(18, -400, 11);
                _pages.CurrentPosition = new Position.Vector2D(282, -400, 11);
                _tips.CurrentPosition = new Position.Vector2D(502, -400, 11);
                _record.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth - _record.Width - 18, -400, 11);
                _soundOnOff.CurrentPosition = new Position.Vector2D(282, -200, 11);
                _txtOnOff.CurrentPosition = new Position.Vector2D(502, -200, 11);
                _readOnOff.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth - _readOnOff.Width - 18, -200, 11);
                _recordMenu.CurrentPosition = new Position.Vector2D(0, -_recordMenu.Height, 10);
                _startStopRecorging.CurrentPosition = new Position.Vector2D(325, -160, 11);
                _useMyRecording.CurrentPosition = new Position.Vector2D(760, -160, 11);
                _languageMenu.CurrentPosition = new Position.Vector2D((GameConstants.DefaultGameWidth - _languageMenu.Width) / 2, -_languageMenu.Height, 10);
                _portuguese.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - _portuguese.Width / 2 + 10, -_portuguese.Height, 11);
                _english.CurrentPosition = new Position.Vector2D(GameConstants.DefaultGameWidth / 2 - _english.Width / 2 - 10, -_english.Height, 11);
                _navigationMenu.CurrentPosition = new Position.Vector2D(0, -_navigationMenu.Height, 11);
                _leftNav.CurrentPosition = new Position.Vector2D(0, -160, 12);
                _rightNav.CurrentPosition = new Position.Vector2D(1236, -160, 12);
            }
        }

        /// <summary>
        /// Starts closing the navigation panel with nothing queued, so CloseNavigationMenu ends by
        /// bringing back the option button; if the panel is already hidden, that handover happens
        /// on the next Update.
        /// </summary>
        public void Hide()
        {
            _generalState = GeneralState.CLOSE;
            _menuStates = MenuStates.CLOSE_NAV_MENU;
            _nextStates = MenuStates.WAIT;
        }

        /// <summary>
        /// Pairs of open and close animations for the option button, main bar, record, language and
        /// navigation panels; WAIT marks an empty _nextStates.
        /// </summary>
        public enum MenuStates
        {
            OPEN_OPTION_MENU,
            OPEN_MENU,
            OPEN_RECORD_MENU,
            CLOSE_MENU,
            CLOSE_RECORD_MENU,
            OPEN_LANGUAGE_MENU,
            CLOSE_OPTION_MENU,
            CLOSE_LANGUAGE_MENU,
            OPEN_NAV_MENU,
            CLOSE_NAV_MENU,
            WAIT
        }

        /// <summary>
        /// Chooses which half of Update's switch runs; WAIT skips animation entirely.
        /// </summary>
        private enum GeneralState
        {
            OPEN,
            CLOSE,
            WAIT
        }

        #endregion
    }
}
