/*
 * Runs the engine's scene graph inside a Unity behaviour and draws it with the immediate-mode GUI.
 * Each frame, Update pumps the network manager, applies any pending credentials and, once
 * Controller.Instance has an active scene, advances the controller and converts mouse and touch
 * input into design-resolution coordinates. OnGUI recomputes the scale factors, scales the GUI to
 * GameConstants.DefaultGameWidth/Height and resets per-scene caches when the active scene's name
 * changes. It then draws the active scene and its child scenes by collecting visible sprites and
 * rendering them in Z order. Remote images are queued, fetched with WWW in coroutines and kept in
 * _resourcesDownloaded under their URL, where later OnGUI passes pick them up; text box and
 * password contents persist between passes in name-keyed dictionaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Velvetra.App.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Content;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Services;
using Velvetra.Device.Engine.Shared;
using Velvetra.Device.Engine.Unity.Ad;
using Velvetra.Device.Engine.Unity.Location;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using UnityEngine;
using Color = UnityEngine.Color;
using Flip = Velvetra.Game.Engine.Shared.Flip;
using KeyCode = UnityEngine.KeyCode;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;
using VerticalAlignment = Velvetra.Game.Engine.Shared.VerticalAlignment;

namespace Velvetra.Game.Engine.Unity
{
    /// <summary>
    /// Subclasses extend it through the virtual hooks StartGamePage, UpdateLoginStatus,
    /// InitializeGame, ShowLoading and Draw. Start builds the shared collections before any Update
    /// or OnGUI pass can touch them.
    /// </summary>
    public class GamePage : EvritroMonoBehaviour, IGamePage
    {
        #region Public Delegates

        /// <summary>
        /// Receives the name given to a control through GUI.SetNextControlName, which is the sprite
        /// or element name for textures, text boxes and password fields, and the sprite name plus
        /// "lbl" for labels.
        /// </summary>
        public delegate void OnFocusChange(string elementName);

        #endregion

        #region Public Events

        /// <summary>
        /// Subscribers are raised from FocusChangeControl on every OnGUI pass while some control
        /// has focus, so the same name arrives repeatedly, not only when focus moves.
        /// </summary>
        public event OnFocusChange OnFocusChanged
        {
            add { _onFocusChange += value; }
            remove { _onFocusChange -= value; }
        }

        #endregion

        #region Fields

        /// <summary>
        /// Ratio of real screen width to the design width. For example, a 1920-pixel screen over a
        /// 960-unit design gives 2; DefineScaleFactor recomputes it on every OnGUI pass.
        /// </summary>
        private float _scaleFactorWidth;
        /// <summary>
        /// Ratio of real screen height to the design height; the vertical input mapping divides by
        /// it.
        /// </summary>
        private float _scaleFactorHeight;
        /// <summary>
        /// Design width multiplied by the height factor alone, i.e. how wide the game would be if
        /// scaled uniformly to fill the screen height.
        /// </summary>
        private float _scaledWidth;
        private float _scaledHeight;
        /// <summary>
        /// Horizontal shift used both as the x of the GUI group in OnGUI and subtracted from the
        /// mouse x in GetUserInput, so drawing and hit testing move together. It is only set when
        /// GameConstants.UseWidthScaleFix is on and otherwise stays 0.
        /// </summary>
        private float _scaleDiff;
        private float _time;
        /// <summary>
        /// Set by RenderMovie so its work runs only once.
        /// </summary>
        private bool _isVideoPlaying;
        /// <summary>
        /// Distinguishes the first frame of a held mouse button (a click) from later frames
        /// (drags); cleared on release.
        /// </summary>
        private bool _hasClicked;

        /// <summary>
        /// Set when DownloadAndCache finishes, whether the bundle loaded or failed.
        /// </summary>
        private bool _loadAssetsCompleted;
        /// <summary>
        /// While true, OnGUI draws the loading image. ChangeScene and InitializeGame set it; a
        /// loaded bundle or any texture drawn through DrawTexture clears it.
        /// </summary>
        private bool _shouldDrawLoad;

        /// <summary>
        /// Newest-first list filled by ShowDebugMessage, created on first use.
        /// </summary>
        private List<string> _debugMessages;
        /// <summary>
        /// Scene name seen by the last ChangeScene; a different ActiveScene name triggers the
        /// per-scene reset.
        /// </summary>
        private string _currentScene;
        /// <summary>
        /// This field and the next two come from the semicolon-separated string given to Initialize
        /// and feed AuthenticateWebUser.
        /// </summary>
        private string _deviceString;
        private string _velvetraIdKey;
        private string _authToken;
        /// <summary>
        /// Set by Initialize and cleared by AuthenticateWebUser, so each Initialize call leads to
        /// one authentication in the next Update.
        /// </summary>
        private bool _resetConfigurationValues;
        private OnFocusChange _onFocusChange;

        /// <summary>
        /// Maps an image URL to its texture. A key with a null value means a download is in flight,
        /// which stops the same URL from being requested twice; ChangeScene replaces the whole
        /// dictionary.
        /// </summary>
        private Dictionary<string, object> _resourcesDownloaded;
        /// <summary>
        /// Handed to Controller.Instance.ApplicationFocus on every game-loop frame.
        /// </summary>
        private bool _onFocus;

        /// <summary>
        /// Request for the resource bundle, created in DownloadLocalAssets and disposed in
        /// DownloadAndCache.
        /// </summary>
        private WWW _downloader;

        /// <summary>
        /// Created lazily by RenderAd for the first visible ad sprite; ChangeScene hides it and
        /// drops it so the next scene builds its own.
        /// </summary>
        private AdExhibitionControl _adExibitionControl;

        /// <summary>
        /// URLs waiting to be requested; each render call that reaches the download step dequeues
        /// one.
        /// </summary>
        private Queue<string> _resourcesToDownload;
        /// <summary>
        /// Keeps a reference to every asset bundle loaded by DownloadAndCache.
        /// </summary>
        private List<object> _bundles;
        private Dictionary<string, bool> _buttonsInsideScroll;
        /// <summary>
        /// When true, the loading image is drawn at its own pixel size centred on the real screen
        /// before scaling; when false, ShowLoading stretches it over the design area inside the
        /// scaled group.
        /// </summary>
        public bool IsLoadingRealSize;
        /// <summary>
        /// When true, InitializeGame starts loading the resource bundle; DownloadAndCache clears it
        /// when the load ends.
        /// </summary>
        public bool _initLoadBundle = false;
        private bool _startLoadResources = true;
        /// <summary>
        /// Prefills the first text box and password field with UserName and Password, switches
        /// RenderTextBox to its dictionary-backed path and draws the engine debug log over the
        /// game.
        /// </summary>
        public bool DebugMode;
        public string UserName;
        public string Password;
        /// <summary>
        /// Text typed into each text box, keyed by sprite name; ChangeScene clears it so a new
        /// scene starts empty.
        /// </summary>
        public Dictionary<string, string> _textBoxTexts = new Dictionary<string, string>();
        /// <summary>
        /// Text typed into each password field, keyed by element name; cleared on scene change as
        /// well.
        /// </summary>
        public Dictionary<string, string> _passWordTexts = new Dictionary<string, string>();

        /// <summary>
        /// Scroll offset per scroll sprite name, written by both MoveTouchScroll and
        /// RenderVerticalScroll.
        /// </summary>
        private Dictionary<string, Vector2> _scrollPosition = new Dictionary<string, Vector2>();

        /// <summary>
        /// Every WWW created for an image download is appended here, and DownloadImage finds its
        /// request by the index it had when added. Entries therefore must not be removed or
        /// reordered while downloads are running.
        /// </summary>
        private List<WWW> _www = new List<WWW>();
        public int DownloadCount = 10;
        /// <summary>
        /// Assigned to GUI.skin by RenderVerticalScroll and left in place afterwards, so later GUI
        /// calls in the same pass use it too.
        /// </summary>
        public GUISkin ScrollSkin;
        /// <summary>
        /// Target scroll offset built from touch deltas. MoveTouchScroll eases the real offset
        /// toward it and clamps both to the content limits.
        /// </summary>
        private Vector2 _amoughMoved;
        /// <summary>
        /// Set once a single-finger move exceeds 4 pixels in one frame, and cleared when the touch
        /// count is anything but one. While it is set, GetUserInput sends no click, drag or release
        /// events.
        /// </summary>
        private bool _dragging;
        private float _dragTime;
        /// <summary>
        /// Name of the scroll sprite driven by touch last time; a different name resets the target
        /// offset.
        /// </summary>
        private string _lastScrollName;
        private bool _openKeyBoard;
        /// <summary>
        /// Offset of the debug log scroll view, carried between OnGUI passes.
        /// </summary>
        private Vector2 _scrollDebug = new Vector2();
        private GUIStyle _textBoxStyle;
        private string texto = "";

        #endregion

        #region Methods

        /// <summary>
        /// Unity calls this once before the first Update; the collections must exist before Update
        /// or OnGUI read them.
        /// </summary>
        private void Start()
        {
            Initialiaze();
            StartGamePage();
        }

        /// <summary>
        /// Hook for subclasses, run after Initialiaze has built the shared collections.
        /// </summary>
        public virtual void StartGamePage()
        {
        }

        /// <summary>
        /// Opens an app-store page for the given package suffix. Device type codes 4 and 5 use one
        /// store URL scheme and every other code uses another; the link is appended unchanged.
        /// </summary>
        public void SendToStore(string link)
        {
            if (EvritroConstants.DeviceTypeCode == 4 || EvritroConstants.DeviceTypeCode == 5)
            {
                Application.OpenURL("market://details?id=com.velvetra." + link);
            }
            else
            {
                Application.OpenURL("http://itunes.com/apps/" + link);
            }
        }

        #endregion

        #region Private Methods

        private void Initialiaze()
        {
            // With useGUILayout off, Unity skips the layout event for OnGUI, so GUILayout calls
            // cannot be used; only device type code 1 keeps it on.
            useGUILayout = EvritroConstants.DeviceTypeCode == 1;

            // Frees assets left over from the previous level and forces a collection before new
            // collections are allocated.
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
            _bundles = new List<object>();
            _resourcesDownloaded = new Dictionary<string, object>();
            _buttonsInsideScroll = new Dictionary<string, bool>();
            _resourcesToDownload = new Queue<string>();
            _textBoxStyle = new GUIStyle();
        }

        /// <summary>
        /// Bundle-load handler registered by InitializeGame; it only hides the loading image.
        /// </summary>
        private void Content_OnBundleLoaded(object sender, Device.Engine.Content.LoadBundleArgs e)
        {
            _shouldDrawLoad = false;
        }

        /// <summary>
        /// Hook run at the very start of every Update, before networking and the game loop.
        /// </summary>
        protected virtual void UpdateLoginStatus()
        {
        }

        private void Update()
        {
            UpdateLoginStatus();

            // The network manager is pumped every frame with the frame time, even before any scene
            // exists.
            Device.Engine.ManagerHelper.Network.Update(Time.deltaTime);
            // Authentication waits until Initialize has supplied all three non-empty values and
            // set the reset flag.
            if (!string.IsNullOrEmpty(_deviceString) && !string.IsNullOrEmpty(_authToken) &&
                !string.IsNullOrEmpty(_velvetraIdKey) && _resetConfigurationValues)
            {
                AuthenticateWebUser();
            }

            // The game loop and input handling only run once the controller exists and has an
            // active scene, so GetUserInput can rely on ActiveScene.
            if (Controller.Instance != null && Controller.Instance.ActiveScene != null)
            {
                GameLoopRoutine();
            }
        }

        /// <summary>
        /// Pushes the values from Initialize into the engine. It sets the hardware ID, stores the
        /// key and token as the current user of the ID manager and asks the host page for
        /// geolocation. Progress messages are sent to the page through ExternalCall with a
        /// "HostDebug" tag.
        /// </summary>
        private void AuthenticateWebUser()
        {
            Application.ExternalCall("RequestHostCallback", "HostDebug", "Autenticar webuser");
            
            if (Device.Engine.ManagerHelper.Hardware != null)
            {
                Device.Engine.ManagerHelper.Hardware.ID = _deviceString;
            }
            Application.ExternalCall("RequestHostCallback", "HostDebug", "Hardware manager");
            
            // The flag is cleared before the remaining calls, so a failure further down does not
            // repeat the attempt on every frame.
            _resetConfigurationValues = false;

            var encrypt = Device.Engine.ManagerHelper.Cryptography.EncryptString(_velvetraIdKey + "," + _authToken);
            var bytes = Encoding.UTF8.GetBytes(encrypt);

            Application.ExternalCall("RequestHostCallback", "HostDebug", (Device.Engine.ManagerHelper.File == null).ToString());

            // Any code reading the current user from the ID manager sees these credentials from
            // this frame on.
            Device.Engine.ManagerHelper.VelvetraID.CurrentUser = new VelvetraIDInfo()
            {
                VelvetraIDKey = _velvetraIdKey,
                AuthToken = _authToken
            };

            Application.ExternalCall("RequestHostCallback", "Geolocation", "");
        }

        /// <summary>
        /// Order per frame: publish focus, run the periodic collection, advance the controller by
        /// the frame time, then read input. Input therefore reaches a scene that has already
        /// advanced this frame.
        /// </summary>
        private void GameLoopRoutine()
        {
            Controller.Instance.ApplicationFocus = _onFocus;

            CallGabargeCollector();

            if (Controller.Instance != null)
            {
                Controller.Instance.Update(TimeSpan.FromSeconds(Time.deltaTime));
            }

            GetUserInput();
        }

        /// <summary>
        /// Reloads the currently loaded level, which rebuilds this component from scratch.
        /// </summary>
        private void RestartGame()
        {
            Application.LoadLevel(Application.loadedLevel);
        }

        /// <summary>
        /// Message box handler: the application quits only when the box reports Close.
        /// </summary>
        private void QuitGame(object sender, MessageBoxArgs e)
        {
            if (e.Close)
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Trata e envia o evento de input do usuário
        /// </summary>
        private void GetUserInput()
        {
            if (Controller.Instance == null)
            {
                return;
            }

            // Horizontal divisor for converting screen x to design x; it may be swapped for the
            // height factor below.
            var fixedWidth = _scaleFactorWidth;
            if (Input.GetKeyDown(KeyCode.Escape) && Controller.Instance != null)
            {
                Controller.Instance.WarnBackButtonPressed();
            }

            // With the width fix on and a screen narrower than the uniformly scaled game,
            // ApplyScale scales x by the height factor, so input must divide by the same factor to
            // land on the drawn sprites.
            if (GameConstants.UseWidthScaleFix && Screen.width < GameConstants.DefaultGameWidth*_scaleFactorHeight)
            {
                fixedWidth = _scaleFactorHeight;
            }

            // Touch scrolling runs first. A finger that is dragging a scroll view must not also
            // press buttons under it, so the method returns before any mouse events.
            if (Controller.Instance.EnableTouch)
            {
                MoveTouchScroll();
                if (_dragging)
                {
                    return;
                }
            }

            // Unity's mouse origin is bottom-left while GUI coordinates start top-left, hence the
            // y flip. Example with a 960x640 design on a 1920x1280 screen and no shift: mouse
            // (400, 300) becomes (400/2, 640 - 300/2) = (200, 490).
            if (Input.GetMouseButton(0))
            {
                // The first frame of a press becomes a click; every later frame with the button
                // still down becomes a drag at the current position.
                if (!_hasClicked)
                {
                    _hasClicked = true;
                    Controller.Instance.WarnScreenOfClick(new Vector2D(Input.mousePosition.x/fixedWidth - _scaleDiff,
                        GameConstants.DefaultGameHeight - Input.mousePosition.y/_scaleFactorHeight));
                }
                else
                {
                    Controller.Instance.WarnScreenOfDrag(new Vector2D(Input.mousePosition.x/fixedWidth - _scaleDiff,
                        GameConstants.DefaultGameHeight - Input.mousePosition.y/_scaleFactorHeight));
                }
            }

            // A release always follows the click/drag branch in the same frame and re-arms
            // _hasClicked for the next press.
            if (Input.GetMouseButtonUp(0))
            {
                _hasClicked = false;

                Controller.Instance.WarnScreenOfRelease(new Vector2D(Input.mousePosition.x/fixedWidth - _scaleDiff,
                    GameConstants.DefaultGameHeight - Input.mousePosition.y/_scaleFactorHeight));
            }

            // The pointer position is published every frame, pressed or not, using the same
            // mapping as the click events.
            Controller.Instance.ActiveScene.MousePosition = new Vector2D(Input.mousePosition.x/fixedWidth - _scaleDiff,
                GameConstants.DefaultGameHeight - Input.mousePosition.y/_scaleFactorHeight);
        }

        /// <summary>
        /// Turns one-finger swipes into smooth scrolling of the first ScrollSprite found in the
        /// active scene's elements. It accumulates a target offset from touch deltas, eases the
        /// actual offset toward it, clamps both to the content limits and mirrors the result into
        /// _scrollPosition.
        /// </summary>
        private void MoveTouchScroll()
        {
            if (Input.touchCount == 1)
            {
                var touch = Input.touches[0];
                if (touch.phase == TouchPhase.Moved)
                {
                    // Deltas are multiplied by 20 for device type codes 4 and 5 and by 5 for all
                    // others. x is subtracted so dragging left scrolls content right; y is added
                    // because touch y grows upward while the scroll offset grows downward.
                    if (EvritroConstants.DeviceTypeCode == 4 || EvritroConstants.DeviceTypeCode == 5)
                    {
                        _amoughMoved.x -= touch.deltaPosition.x*20;
                        _amoughMoved.y += touch.deltaPosition.y*20;    
                    }
                    else
                    {
                        _amoughMoved.x -= touch.deltaPosition.x*5;
                        _amoughMoved.y += touch.deltaPosition.y*5;
                    }

                    // A move of more than 4 pixels on either axis in one frame counts as a drag.
                    // It stays a drag until the touch count changes from one.
                    if (touch.deltaPosition.x > 4 || touch.deltaPosition.x < -4 || touch.deltaPosition.y > 4 ||
                        touch.deltaPosition.y < -4)
                    {
                        _dragging = true;
                    }
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    _dragTime = 0;
                }
            }
            else if (Input.touchCount != 1)
            {
                _dragging = false;
                _dragTime = 0;
            }

            // Only the first ScrollSprite among all element sprites of the active scene is driven
            // by touch; any other scroll views get only their own scrollbar handling in
            // RenderVerticalScroll.
            if (Controller.Instance.ActiveScene.Elements.SelectMany(e => e.Sprites, (e, s) => new {e, s}).Where(e => e.s is ScrollSprite).Select(e => e.s).Any())
            {
                var scrollSprite = (ScrollSprite)Controller.Instance.ActiveScene.Elements.SelectMany(e => e.Sprites, (e, s) => new { e, s }).Where(e => e.s is ScrollSprite).Select(e => e.s).First();


                if (!scrollSprite.Name.Equals(_lastScrollName))
                {
                    _amoughMoved = new Vector2(0, 0);
                }

                _lastScrollName = scrollSprite.Name;

                var scrollName = scrollSprite.Name;

                // Each frame covers (target - current) / 0.3 * deltaTime. For example, with target
                // 300, current 0 and a 0.016 s frame, it moves 16 units, about 5% of the remaining
                // distance at 60 fps, so the motion slows as it nears the target.
                var scrollLastX = (_amoughMoved.x - scrollSprite.ScrollPosition.X)/0.3f*Time.deltaTime;
                var scrollLastY = (_amoughMoved.y - scrollSprite.ScrollPosition.Y)/0.3f*Time.deltaTime;

                // Limitando o scroll
                //Toda vez que fazemos um drag criando um impulso perdemos o ponto de parada do movimento, uma medida para
                //Contornar isso é setar o amoughMoved para o ponte certo.
                var posY = scrollSprite.ScrollPosition.Y + scrollLastY;
                var posX = scrollSprite.ScrollPosition.X + scrollLastX;
                // The limits are content size minus viewport size. With content 1200 high and a
                // viewport 400 high, y may range from 0 to 800.
                var limitY = scrollSprite.ScrollSize.Height - scrollSprite.BeginScrollPosition.Height;
                var limitX = scrollSprite.ScrollSize.Width - scrollSprite.BeginScrollPosition.Width;

                // The target is clamped along with the position; otherwise it would stay beyond
                // the edge and the view would keep pressing against the limit after the finger
                // stops.
                if (posY < 0)
                {
                    posY = 0;
                    _amoughMoved.y = 0;
                }
                else if (posY > limitY)
                {
                    posY = limitY;
                    _amoughMoved.y = (float) limitY;
                }

                if (posX < 0)
                {
                    posX = 0;
                    _amoughMoved.x = 0;
                }

                if (posX > limitX)
                {
                    posX = limitX;
                    _amoughMoved.x = (float) limitX;
                }

                // The clamped offset goes back to the sprite, which RenderVerticalScroll reads on
                // its next pass.
                scrollSprite.ScrollPosition = new Vector2D(posX, posY);
                _scrollPosition[scrollName] = new Vector2((float) scrollSprite.ScrollPosition.X,
                    (float) scrollSprite.ScrollPosition.Y);
            }
        }

        /// <summary>
        /// Aciona o garbage collector do C#
        /// </summary>
        private static void CallGabargeCollector()
        {
            // A full collection runs on every 30th frame, e.g. frames 30, 60 and 90.
            if (Time.frameCount%30 == 0)
            {
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Unity sends this when the application is paused or resumed. Focus becomes the opposite
        /// of the pause state, and the scene's Pause is called only if it has pause elements to
        /// show.
        /// </summary>
        public void OnApplicationPause(bool paused)
        {
            _onFocus = !paused;

            if (Controller.Instance != null && Controller.Instance.ActiveScene != null &&
                Controller.Instance.ActiveScene.PauseElements != null &&
                Controller.Instance.ActiveScene.PauseElements.Count > 0)
            {
                Controller.Instance.ActiveScene.Pause();
            }
        }

        /// <summary>
        /// Flips _onFocus, which GameLoopRoutine hands to the controller each frame;
        /// OnApplicationPause sets the same flag directly.
        /// </summary>
        public void OnApplicationFocus()
        {
            _onFocus = !_onFocus;
        }

        /// <summary>
        /// Computes scale factors, optionally starts loading the resource bundle with the loading
        /// image shown until OnBundleLoaded arrives, then loads the cache and the configuration
        /// file.
        /// </summary>
        public virtual void InitializeGame()
        {
            DefineScaleFactor();

            if (_initLoadBundle)
            {
                _shouldDrawLoad = true;
                Device.Engine.ManagerHelper.Content.OnBundleLoaded += Content_OnBundleLoaded;
                Device.Engine.ManagerHelper.Content.LoadBundle("BundleResource");
            }

            Device.Engine.ManagerHelper.Cache.Load();
            Device.Engine.ManagerHelper.Configuration.LoadFromFile();
        }

        /// <summary>
        /// Runs on every OnGUI pass before drawing, so per-scene state is reset before the new
        /// scene paints its first frame. A scene counts as new when its name differs from the one
        /// seen last.
        /// </summary>
        private void ChangeScene()
        {
            var scene = Controller.Instance.ActiveScene;
            if (scene == null)
            {
                return;
            }

            if (_currentScene != scene.Name)
            {
                _amoughMoved = new Vector2(0, 0);
                // Fresh collections make the next scene request its remote images again from an
                // empty cache and queue.
                _resourcesDownloaded = new Dictionary<string, object>();
                _resourcesToDownload = new Queue<string>();
                _textBoxTexts.Clear();
                _passWordTexts.Clear();

                // Unloading runs as a coroutine, so it does not block this GUI pass.
                StartCoroutine(UnloadAssets());

                // The loading image shows until the first texture of the new scene is drawn
                // through DrawTexture.
                _shouldDrawLoad = true;

                if (_adExibitionControl != null)
                {
                    _adExibitionControl.HideAD();
                    _adExibitionControl = null;
                }

                _currentScene = scene.Name;

                CallGC();
            }
        }

        /// <summary>
        /// Plays the scene's music looped at half volume. IsPlayingMusic is only set when audio is
        /// not muted, so DrawScene calls this again on each pass while muted and the music starts
        /// on the first pass after unmuting.
        /// </summary>
        public virtual void LoadSceneMusic(Scene scene)
        {
            if (string.IsNullOrEmpty(scene.MusicResource))
            {
                return;
            }
            var sound = new Sound
                            {
                                IsMusic = true,
                                IsAutoLoop = true,
                                Resource = scene.MusicResource,
                                Volume = 0.5
                            };

            if (!Device.Engine.ManagerHelper.Audio.IsMuted)
            {
                Device.Engine.ManagerHelper.Audio.Play(sound);
                scene.IsPlayingMusic = true;
            }
        }

        /// <summary>
        /// Example with a 960x640 design on an 1136x640 screen: width factor ≈ 1.183, height factor
        /// 1, scaled size 960x640. Under the width fix, both branches give a value of at most zero,
        /// -|scaledWidth - screenWidth| / 2, here -88.
        /// </summary>
        private void DefineScaleFactor()
        {
            var screenHeight = Screen.height;
            var screenWidth = Screen.width;
            _scaleFactorWidth = ((float) screenWidth)/GameConstants.DefaultGameWidth;
            _scaleFactorHeight = ((float) screenHeight)/GameConstants.DefaultGameHeight;

            _scaledWidth = GameConstants.DefaultGameWidth*_scaleFactorHeight;
            _scaledHeight = GameConstants.DefaultGameHeight*_scaleFactorHeight;

            if (GameConstants.UseWidthScaleFix)
            {
                if (_scaledWidth > screenWidth)
                {
                    _scaleDiff = (screenWidth - _scaledWidth)/2;
                }
                else
                {
                    _scaleDiff = (_scaledWidth - screenWidth)/2;
                }
            }
        }

        /// <summary>
        /// Apenas aplica o ajuste no objeto GUI para ajustar a resolução da tela
        /// </summary>
        protected void ApplyScale()
        {
            // Without the width fix, the GUI is stretched independently on each axis. With it, a
            // screen narrower than the uniformly scaled game is scaled by the height factor on
            // both axes; a wider screen is stretched and gets no shift.
            if (!GameConstants.UseWidthScaleFix)
            {
                GUIUtility.ScaleAroundPivot(new Vector2(_scaleFactorWidth, _scaleFactorHeight), Vector2.zero);
            }
            else
            {
                // Ajusta o jogo para a tela esquerda
                if (Screen.width < _scaledWidth)
                {
                    if (_scaleFactorHeight > 1)
                    {
                        // The halving does not build up across passes, because OnGUI calls
                        // DefineScaleFactor again just before ApplyScale.
                        _scaleDiff = _scaleDiff/2;
                    }
                    GUIUtility.ScaleAroundPivot(new Vector2(_scaleFactorHeight, _scaleFactorHeight), Vector2.zero);
                }
                // Ajusta o jogo para a tela do meio
                else
                {
                    _scaleDiff = 0;
                    GUIUtility.ScaleAroundPivot(new Vector2(_scaleFactorWidth, _scaleFactorHeight), Vector2.zero);
                }
            }
        }

        /// <summary>
        /// Remove a a aplicação de escala da tela.
        /// </summary>
        protected void RemoveScale()
        {
            GUIUtility.ScaleAroundPivot(new Vector2(-_scaleFactorWidth, -_scaleFactorHeight), Vector2.zero);
        }

        /// <summary>
        /// Loads the loading image from Resources on every call and stretches it over the design
        /// area; OnGUI calls it inside the scaled group.
        /// </summary>
        public virtual void ShowLoading()
        {
            var tex = Resources.Load("Images/" + Controller.Instance.LoadingResource) as Texture;

            GUI.DrawTexture(new Rect(0, 0, GameConstants.DefaultGameWidth, GameConstants.DefaultGameHeight), tex);
        }

        /// <summary>
        /// Unity calls this several times per frame, once per GUI event. The order matters: Enter
        /// handling, scale factors, real-size loading image before scaling, then the scaled group
        /// holding the scene reset, scaled loading image, scene drawing and focus notification, and
        /// finally the debug log.
        /// </summary>
        private void OnGUI()
        {
            if (Controller.Instance == null)
            {
                return;
            }

            // Enter is passed to the active scene's elements and then consumed, so text fields
            // drawn later in the pass do not also receive it.
            if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Return)
            {
                if (Controller.Instance.ActiveScene != null)
                {
                    Controller.Instance.ActiveScene.WarnElementsOfEnter();
                }
                Event.current.Use();
            }

            DefineScaleFactor();

            // Drawn before ApplyScale, so the image keeps its own pixel size and is centred on the
            // real screen.
            if (IsLoadingRealSize)
            {
                if (_shouldDrawLoad || ManagerHelper.Content.IsLoading)
                {
                    var tex = Resources.Load("Images/" + Controller.Instance.LoadingResource) as Texture;
                    GUI.DrawTexture(new Rect(Screen.width/2 - tex.width/2, Screen.height/2 - tex.height/2, tex.width, tex.height), tex);
                }
            }

            ApplyScale();
            // The group starts at the horizontal shift, and its 9999 size is large enough that
            // sprites are not clipped by the group.
            GUI.BeginGroup(new Rect(_scaleDiff, 0, 9999, 9999));

            ChangeScene();
            if (!IsLoadingRealSize)
            {
                if (_shouldDrawLoad || ManagerHelper.Content.IsLoading)
                {
                    ShowLoading();
                }
            }

            Draw();
            FocusChangeControl();

            GUI.EndGroup();
            // The log is drawn after the group closes, so it ignores the horizontal shift.
            if (DebugMode)
            {
                RenderDebugLog();
            }
        }

        /// <summary>
        /// Reads the focused control's name and passes it to subscribers; nothing is sent when
        /// there are no subscribers or when nothing has focus.
        /// </summary>
        private void FocusChangeControl()
        {
            if (_onFocusChange != null)
            {
                var currentFocus = GUI.GetNameOfFocusedControl();
                if (string.IsNullOrEmpty(currentFocus))
                {
                    return;
                }
                _onFocusChange(GUI.GetNameOfFocusedControl());
            }
        }

        /// <summary>
        /// Lists the engine's debug log in a scroll view. The content height reserves 60 units per
        /// entry while labels are placed every 55; for example, 10 entries give a 600-unit-high
        /// content area.
        /// </summary>
        private void RenderDebugLog()
        {
            var labelStyle = new GUIStyle();
            labelStyle.fontSize = 30;
            labelStyle.normal.textColor = Color.black;
            _scrollDebug = GUI.BeginScrollView(new Rect(0, 0, GameConstants.DefaultGameWidth - 100, 600), _scrollDebug,  new Rect(0, 0, GameConstants.DefaultGameWidth - 50, 60* Device.Engine.Shared.DebugManager.Instance.DebugLog.Count));
            for (var i = 0; i < Device.Engine.Shared.DebugManager.Instance.DebugLog.Count; i++)
            {
                labelStyle.wordWrap = true;
                GUI.Label(new Rect(0, i*55, 400, 50), Device.Engine.Shared.DebugManager.Instance.DebugLog[i], labelStyle);
            }
        
            GUI.EndScrollView();
        }

        /// <summary>
        /// The active scene is drawn first and its non-null child scenes afterwards, so children
        /// paint over it.
        /// </summary>
        protected virtual void Draw()
        {
            if (Controller.Instance.ActiveScene == null)
            {
                return;
            }

            //Desenhando as cenas
            DrawScene(Controller.Instance.ActiveScene);
            foreach (var scene in Controller.Instance.ActiveScene.ChildScenes)
            {
                if (scene != null)
                {
                    DrawScene(scene);
                }
            }
        }

        /// <summary>
        /// Gathers visible scene-level sprites, then sprites of visible elements, then sprites of
        /// visible pause elements, and renders them sorted by Z ascending so higher Z ends up on
        /// top. OrderBy is stable, so sprites with equal Z keep that gathering order.
        /// </summary>
        protected void DrawScene(Scene scene)
        {
            if (scene == null)
            {
                return;
            }
            var mask = scene.Mask;

            // Every scene is given the design size, whatever size it had before.
            scene.Width = GameConstants.DefaultGameWidth;
            scene.Height = GameConstants.DefaultGameHeight;

            if (!string.IsNullOrEmpty(scene.MusicResource) && !scene.IsPlayingMusic)
            {
                LoadSceneMusic(scene);
            }
            var spritesToDraw = new List<Sprite>();

            for (var k = 0; k < scene.Sprites.Count; k++)
            {
                var sprite = scene.Sprites[k];

                // A hidden ad sprite hides the existing ad instead of being drawn. Other hidden
                // sprites are skipped.
                if (_adExibitionControl != null && sprite.Type == SpriteType.Ad && !sprite.IsVisible)
                {
                    _adExibitionControl.HideAD();
                }
                else if (sprite.IsVisible == true)
                {
                    spritesToDraw.Add(sprite);
                }
            }

            foreach (var element in scene.Elements)
            {
                if (element.IsVisible == false)
                {
                    continue;
                }

                foreach (var sprite in element.Sprites)
                {
                    if (sprite.IsVisible == false)
                    {
                        continue;
                    }

                    spritesToDraw.Add(sprite);
                }
            }

            foreach (var element in scene.PauseElements)
            {
                if (element.IsVisible == false)
                {
                    continue;
                }

                foreach (var sprite in element.Sprites)
                {
                    if (sprite.IsVisible == false)
                    {
                        continue;
                    }

                    spritesToDraw.Add(sprite);
                }
            }
            // The scene mask is handed to every sprite, but only image and button sprites use it.
            foreach (var sprite in spritesToDraw.OrderBy(n => n.CurrentPosition.Z))
            {
                RenderSprite(sprite.Name, sprite, sprite.Parent, mask);
            }
        }

        /// <summary>
        /// Draws one texture. Without a mask, it places the sprite by its parent's container
        /// alignment, skips it if off screen and applies opacity, rotation and flip. With a mask,
        /// it draws only the part of the sprite inside the mask, and only during Repaint events.
        /// </summary>
        private void DrawTexture(Sprite elementSprite, Texture texture, Mask mask)
        {
            // Any drawn texture counts as content having arrived, so the loading image is hidden.
            _shouldDrawLoad = false;
            if (mask == null)
            {
                Vector2 posToDraw = new Vector2();

                // For container parents the sprite's Y is relative to the parent's band. Example
                // with design height 640, parent height 200 and sprite Y 10: Top gives 10, Center
                // gives 320 - 100 + 10 = 230, Bottom gives 640 - 200 + 10 = 450. Other alignment
                // values leave the position at (0, 0).
                if (elementSprite.Parent.IsContainer)
                {
                    switch (elementSprite.Parent.Alignment)
                    {
                        case ElementAlign.Top:
                            posToDraw = new Vector2((float) elementSprite.CurrentPosition.X,
                                (float) (0 + elementSprite.CurrentPosition.Y));
                            break;
                        case ElementAlign.Center:
                            posToDraw = new Vector2((float) elementSprite.CurrentPosition.X,
                                (float) (GameConstants.DefaultGameHeight/2 - elementSprite.Parent.Height/2) +
                                (float) elementSprite.CurrentPosition.Y);
                            break;
                        case ElementAlign.Bottom:
                            posToDraw = new Vector2((float) elementSprite.CurrentPosition.X,
                                (float) (GameConstants.DefaultGameHeight - elementSprite.Parent.Height +
                                         elementSprite.CurrentPosition.Y));
                            break;
                    }
                }
                else
                {
                    posToDraw = new Vector2((float) elementSprite.CurrentPosition.X,
                        (float) elementSprite.CurrentPosition.Y);
                }


                // Culling uses the texture's pixel size rather than the sprite's Width/Height to
                // decide how far past the edges a top-left corner may lie.
                if (!InsedScreenRectangle(posToDraw, texture.width, texture.height))
                {
                    return;
                }

                // Opacity travels through GUI.color's alpha and is reset to opaque after drawing,
                // so it does not leak into later controls.
                GUI.color = new Color(1, 1, 1, (float) elementSprite.Opacity);

                // Rotation is applied before drawing and undone afterwards with the negated angle
                // around the same pivot, so later sprites are not rotated.
                if (elementSprite.RotationAngle != 0)
                {
                    GUIUtility.RotateAroundPivot((float) elementSprite.RotationAngle,
                        new Vector2((float) (elementSprite.RotationCenter.X*_scaleFactorWidth),
                            (float) (elementSprite.RotationCenter.Y*_scaleFactorHeight)));
                }
                switch (elementSprite.Flip)
                {
                    // Only the unflipped case names the control, so focus notifications can only
                    // report unflipped textures.
                    case Flip.Normal:
                        GUI.SetNextControlName(elementSprite.Name);
                        GUI.DrawTexture(
                            new Rect(posToDraw.x, posToDraw.y, (float) elementSprite.Width,
                                (float) elementSprite.Height), texture);


                        break;
                    // A negative width that starts at the right edge mirrors the texture
                    // horizontally; FlipY does the same vertically with height.
                    case Flip.FlipX:
                        GUI.DrawTexture(
                            new Rect((float) (posToDraw.x + elementSprite.Width), posToDraw.y,
                                (float) -elementSprite.Width, (float) elementSprite.Height), texture);
                        break;
                    case Flip.FlipY:
                        GUI.DrawTexture(
                             new Rect(posToDraw.x, (float)(posToDraw.y + elementSprite.Height),
                                 (float) elementSprite.Width, (float) -elementSprite.Height), texture);
                        break;
                    default:
                        GUI.DrawTexture(
                             new Rect(posToDraw.x, posToDraw.y, (float)elementSprite.Width, (float)elementSprite.Height), texture);
                        break;
                }
                if (elementSprite.RotationAngle != 0)
                {
                    GUIUtility.RotateAroundPivot(-(float)elementSprite.RotationAngle,
                        new Vector2((float) (elementSprite.RotationCenter.X*_scaleFactorWidth),
                            (float) (elementSprite.RotationCenter.Y*_scaleFactorHeight)));
                }
                GUI.color = new Color(1, 1, 1, 1);

                return;
            }

            var spriteWidth = (float) elementSprite.Width;
            var spriteHeight = (float) elementSprite.Height;
            var spriteX = (float) elementSprite.CurrentPosition.X;
            var spriteY = (float) elementSprite.CurrentPosition.Y;
            var rectangleWidth = spriteWidth;
            var rectangleHeight = 0f;

            // DrawTextureWithTexCoords only paints, so layout and input events are skipped for
            // masked sprites.
            if (Event.current.type != EventType.Repaint)
            {
                return;
            }
            // Something is drawn only when the sprite's right edge passes the mask's left edge and
            // the mask's bottom lies below the sprite's top. The visible width runs from the
            // mask's left edge to the sprite's right edge; the cut-off height is whatever lies
            // below the mask's bottom.
            if (spriteX + spriteWidth > mask.Position.X && mask.Position.Y + mask.Height > spriteY)
            {
                rectangleWidth = (float) (spriteX + spriteWidth - mask.Position.X);
                rectangleHeight = (float) (spriteY + spriteHeight - mask.Position.Y - mask.Height);
                if (mask.Position.X >= spriteX)
                {
                    rectangleWidth = spriteX + spriteWidth - (int) mask.Position.X;
                }
                if (mask.Position.Y + mask.Height < spriteY + spriteHeight)
                {
                    rectangleHeight = (float) (spriteY + spriteHeight - mask.Position.Y - mask.Height);
                }
                if (mask.Position.X < spriteX && mask.Position.Y + mask.Height > spriteY + spriteHeight)
                {
                    rectangleWidth = spriteWidth;
                    rectangleHeight = 0;
                }
                // Example: sprite at (100, 50) sized 200x100, mask at (150, 0) sized 120 high.
                // Visible width = 300 - 150 = 150, cut-off height = 150 - 120 = 30, drawn height
                // 70. The sprite is drawn at x 150 with texture coordinates u 0.25..1 and v
                // 0.3..1; since v starts at the bottom, that is the texture's top 70%.
                var coordinateHeight = spriteHeight - rectangleHeight;

                if (coordinateHeight > spriteHeight)
                {
                    coordinateHeight = spriteHeight;
                }
                if (rectangleWidth > spriteWidth)
                {
                    rectangleWidth = spriteWidth;
                }
                GUI.DrawTextureWithTexCoords(
                    new Rect(spriteX + spriteWidth - rectangleWidth, spriteY,
                        rectangleWidth,
                        coordinateHeight),
                    texture,
                    new Rect(1 - rectangleWidth/spriteWidth, 1 - coordinateHeight/spriteHeight,
                        rectangleWidth/spriteWidth, coordinateHeight/spriteHeight));
            }
        }

        /// <summary>
        /// Rect.Contains includes the minimum edge and excludes the maximum. With a 960-wide design
        /// and a 100-pixel texture, x is accepted from -100 up to but not including 960, and y
        /// works the same way.
        /// </summary>
        private bool InsedScreenRectangle(Vector2 positionToDraw, int width, int height)
        {
            var screenRange = new Rect(-width, -height, GameConstants.DefaultGameWidth + width, GameConstants.DefaultGameHeight + height);
            return screenRange.Contains(positionToDraw);
        }

        /// <summary>
        /// Sends a sprite to its renderer by type; image and button sprites both go through the
        /// texture path, and any type not listed draws nothing.
        /// </summary>
        public void RenderSprite(string elementName, Sprite elementSprite, Element parentElement, Mask mask)
        {
            switch (elementSprite.Type)
            {
                case SpriteType.Image:
                case SpriteType.Button:
                    RenderTexture(elementSprite, mask);
                    break;
                case SpriteType.Password:
                    RenderPasswordBox(elementName, elementSprite, parentElement);
                    break;
                case SpriteType.Label:
                    RenderLabel(elementSprite);
                    break;
                case SpriteType.Ad:
                    RenderAd(elementSprite);
                    break;
                case SpriteType.TextBox:
                    RenderTextBox(elementName, elementSprite, parentElement);
                    break;
                case SpriteType.VScroll:
                    RenderVerticalScroll(elementName, elementSprite, parentElement);
                    break;
            }
        }

        /// <summary>
        /// Draws a scroll view whose viewport is BeginScrollPosition and whose content is
        /// ScrollSize. It starts from the sprite's stored offset, takes back any change made by the
        /// scrollbar and writes it to the sprite and to the first same-named ScrollSprite of the
        /// active scene. The child sprites are drawn in content coordinates.
        /// </summary>
        private void RenderVerticalScroll(string elementName, Sprite elementSprite, Element parentElement)
        {
            var scrollSprites = ((ScrollSprite) elementSprite).ScrollSprites;

            var scrollSprite = (ScrollSprite) elementSprite;
            // Makes sure a dictionary entry exists before the indexer reads it below.
            if (!_scrollPosition.ContainsKey(scrollSprite.Name))
            {
                _scrollPosition.Add(scrollSprite.Name, new Vector2());
            }

            GUI.skin = ScrollSkin;

            Rect beginScrollPositionRect = new Rect((float) scrollSprite.BeginScrollPosition.Position.X,
                                                    (float) scrollSprite.BeginScrollPosition.Position.Y,
                                                    (float) scrollSprite.BeginScrollPosition.Width,
                                                    (float) scrollSprite.BeginScrollPosition.Height);

            Rect ScrollSize = new Rect((float) scrollSprite.ScrollSize.Position.X,
                                       (float) scrollSprite.ScrollSize.Position.Y,
                                       (float) scrollSprite.ScrollSize.Width, (float) scrollSprite.ScrollSize.Height);

            GUI.skin.verticalScrollbar.padding.bottom = scrollSprite.Paddding;
            // The offset is seeded from the sprite every pass, with y cut to a whole number, so
            // offsets set by MoveTouchScroll take effect here.
            _scrollPosition[scrollSprite.Name] = new Vector2((float) scrollSprite.ScrollPosition.X,
                                                             (int) scrollSprite.ScrollPosition.Y);
            // BeginScrollView returns the offset after this event, possibly moved by the scrollbar
            // or mouse wheel.
            _scrollPosition[scrollSprite.Name] = GUI.BeginScrollView(beginScrollPositionRect,
                                                                     _scrollPosition[scrollSprite.Name],
                                                                     ScrollSize, false, false);
            scrollSprite.ScrollPosition = new Vector2D(_scrollPosition[scrollSprite.Name].x,
                                                       _scrollPosition[scrollSprite.Name].y);

            var scroll =
                Controller.Instance.ActiveScene.Elements.SelectMany(e => e.Sprites, (e, s) => new {e, s}).Where(
                    e => e.s is ScrollSprite && e.s.Name.Equals(scrollSprite.Name)).Select(e => e.s);

            if (scroll.Any())
            {
                ((ScrollSprite) scroll.ToList()[0]).ScrollPosition = new Vector2D(_scrollPosition[scrollSprite.Name].x,
                    _scrollPosition[scrollSprite.Name].y);
            }
            // Remote images already downloaded are drawn directly with their opacity; those not
            // yet downloaded go through RenderSprite, whose texture path queues the download.
            // Local images come from the content manager and are skipped with a log line when
            // missing. Every child image is registered under the scroll sprite's name for focus
            // purposes.
            for (int i = 0; i < scrollSprites.Count; i++)
            {
                if (scrollSprites[i].IsVisible == false)
                {
                    continue;
                }
                if (scrollSprites[i].Type == SpriteType.Image || scrollSprites[i].Type == SpriteType.Button)
                {
                    if (scrollSprites[i].CurrentResource.Contains("http"))
                    {
                        string resouceKey = string.Empty;
                        resouceKey = scrollSprites[i].CurrentResource;
                        if (_resourcesDownloaded.ContainsKey(resouceKey) && _resourcesDownloaded[resouceKey] != null)
                        {
                            GUI.color = new Color(1, 1, 1, (float) scrollSprites[i].Opacity);
                            scrollSprites[i].StillLoading = false;
                            var texture = _resourcesDownloaded[resouceKey] as Texture;
                            GUI.SetNextControlName(elementSprite.Name);
                            GUI.DrawTexture(
                                new Rect((float) scrollSprites[i].CurrentPosition.X,
                                    (float) scrollSprites[i].CurrentPosition.Y, (float) scrollSprites[i].Width,
                                    (float) scrollSprites[i].Height), texture);
                            GUI.color = new Color(1, 1, 1, 1);
                        }
                        else
                        {
                            RenderSprite(scrollSprites[i].Name, scrollSprites[i], scrollSprites[i].Parent, null);
                        }
                    }
                    else if (!string.IsNullOrEmpty(scrollSprites[i].CurrentResource))
                    {
                        var texture =
                            (Texture)
                            ManagerHelper.Content.GetResource(scrollSprites[i].CurrentResource, ContentType.Texture);

                        if (texture == null)
                        {
                            Debug.Log("Problemas ao carregar: " + scrollSprites[i].CurrentResource);
                            continue;
                        }

                        GUI.SetNextControlName(elementSprite.Name);
                        GUI.DrawTexture(
                            new Rect((float) scrollSprites[i].CurrentPosition.X,
                                (float) scrollSprites[i].CurrentPosition.Y, (float) scrollSprites[i].Width,
                                (float) scrollSprites[i].Height), texture);
                    }
                }
                else if (scrollSprites[i].Type == SpriteType.Label)
                {
                    RenderLabel(scrollSprites[i]);
                }
                else
                {
                    RenderSprite(scrollSprites[i].Name, scrollSprites[i], scrollSprites[i].Parent, null);
                }
            }
            GUI.EndScrollView();
        }

        /// <summary>
        /// Three cases: a hidden sprite with an existing ad hides it; an existing ad is
        /// repositioned, shown and drawn on every pass; with no ad and a visible sprite, one is
        /// created from the sprite's ad index, size and aligned position. Creation failures are
        /// logged so the rest of the scene still draws.
        /// </summary>
        private void RenderAd(Sprite elementSprite)
        {
            if (elementSprite == null)
            {
                return;
            }

            if (elementSprite.IsVisible == false && _adExibitionControl != null)
            {
                _adExibitionControl.HideAD();
            }
            else if (_adExibitionControl != null)
            {
                Vector2 position = AlignAd(elementSprite);
                _adExibitionControl.Show(position);

                if (_adExibitionControl != null)
                {
                    _adExibitionControl.Draw();
                }
                return;
            }

            try
            {
                if (_adExibitionControl == null && elementSprite.IsVisible)
                {
                    var position = AlignAd(elementSprite);
                    _adExibitionControl = new AdExhibitionControl(this, elementSprite.AdIndex, "03-999-03-011", elementSprite.Width,
                        elementSprite.Height, position.x, position.y);
                }

                if (_adExibitionControl != null)
                {
                    _adExibitionControl.Draw();
                }
            }
            catch (Exception ex)
            {
                Debug.Log("Problemas ao instanciar o ad: " + ex.Message);
            }
        }
        
        /// <summary>
        /// Needs a GameObject tagged MainCamera. If that camera has more than one MonoBehaviour,
        /// the result holds alignment indices 0, 1 or 2 per axis instead of coordinates. Otherwise
        /// it holds design coordinates with margins: for a 960x640 design and a 320x50 ad,
        /// right/bottom gives (960 - 320 - 12, 640 - 50 - 12) = (628, 578).
        /// </summary>
        private Vector2 AlignAd(Sprite elementSprite)
        {
            var x = 0.0f;
            var y = 0.0f;
            
            if (GameObject.FindWithTag("MainCamera").GetComponents<MonoBehaviour>().Length > 1)
            {
                switch (elementSprite.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        y = 0.0f;
                        break;
                    case VerticalAlignment.Middle:
                        y = 1.0f;
                        break;
                    case VerticalAlignment.Bottom:
                        y = 2.0f;
                        break;
                }

                switch (elementSprite.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        x = 0.0f;
                        break;
                    case HorizontalAlignment.Center:
                        x = 1.0f;
                        break;
                    case HorizontalAlignment.Right:
                        x = 2.0f;
                        break;
                }
            }
            else
            {
                switch (elementSprite.VerticalAlignment)
                {
                    case VerticalAlignment.Top:
                        y = 5;
                        break;
                    case VerticalAlignment.Middle:
                        y = (int) (GameConstants.DefaultGameHeight/2 - elementSprite.Height/2);
                        break;
                    case VerticalAlignment.Bottom:
                        y = (int) (GameConstants.DefaultGameHeight - elementSprite.Height - 12);
                        break;
                }

                switch (elementSprite.HorizontalAlignment)
                {
                    case HorizontalAlignment.Left:
                        x = 12;
                        break;
                    case HorizontalAlignment.Center:
                        x = (int) (GameConstants.DefaultGameWidth/2 - elementSprite.Width/2);
                        break;
                    case HorizontalAlignment.Right:
                        x = (int) (GameConstants.DefaultGameWidth - elementSprite.Width - 12);
                        break;
                }
            }
            return new Vector2(x, y);
        }

        /// <summary>
        /// Label styling is written into the shared GUI.skin.label: font, size and colour through
        /// LoadCustomFonts, then alignment and font style here. These settings remain for later
        /// labels and for MeasureStringSize. Empty text draws nothing.
        /// </summary>
        private void RenderLabel(Sprite elementSprite)
        {
            if (string.IsNullOrEmpty(elementSprite.Text))
            {
                return;
            }

            GUI.skin.label.CalcSize(new GUIContent(elementSprite.Text));
            var ios = LoadCustomFonts(elementSprite);

            switch (elementSprite.TextAlignment)
            {
                case TextAligment.Left:
                    GUI.skin.label.alignment = (TextAnchor.MiddleLeft);
                    break;
                case TextAligment.Center:
                    GUI.skin.label.alignment = (TextAnchor.MiddleCenter);
                    break;
                case TextAligment.Right:
                    GUI.skin.label.alignment = (TextAnchor.MiddleRight);
                    break;
                default:
                    GUI.skin.label.alignment = (TextAnchor.MiddleLeft);
                    break;
            }

            switch (elementSprite.FontWeight)
            {
                case FontWeight.Normal:
                    GUI.skin.label.fontStyle = (FontStyle.Normal);
                    break;

                case FontWeight.Bold:
                    GUI.skin.label.fontStyle = (FontStyle.Bold);
                    break;
                case FontWeight.Italic:
                    GUI.skin.label.fontStyle = (FontStyle.Italic);
                    break;
                case FontWeight.BoldItalic:
                    GUI.skin.label.fontStyle = (FontStyle.BoldAndItalic);
                    break;
                default:
                    GUI.skin.label.fontStyle = (FontStyle.Normal);
                    break;
            }
            // The "lbl" suffix keeps a label's control name apart from a text box that has the
            // same sprite name.
            GUI.SetNextControlName(elementSprite.Name + "lbl");
            

            // LoadCustomFonts' result chooses between the plain position and one shifted down by
            // 8.5 units.
            if (!ios)
            {
                GUI.Label(new Rect((float) elementSprite.CurrentPosition.X, (float) elementSprite.CurrentPosition.Y,
                    (float) elementSprite.Width, (float) elementSprite.Height), elementSprite.Text);
            }
            else
            {
                GUI.Label(
                    new Rect((float) elementSprite.CurrentPosition.X, (float) elementSprite.CurrentPosition.Y + 8.5f,
                        (float) elementSprite.Width, (float) elementSprite.Height), elementSprite.Text);
            }
        }

        /// <summary>
        /// Password text starts empty, or as Password in DebugMode, and lives in _passWordTexts
        /// between passes. The font comes from Resources/Fonts under the name built by
        /// ParseFontName. Every pass reports the current text to the parent element, changed or
        /// not.
        /// </summary>
        private void RenderPasswordBox(string elementName, Sprite elementSprite, Element parentElement)
        {
            if (!_passWordTexts.ContainsKey(elementName))
            {
                _passWordTexts.Add(elementName, "");
                if (DebugMode)
                {
                    _passWordTexts[elementName] = Password;
                }
            }

            var style = new GUIStyle
            {
                fontStyle = FontStyle.Normal,
                font = Resources.Load("Fonts/" + ParseFontName(elementSprite)) as Font,
                wordWrap = true,
                normal = {textColor = ConvertHexToDec(elementSprite.FontColor)}
            };
            GUI.SetNextControlName(elementName);
            _passWordTexts[elementName] = GUI.PasswordField(new Rect((float) elementSprite.CurrentPosition.X,
                (float) elementSprite.CurrentPosition.Y, (float) elementSprite.Width, (float) elementSprite.Height),
                _passWordTexts[elementSprite.Name], '*', style);
            parentElement.WarnTextChanged(elementSprite.Name, _passWordTexts[elementName]);
        }

        /// <summary>
        /// Unnamed text boxes are skipped, because the name keys both the control and its stored
        /// text. The font is the part of FontType before the first dot, with " Bold" appended for
        /// bold weights. Justified leaves the new GUIStyle's default alignment.
        /// </summary>
        private void RenderTextBox(string elementName, Sprite elementSprite, Element parentElement)
        {
            GUI.skin.settings.cursorColor = Color.black;
            if (string.IsNullOrEmpty(elementSprite.Name))
            {
                Debug.Log("Textbox sem nome atribuido!");
                return;
            }

            var fontName = elementSprite.FontType.Contains(".")
                               ? elementSprite.FontType.Split('.')[0]
                               : elementSprite.FontType;

            Font fontToLoad;

            if (elementSprite.FontWeight == FontWeight.Bold || elementSprite.FontWeight == FontWeight.BoldItalic)
            {
                fontToLoad = Resources.Load("Fonts/" + fontName + " Bold") as Font;
            }
            else
            {
                fontToLoad = Resources.Load("Fonts/" + fontName) as Font;
            }

            var style = new GUIStyle
            {
                fontStyle = FontStyle.Normal,
                font = fontToLoad,
                wordWrap = elementSprite.WordWrap,
                fontSize = elementSprite.FontSize,
                normal = {textColor = ConvertHexToDec(elementSprite.FontColor)}
            };

            switch (elementSprite.TextAlignment)
            {
                case TextAligment.Left:
                    style.alignment = (TextAnchor.MiddleLeft);
                    break;
                case TextAligment.Center:
                    style.alignment = (TextAnchor.MiddleCenter);
                    break;
                case TextAligment.Right:
                    style.alignment = (TextAnchor.MiddleRight);
                    break;
                case TextAligment.Justified:
                    break;
            }

            // The stored text is seeded once per name from the sprite's text, or from UserName in
            // DebugMode.
            if (!_textBoxTexts.ContainsKey(elementSprite.Name))
            {
                _textBoxTexts.Add(elementSprite.Name,
                    string.IsNullOrEmpty(elementSprite.Text) ? string.Empty : elementSprite.Text);
                if (DebugMode)
                {
                    _textBoxTexts[elementSprite.Name] = UserName;
                }
            }

            // In DebugMode the dictionary holds the text and is copied to the first sprite of that
            // name in the active scene's elements; such a sprite must exist. Otherwise the
            // sprite's own Text is edited directly, with CharactersNumber 0 meaning no length
            // limit.
            if (DebugMode)
            {
                var sprite = Controller.Instance.ActiveScene.Elements.SelectMany(e => e.Sprites, (e, s) => new {e, s}).Where(
                    e => !string.IsNullOrEmpty(e.s.Name) && e.s.Name.Equals(elementSprite.Name)).Select(e => e.s).ToList()
                    [0];

                GUI.SetNextControlName(elementSprite.Name);
                if (elementSprite.CharactersNumber == 0)
                {
                    _textBoxTexts[elementSprite.Name] = GUI.TextField(new Rect((float) elementSprite.CurrentPosition.X,
                        (float) elementSprite.CurrentPosition.Y, (float) elementSprite.Width,
                        (float) elementSprite.Height), _textBoxTexts[elementSprite.Name], style);
                }
                else
                {
                    _textBoxTexts[elementSprite.Name] = GUI.TextField(new Rect((float) elementSprite.CurrentPosition.X,
                        (float) elementSprite.CurrentPosition.Y, (float) elementSprite.Width,
                        (float) elementSprite.Height), _textBoxTexts[elementSprite.Name],
                                                                      elementSprite.CharactersNumber, style);
                }
                sprite.Text = _textBoxTexts[elementSprite.Name];
            }
            else
            {
                if (elementSprite.Text == null)
                {
                    elementSprite.Text = string.Empty;
                }

                var rect = new Rect((float) elementSprite.CurrentPosition.X, (float) elementSprite.CurrentPosition.Y,
                    (float) elementSprite.Width, (float) elementSprite.Height);
                GUI.SetNextControlName(elementSprite.Name);

                // Device type codes 6 and 7 show the text read-only as a label.
                if (EvritroConstants.DeviceTypeCode == 6 || EvritroConstants.DeviceTypeCode == 7)
                {
                    GUI.Label(rect, elementSprite.Text, style);
                }
                else if (elementSprite.CharactersNumber == 0)
                {
                    // Line breaks are removed on every pass, so the text stays on one line.
                    elementSprite.Text = GUI.TextField(rect,
                        elementSprite.Text.Replace("\n", "").Replace("\r", ""),
                        style);
                }
                else
                {
                    elementSprite.Text = GUI.TextField(rect,
                        elementSprite.Text.Replace("\n", "").Replace("\r", ""),
                        elementSprite.CharactersNumber, style);
                }
            }
        }

        /// <summary>
        /// Only shows the loading image and marks the movie as playing; later calls do nothing.
        /// </summary>
        private void RenderMovie(Sprite elementSprite)
        {
            if (_isVideoPlaying)
            {
                return;
            }

            _shouldDrawLoad = true;

            _isVideoPlaying = true;
        }

        /// <summary>
        /// Sprites with no resource draw nothing, and sprites with Children go to the container
        /// path. A texture missing from the content manager is fetched from the web when the
        /// resource is a URL and only logged otherwise. Sprites in debug mode draw a labelled box
        /// instead of their texture.
        /// </summary>
        private void RenderTexture(Sprite elementSprite, Mask mask)

        {
            if (string.IsNullOrEmpty(elementSprite.CurrentResource))
            {
                return;
            }

            if (elementSprite.Children != null)
            {
                RenderContainerElement(elementSprite);
                return;
            }

            var texture = ManagerHelper.Content.GetResource(elementSprite.CurrentResource, ContentType.Texture) as Texture;
            if (texture == null)
            {
                if (elementSprite.CurrentResource.Contains("http"))
                {
                    LoadExternalImage(elementSprite, mask, texture);
                }
                else
                {
                    Debug.Log("Falha ao carregar o elemento: " + elementSprite.CurrentResource);
                }
                return;
            }

            if (!elementSprite.DebugMode)
            {
                DrawTexture(elementSprite, texture, mask);
            }
            else
            {
                GUI.Box(
                    new Rect((float) elementSprite.CurrentPosition.X, (float) elementSprite.CurrentPosition.Y,
                            (float) elementSprite.Width, (float) elementSprite.Height), "DEBUG");
            }
        }

        /// <summary>
        /// Draws a frame image with a downloaded child image centred inside it; only children whose
        /// resource contains "http" are handled. The child is fitted before drawing, and missing
        /// downloads are queued, with one queued URL started per call.
        /// </summary>
        private void RenderContainerElement(Sprite elementSprite)
        {
            if (elementSprite.Children.CurrentResource.Contains("http"))
            {
                string resouceKey = elementSprite.Children.CurrentResource;
                if (_resourcesDownloaded.ContainsKey(resouceKey))
                {
                    if (_resourcesDownloaded[resouceKey] != null && elementSprite.Children.IsVisible)
                    {
                        elementSprite.Children.StillLoading = false;
                        Texture texture = _resourcesDownloaded[resouceKey] as Texture;
                        // Images smaller than 460 on both sides are enlarged so the longer side
                        // becomes 460 with the aspect ratio kept; larger images keep their size.
                        // Example: 230x115 becomes 460x230.
                        if (texture.width < 460 && texture.height < 460)
                        {
                            float width, height;
                            if (texture.width > texture.height)
                            {
                                width = 460;
                                height = texture.height*(width/texture.width);
                            }
                            else
                            {
                                height = 460;
                                width = texture.width*(height/texture.height);
                            }
                            elementSprite.Children.Width = width;
                            elementSprite.Children.Height = height;
                        }
                        else
                        {
                            elementSprite.Children.Width = texture.width;
                            elementSprite.Children.Height = texture.height;
                        }
                        // Centring example: parent at x 100 and 600 wide with a child 460 wide
                        // gives 100 + 300 - 230 = 170.
                        elementSprite.Children.CurrentPosition = new Vector2D(
                            elementSprite.CurrentPosition.X + (elementSprite.Width/2) -
                            (elementSprite.Children.Width/2),
                            elementSprite.CurrentPosition.Y + (elementSprite.Height/2) -
                            (elementSprite.Children.Height/2), elementSprite.CurrentPosition.Z);
                        GUI.DrawTexture(new Rect((float) elementSprite.CurrentPosition.X,
                                                 (float) elementSprite.CurrentPosition.Y,
                                                 (float) elementSprite.Width, (float) elementSprite.Height),
                                        Resources.Load("Images/" +
                                                       elementSprite.CurrentResource) as Texture
                            );
                        GUI.DrawTexture(new Rect((float) elementSprite.Children.CurrentPosition.X,
                                                 (float) elementSprite.Children.CurrentPosition.Y,
                                                 (float) elementSprite.Children.Width,
                                                 (float) elementSprite.Children.Height), texture);
                    }
                }
                else
                {
                    // Queued only once per URL; the download is started below when the queue is
                    // drained.
                    if (!_resourcesToDownload.Contains(elementSprite.Children.CurrentResource))
                    {
                        _resourcesToDownload.Enqueue(elementSprite.Children.CurrentResource);

                        elementSprite.StillLoading = true;
                    }
                }
                if (_resourcesToDownload.Count > 0)
                {
                    string key = elementSprite.Children.CurrentResource;
                    elementSprite.Children.StillLoading = true;
                    string resource = _resourcesToDownload.Dequeue();
                    // Device type code 1 creates the request inline; the others go through
                    // LoadImageFromURL, which does the same with the dequeued URL as key.
                    if (EvritroConstants.DeviceTypeCode != 1)
                    {
                        LoadImageFromURL(resource);
                    }
                    else
                    {
                        if (!_resourcesDownloaded.ContainsKey(key))
                        {
                            _www.Add(new WWW(resource));
                            _resourcesDownloaded.Add(key, null);
                            StartCoroutine(DownloadImage(key, _www.Count - 1));
                        }
                    }
                }
            }
            else
            {
                Debug.Log("Falha ao carregar o elemento: " + elementSprite.CurrentResource);
            }
        }

        /// <summary>
        /// Draws a sprite whose resource is a URL once it has been downloaded, otherwise queues it.
        /// Sprites that list several resources are not drawn until every listed URL has a texture.
        /// Each call starts at most one queued download; OnGUI runs several times per frame, so
        /// several can start in one frame.
        /// </summary>
        private void LoadExternalImage(Sprite elementSprite, Mask mask, Texture texture)
        {
            string resouceKey = elementSprite.CurrentResource;
            if (_resourcesDownloaded.ContainsKey(resouceKey))
            {
                if (_resourcesDownloaded[resouceKey] != null && elementSprite.IsVisible)
                {
                    if (elementSprite.Resources.Count > 1)
                    {
                        var notAllDownloaded = false;
                        for (var i = 0; i < elementSprite.Resources.Count; i++)
                        {
                            string resource_to_verify = elementSprite.Resources[i];

                            if (!_resourcesDownloaded.ContainsKey(resource_to_verify) ||
                                _resourcesDownloaded[resource_to_verify] == null)
                            {
                                notAllDownloaded = true;
                            }
                        }

                        if (notAllDownloaded)
                        {
                            return;
                        }
                    }
                    elementSprite.StillLoading = false;
                    texture = _resourcesDownloaded[resouceKey] as Texture;
                    DrawTexture(elementSprite, texture, mask);
                }
            }
            else
            {
                if (!_resourcesToDownload.Contains(elementSprite.CurrentResource))
                {
                    _resourcesToDownload.Enqueue(elementSprite.CurrentResource);
                    elementSprite.StillLoading = true;
                }
            }
            if (_resourcesToDownload.Count > 0)
            {
                elementSprite.StillLoading = true;
                string resource = _resourcesToDownload.Dequeue();

                if (EvritroConstants.DeviceTypeCode != 1)
                {
                    LoadImageFromURL(resource);
                }
                else
                {
                    string key = resource;
                    if (!_resourcesDownloaded.ContainsKey(key))
                    {
                        _www.Add(new WWW(resource));
                        _resourcesDownloaded.Add(key, null);
                        StartCoroutine(DownloadImage(key, _www.Count - 1));
                    }
                }
            }
        }

        /// <summary>
        /// The null entry marks the URL as in flight, so later calls skip it. The index passed is
        /// the position of the WWW just appended.
        /// </summary>
        private void LoadImageFromURL(string resource)
        {
            string key = resource;
            if (!_resourcesDownloaded.ContainsKey(key))
            {
                _www.Add(new WWW(resource));
                _resourcesDownloaded.Add(key, null);
                StartCoroutine(DownloadImage(key, _www.Count - 1));
            }
        }

        /// <summary>
        /// One-shot handler: it unsubscribes itself and decodes the file bytes into a texture.
        /// LoadImage resizes it from the initial 256x256. The texture is stored under the first
        /// downloaded-resource key that contains the file name as a substring.
        /// </summary>
        private void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            ManagerHelper.File.OnLoadFileCompleted -= File_OnLoadFileCompleted;
            var tex = new Texture2D(256, 256, TextureFormat.RGBA32, false);
            if (tex.LoadImage(e.FileStream))
            {
                Debug.Log(tex.width + ":" + tex.height);
            }
            foreach (string valueKey in _resourcesDownloaded.Keys)
            {
                if (valueKey.Contains(e.FileName))
                {
                    _resourcesDownloaded[valueKey] = tex;
                    break;
                }
            }
        }

        /// <summary>
        /// Configures GUI.skin.label for a sprite. The font is the part of FontType before the
        /// first dot, with " Bold" for bold weights, taken from Resources/Fonts, plus the sprite's
        /// size and colour. A missing font or FontType falls back to Segoe UI in black. RenderLabel
        /// sets fontStyle again afterwards from FontWeight, replacing the style set here.
        /// </summary>
        private bool LoadCustomFonts(Sprite elementSprite)
        {
            elementSprite.Text.Trim();

            var isCustomFont = false;

            if (!isCustomFont)
            {
                if (elementSprite.FontType != null)
                {

                    var fontName = elementSprite.FontType.Contains(".")
                                    ? elementSprite.FontType.Split('.')[0]
                                    : elementSprite.FontType;
                    Font fontToLoad;

                    if (elementSprite.FontWeight == FontWeight.Bold || elementSprite.FontWeight == FontWeight.BoldItalic)
                    {
                        fontToLoad = Resources.Load("Fonts/" + fontName + " Bold") as Font;
                    }
                    else
                    {
                        fontToLoad = Resources.Load("Fonts/" + fontName) as Font;
                    }

                    if (fontToLoad != null)
                    {
                        GUI.skin.label.fontSize = elementSprite.FontSize;
                        GUI.skin.label.font = fontToLoad;
                        GUI.skin.label.normal.textColor = ConvertHexToDec(elementSprite.FontColor);
                    }
                    else
                    {
                        Debug.Log("Falha ao carregar: " + elementSprite.FontType + "Fonts/" +
                                  elementSprite.FontType.Split('.')[0] + " Bold");
                        fontToLoad = Resources.Load("Fonts/Segoe UI") as Font;
                        GUI.skin.label.font = fontToLoad;
                        GUI.skin.label.normal.textColor = Color.black;
                        GUI.skin.label.fontStyle = FontStyle.Normal;
                    }
                }
                else
                {
                    var fontToLoad = Resources.Load("Fonts/Segoe UI") as Font;
                    GUI.skin.label.font = fontToLoad;
                    GUI.skin.label.normal.textColor = Color.black;
                    GUI.skin.label.fontStyle = FontStyle.Normal;
                }
            }
            else
            {
                var fontToLoad = Resources.Load("Fonts/AdobeHeitiStd-Regular") as Font;
                GUI.skin.label.font = fontToLoad;
                if (!string.IsNullOrEmpty(elementSprite.FontColor))
                {
                    GUI.skin.label.normal.textColor = ConvertHexToDec(elementSprite.FontColor);
                    GUI.skin.label.fontStyle = FontStyle.Normal;
                }
            }

            return isCustomFont;
        }

        /// <summary>
        /// Example: FontType "Title.ttf" with FontSize 20 gives "Title - 20".
        /// </summary>
        private string ParseFontName(Sprite elementSprite)
        {
            return elementSprite.FontType.Split('.')[0] + " - " + elementSprite.FontSize;
        }

        /// <summary>
        /// Reads the text after '#' two hex digits at a time as red, green and blue. A string
        /// without '#' throws, digits past the sixth are ignored and the alpha is always 1.
        /// Example: "#FF8000" gives 255, 128, 0, i.e. (1, ~0.502, 0).
        /// </summary>
        private static Color ConvertHexToDec(string hexColor)
        {
            var ch = hexColor.Trim().Split('#')[1].ToCharArray();
            //Convert each byte
            float r, g, b;
            var combine = "";
            r = b = g = 0;
            for (var i = 0; i < ch.Length; i++)
            {
                combine += ch[i];

                if (i == 1)
                {
                    r = Convert.ToInt32(combine, 16);
                    combine = "";
                }
                else if (i == 3)
                {
                    g = Convert.ToInt32(combine, 16);
                    combine = "";
                }
                else if (i == 5)
                {
                    b = Convert.ToInt32(combine, 16);
                    combine = "";
                }
            }

            return new Color(r/255f, g/255f, b/255f);
        }

        /// <summary>
        /// Loads the resource bundle from local storage: the persistent data path, or the streaming
        /// assets path when the bundle ships with the build. For device type codes 4 and 5 a
        /// shipped bundle is read from inside the application archive, and the request goes through
        /// Unity's cache with version 1.
        /// </summary>
        public void DownloadLocalAssets()
        {
            _startLoadResources = false;
            var downloadPath = Application.persistentDataPath;

            if (GameConstants.IsBundleLocal)
            {
                downloadPath = Application.streamingAssetsPath;
            }

            var url = "File://" + downloadPath + "/BundleResource.unity3d";

            if (GameConstants.IsBundleLocal &&
                (EvritroConstants.DeviceTypeCode == 4 || EvritroConstants.DeviceTypeCode == 5))
            {
                url = "jar:File://" + Application.dataPath + "!/assets/BundleResource.unity3d";
            }

            if (EvritroConstants.DeviceTypeCode == 5 || EvritroConstants.DeviceTypeCode == 4)
            {
                _downloader = WWW.LoadFromCacheOrDownload(url, 1);
            }
            else
            {
                _downloader = new WWW(url);
            }
            StartCoroutine(DownloadAndCache());
        }

        /// <summary>
        /// Waits for the bundle request, then either logs the error or keeps the bundle in
        /// _bundles. Both outcomes dispose the request, mark loading complete, free memory and
        /// clear _initLoadBundle.
        /// </summary>
        private IEnumerator DownloadAndCache()
        {
            yield return _downloader;
            if (!string.IsNullOrEmpty(_downloader.error))
            {
                Debug.Log("Problemas ao carregar o bundle: " + _downloader.error);
                _downloader.Dispose();
                _downloader = null;

                _loadAssetsCompleted = true;

                GC.Collect();
                Resources.UnloadUnusedAssets();

                _initLoadBundle = false;
            }
            else
            {
                var bundle = _downloader.assetBundle;

                _bundles.Add(bundle);

                _downloader.Dispose();
                _downloader = null;

                _loadAssetsCompleted = true;
                GC.Collect();
                Resources.UnloadUnusedAssets();

                _initLoadBundle = false;
            }
        }

        /// <summary>
        /// Collects garbage, then yields until Unity has finished unloading unused assets.
        /// </summary>
        private IEnumerator UnloadAssets()
        {
            GC.Collect();
            yield return Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Replaces the URL's null entry in _resourcesDownloaded with the downloaded texture. A
        /// failed request, a missing texture, an 8x8 texture or an exception stores a fallback
        /// image from Resources instead, so the URL never stays in flight.
        /// </summary>
        private IEnumerator DownloadImage(string key, int index)
        {
            Debug.Log("Baixando (dentro da corrotina ): " + key);
            var downloader = _www[index];
            var hasError = false;

            if (downloader == null || string.IsNullOrEmpty(downloader.ToString()) || _resourcesDownloaded == null)
            {
                hasError = true;
            }

            yield return downloader;

            try
            {
                if (!hasError)
                {
                    while (!downloader.isDone)
                    {
                    }

                    if (downloader.texture == null)
                    {
                        Debug.Log("Nao baixou a imagem");
                        _resourcesDownloaded[key] = Resources.Load("Images/03-999-03-001-001") as Texture;
                    }
                    else if (CheckValideTexture(downloader.texture))
                    {
                        _resourcesDownloaded[key] = downloader.texture;
                    }
                    else
                    {
                        Debug.Log("Textura nao e valida");
                        _resourcesDownloaded[key] = Resources.Load("Images/03-999-03-001-001") as Texture;
                    }
                }
                else
                {
                    Debug.Log("Erro no download");
                    _resourcesDownloaded[key] = Resources.Load("Images/03-999-03-001-001") as Texture;
                }
            }
            catch (Exception e)
            {
                Debug.Log("Exceptiopn " + e.Message);
                _resourcesDownloaded[key] = Resources.Load("Images/03-999-03-001-001") as Texture;
            }
            hasError = false;
        }

        private static void CreateCache(WWW downloadResource)
        {
        }

        /// <summary>
        /// Textures of exactly 8x8 are treated as invalid; any other size is accepted.
        /// </summary>
        private bool CheckValideTexture(Texture2D texture2D)
        {
            if (texture2D.width == 8 && texture2D.height == 8)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Loads a subtitle text asset by file name without its extension, defaulting to
        /// "sub-enUS.txt"; for example "sub-ptBR.txt" loads the resource "sub-ptBR". A missing
        /// resource throws on the cast result.
        /// </summary>
        public string CurrentSubtitle(string subtitleToLoad)
        {
            var sub = "";
            if (string.IsNullOrEmpty(subtitleToLoad))
            {
                subtitleToLoad = "sub-enUS.txt";
            }
            sub = (ManagerHelper.Content.GetResource(subtitleToLoad.Split('.')[0], ContentType.String) as TextAsset).text;
            return sub;
        }

        public void RemoveSprite(string elementName, string spriteName, List<string> resources)
        {
        }

        /// <summary>
        /// Expects "device;key;token". Fewer than three parts throw, and extra parts are ignored.
        /// The reset flag makes the next Update run AuthenticateWebUser.
        /// </summary>
        public virtual void Initialize(string configurationString)
        {
            var configValues = configurationString.Split(';');
            _deviceString = configValues[0];
            _velvetraIdKey = configValues[1];
            _authToken = configValues[2];
            _resetConfigurationValues = true;
            Application.ExternalCall("RequestHostCallback", "HostDebug", "Initialize" + _deviceString + ":" + _velvetraIdKey);
        }

        /// <summary>
        /// Empty input is ignored; anything else is passed to the geolocation manager, which must
        /// be a GeolocationManager for the cast to succeed.
        /// </summary>
        public virtual void Geolocation(string config)
        {
            if (string.IsNullOrEmpty(config))
            {
                return;
            }

            ((GeolocationManager) ManagerHelper.Geolocation).Geolocation(config);
        }

        public void CloseKeyBoard()
        {
        }

        public void ShowMobileKeyboard()
        {
        }

        public void ShowOverlayContent()
        {
        }

        public void HideOverlayContent()
        {
        }

        public IWebView WebViewContainer
        {
            get { return null; }
        }

        /// <summary>
        /// Measures with the shared label style, so the result depends on the font and size
        /// RenderLabel set most recently.
        /// </summary>
        public Vector2D MeasureStringSize(string text)
        {
            var content = new GUIContent(text);
            var size = GUI.skin.label.CalcSize(content);
            return new Vector2D(size.x, size.y);
        }

        public bool IsBundleOK { get; set; }

        /// <summary>
        /// Device type code 1 opens the link through the host page's window.open; all other codes
        /// use Application.OpenURL.
        /// </summary>
        public void OpenBrowser(string link)
        {
            if (EvritroConstants.DeviceTypeCode == 1)
            {
                Application.ExternalCall("window.open", link);
            }
            else
            {
                Application.OpenURL(link);
            }
        }

        /// <summary>
        /// Ignored outside DebugMode; messages are added at the front of _debugMessages, newest
        /// first.
        /// </summary>
        public void ShowDebugMessage(string message)
        {
            if (!DebugMode)
            {
                return;
            }
            if (_debugMessages == null)
            {
                _debugMessages = new List<string>();
            }
            _debugMessages.Insert(0, message);
        }

        /// <summary>
        /// Forces a collection and starts an unload of unused assets without waiting for it to
        /// finish.
        /// </summary>
        public void CallGC()
        {
            System.GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        public void FullScrenMode(bool fullScreen)
        {
            Screen.fullScreen = fullScreen;
        }

        #endregion
    }
}
