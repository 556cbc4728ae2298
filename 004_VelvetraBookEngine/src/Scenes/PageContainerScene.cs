/*
 * Runs one chapter of a book as a stack of child scenes: the current page at index 0, the next
 * page at index 1, the page-turn animation and the book control scene. A page reader builds page
 * scenes, and each page's images are requested as a content bundle. The bundle-loaded handler then
 * finishes any pending jump or backward move. Page-turn completion handlers advance the page
 * counter, swap scenes and unload bundles that are no longer needed. Update keeps the next page
 * masked behind the turn animation, loads the next bundle when no next scene exists, and starts
 * speech after a delay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using EvritroConstants = Velvetra.Device.Engine.EvritroConstants;
using Mask = Velvetra.Game.Engine.Shared.Mask;
using Velvetra.Book.Engine.Shared;
using Velvetra.Device.Engine.Content;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Book.Engine.Shared.Elements;

namespace Velvetra.Book.Engine.Scenes
{
    public class PageContainerScene : Scene
    {
        public event ChangeSubsEvent OnChangeSubs
        {
            add
            {
                _onChangeSubs += value;
            }
            remove
            {
                _onChangeSubs -= value;
            }
        }

        public enum PageAction { None, NextPage, PreviousPage, PageChange };

        public delegate void ChangeSubsEvent(EventArgs e);

        public delegate void OnHideHud(EventArgs e);

        public delegate void OnShowHud(EventArgs e);

        public event OnHideHud HideHud
        {
            add
            {
                _onHideHud += value;
            }
            remove
            {
                _onHideHud -= value;
            }
        }

        public event OnShowHud ShowHud
        {
            add
            {
                _onShowHud += value;
            }
            remove
            {
                _onShowHud -= value;
            }
        }

        /// <summary>
        /// Replaced in the constructor by the instance that is actually subscribed and added as a
        /// child.
        /// </summary>
        private PageTurnScene _pageTurnScene = new PageTurnScene();

        private Scene _engineScene = new Scene();

        private Scene _currentPageScene = new Scene();

        private Scene _nextPageScene = new Scene();

        /// <summary>
        /// Speech resource per page number. AddSpeech keeps the first value registered for a page,
        /// and ReloadScene clears all of them.
        /// </summary>
        private Dictionary<int, string> _speechResources = new Dictionary<int, string>();

        private Dictionary<int, SubtitleSequence> _pageSubtitles;

        /// <summary>
        /// Holds bundle numbers, not page numbers. A page's bundle is named with page + 1 (see
        /// LoadBundleForPage), so page 7 is tracked as 8.
        /// </summary>
        private List<int> _bundlesLoaded = new List<int>();

        /// <summary>
        /// Bundle numbers requested but not yet reported loaded. Update checks this list so it does
        /// not request the same next-page bundle every frame.
        /// </summary>
        private List<int> _bundlesLoading = new List<int>();

        private List<Tip> _tips = new List<Tip>();

        private PageReader _reader;

        private int _chapter;

        private int _currentPage;

        /// <summary>
        /// Page that was current before a jump, or -1 when no jump is pending. Completion handlers
        /// use it to unload that page's bundles and then reset it to -1.
        /// </summary>
        private int _currentPageChange = -1;

        /// <summary>
        /// Set on every navigation and cleared once speech starts. While it is true, AUTO_PLAY does
        /// not advance, and Update may request speech for the current page.
        /// </summary>
        private bool _playSpeech;

        private bool _tipsVisible;

        private bool _hideHud;

        /// <summary>
        /// Set when a jump has to wait for a bundle before the page can be shown.
        /// HandleNewUnityBundle consumes it on the next bundle-loaded event.
        /// </summary>
        private bool _movingToNextPage;

        /// <summary>
        /// Set by MoveToPreviousPage. The next bundle-loaded event then runs the backward turn
        /// animation.
        /// </summary>
        private bool _isMovingToPrevious;

        /// <summary>
        /// Raised by Update and cleared when ChangeCurrentSpeech runs after the 500 ms delay.
        /// </summary>
        private bool _requestSpeechChange;

        private bool _moveToNextPage;

        /// <summary>
        /// Stays true until the first bundle-loaded event places the current and next scenes into
        /// child slots 0 and 1.
        /// </summary>
        private bool _isFirstLoad = true;

        private PageContainerScene.ChangeSubsEvent _onChangeSubs;

        private PageContainerScene.OnHideHud _onHideHud;

        private PageContainerScene.OnShowHud _onShowHud;

        private bool _startSpeech;

        public PageContainerScene.PageAction CurrentPageAction { get; set; }

        public int CurrentPage
        {
            get
            {
                return this._currentPage;
            }
            set
            {
                this._currentPage = value;
            }
        }


        public Scene NextPageScene
        {
            get
            {
                return _nextPageScene;
            }

            set
            {
                this._nextPageScene = value;
            }
        }

        /// <summary>
        /// Identifica el capítulo
        /// </summary>
        public int Chapter
        {
            get
            {
                return this._chapter;
            }
            set
            {
                this._chapter = value;
            }
        }

        /// <summary>
        /// Total de páginas en el capítulo
        /// </summary>
        public int TotalPages { get; set; }

        /// <summary>
        /// Escena activa (actual)
        /// </summary>
        public Scene ActiveScene
        {
            // Child slot 0 always holds the page being shown; navigation code replaces it with a
            // blank Scene while a bundle loads.
            get
            {
                return base.ChildScenes[0];
            }
        }

        /// <summary>
        /// Indica si todavía no se ha completado la primera carga de páginas
        /// </summary>
        public bool IsFirstLoad
        {
            get
            {
                return this._isFirstLoad;
            }
        }

        /// <summary>
        /// Bandera para saber si el libro esta LeerANiño o no
        /// </summary>
        public bool IsUsingUserSpeech { get; set; }

        /// <summary>
        /// Indica si esta reproduciendo el Subtitulo o no
        /// </summary>
        public bool IsShowingSubTitles { get; set; }

        /// <summary>
        /// Indica si el libro esta moviendose a la página anterior
        /// </summary>
        public bool MovingToPreviousPage
        {
            get
            {
                return this._isMovingToPrevious;
            }
        }

        /// <summary>
        /// Indica si hay un cambio de subtitulos en la página
        /// </summary>
        public bool ChangeSubs { get; set; }

        public NavigationOptions NavigationOption { get; set; }

        /// <summary>
        /// Recibe el speech que se debe reproducir en el momento.
        /// </summary>
        public Sound CurrentSpeech { get; private set; }

        /// <summary>
        /// Creador de la escena donde se inicializa todo lo relacionado a paginas.
        /// </summary>
        /// <param name="chapter"></param>
        public PageContainerScene(int chapter)
        {
            try
            {
                // Child order matters: slots 0 and 1 are reassigned by index throughout the class,
                // so the page scenes must be added before the turn and control scenes.
                this.ChildScenes.Clear();
                this.ChildScenes.Add(_currentPageScene);
                this.ChildScenes.Add(_nextPageScene);
                BookController bookController = (BookController)Controller.Instance;
                this.TotalPages = bookController.TotalPages;
                this.Title = "PageContainer";
                this._chapter = chapter;
                this._reader = new PageReader(this);
                // Subscribed before LoadPages, so a ready event raised during LoadPages still
                // reaches the handler.
                this._reader.OnPageReaderReady += _reader_OnPageReaderReady;
                ManagerHelper.Content.OnBundleLoaded += Content_OnBundleLoaded;

                this._reader.LoadPages();
                _engineScene = new BookControlScene(this);
                _pageTurnScene = new PageTurnScene();
                _pageTurnScene.OnNextPageCompleted += _pageTurnScene_OnNextPageCompleted;

                this.ChildScenes.Add(_pageTurnScene);
                this.ChildScenes.Add(_engineScene);

            }
            catch (Exception ex)
            {

                throw ex;
            }

        }

        /// <summary>
        /// Runs once per backward turn because it unsubscribes itself. Any jump bundle recorded in
        /// _currentPageChange is unloaded with name offset + 1, the loading message is hidden and
        /// the HUD is shown again.
        /// </summary>
        void _pageTurnScene_OnPreviousPageCompleted(object sender, EventArgs e)
        {
            _pageTurnScene.OnPreviousPageCompleted -= _pageTurnScene_OnPreviousPageCompleted;
            _pageTurnScene.Show();
            this._playSpeech = true;
            ManagerHelper.Audio.StopSpeech();
            _nextPageScene = null;
            if (_currentPageChange != -1)
            {
                // Bundle names are chapter, a slash, then the number padded to three digits. For
                // example, chapter 4 and _currentPageChange 6 give "4/007".
                ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPageChange + 1).ToString().PadLeft(3, '0'));
                _currentPageChange = -1;
            }
            LoadingMessage.Hide();
            if (_onShowHud != null)
            {
                _onShowHud(new EventArgs());
            }
        }

        /// <summary>
        /// Evento que se ejecuta cuando la página actual se cambia a la siguiente, y reinicia variables necesarias.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void _pageTurnScene_OnNextPageCompleted(object sender, EventArgs e)
        {
            _playSpeech = true;
            ManagerHelper.Audio.StopSpeech();
            // In READ_TO_MYSELF navigation state, subtitles are turned on for the new page.
            if (((BookControlScene)this._engineScene).NavigationControl.CurrentState == NavigationState.READ_TO_MYSELF)
            {
                IsShowingSubTitles = true;
            }

            // After a jump, _currentPageChange still holds the old page. Its two bundles are
            // unloaded: the old current page (+1) and the old next page (+2).
            if (_currentPageChange != -1)
            {
                ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPageChange + 1).ToString().PadLeft(3, '0'));
                ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPageChange + 2).ToString().PadLeft(3, '0'));
                _currentPageChange = -1;
            }

            // Unloads the outgoing page's bundle (name current + 1) before the counter moves. For
            // example, leaving page 3 unloads "c/004", and the page becomes 4.
            ManagerHelper.Content.UnloadBundle(this._chapter + "/" + (this._currentPage + 1).ToString().PadLeft(3, '0'));
            this.ChangeSubs = true;
            _currentPage++;
            // Slot 0 gets the freshly read page with its mask cleared. _nextPageScene is set to
            // null, so the next Update requests the following page's bundle.
            _currentPageScene = _reader.ReadPage(_currentPage);
            _currentPageScene.Mask = null;
            _nextPageScene = null;
            base.ChildScenes[0] = _currentPageScene;
            LoadingMessage.Hide();
            if (_onShowHud != null)
            {
                _onShowHud(new EventArgs());
            }
        }

        /// <summary>
        /// Evento que se ejecuta cuando el reader tiene las paginas listas para trabajar y comienza la creación de escenas para cada página.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _reader_OnPageReaderReady(object sender, EventArgs e)
        {
            // Loads a bundle named with the unshifted current page number and then hands off to
            // DoFirstLoad. AddBundle registers the bundle contents only when the device type code
            // is 2; LoadBundle runs for every device.
            Scene scene = _reader.ReadPage(_currentPage);
            Bundle bundle = CreateBundleForScene(this._chapter + "/" + this._currentPage.ToString().PadLeft(3, '0'), scene);
            if (EvritroConstants.DeviceTypeCode == 2)
            {
                ManagerHelper.Content.AddBundle(this._chapter + "/" + this._currentPage.ToString().PadLeft(3, '0'), bundle);
            }
            ManagerHelper.Content.LoadBundle(this._chapter + "/" + this._currentPage.ToString().PadLeft(3, '0'));
            DoFirstLoad();
        }

        /// <summary>
        /// Crear los bundles necesarios para cada una de las páginas.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="scene"></param>
        /// <returns></returns>
        private Bundle CreateBundleForScene(string name, Scene scene)
        {
            // Each non-empty image path from the scene becomes a key with a null value, and
            // duplicates are added once. A scene with no images yields an empty bundle that is
            // still named and loadable.
            Bundle bundle = new Bundle();
            bundle.Name = name;

            foreach (var image in scene.GetImages())
            {
                if (!String.IsNullOrEmpty(image))
                {
                    if (!bundle.Content.ContainsKey(image))
                    {
                        bundle.Content.Add(image, null);
                    }
                }
            }

            return bundle;
        }

        private void DoFirstLoad()
        {
            // Requests bundles for the current page and the next page; the next page's music is
            // cleared so only the shown page plays it.
            int nextPage = _currentPage + 1;

            _currentPageScene = _reader.ReadPage(_currentPage);
            LoadBundleForPage(_currentPageScene, _currentPage);
            base.ChildScenes[0] = _currentPageScene;
            _nextPageScene = _reader.ReadPage(nextPage);
            _nextPageScene.MusicResource = null;
            LoadBundleForPage(this._nextPageScene, nextPage);
        }

        private void Content_OnBundleLoaded(object sender, LoadBundleArgs e)
        {
            // Runs before name parsing, so every bundle-loaded event can complete a pending move,
            // whatever bundle was loaded.
            HandleNewUnityBundle();

            if (!e.Name.Contains("/")) return;
            // The number is taken after the slash and before any dot. "4/008.x" gives 8, and a
            // name without a slash is ignored. A non-numeric part makes Convert.ToInt32 throw.
            string pagePart = e.Name.Split('/')[1];
            if (pagePart.Contains("."))
            {
                pagePart = pagePart.Split('.')[0];
            }
            int page = Convert.ToInt32(pagePart);

            this._bundlesLoaded.Add(page);
            this._bundlesLoading.Remove(page);

            // The first loaded bundle only installs the two page scenes into slots 0 and 1 and
            // ends first-load mode; the page number is not compared.
            if (this._isFirstLoad)
            {
                base.ChildScenes[0] = this._currentPageScene;
                base.ChildScenes[1] = this._nextPageScene;
                this._isFirstLoad = false;
                return;
            }
            // Bundle number CurrentPage + 2 belongs to the next page because of the +1 name
            // offset. For example, on page 3, bundle 5 triggers a rebuild of page 4 as the next
            // scene, hidden by a zero mask.
            if (page == this.CurrentPage + 2 && this.CurrentPage < this.TotalPages)
            {
                this._nextPageScene = this._reader.ReadPage(this._currentPage + 1);
                this._nextPageScene.MusicResource = null;
                base.ChildScenes[1] = this._nextPageScene;
                this._nextPageScene.Mask = new Velvetra.Game.Engine.Shared.Mask(0, 0, 0, 0);
            }
        }

        private void HandleNewUnityBundle()
        {
            _pageTurnScene.Show();

            // Only one pending move is handled per event, in this order: backward, jump, plain
            // next.
            if (_isMovingToPrevious)
            {
                _isMovingToPrevious = false;
                _playSpeech = true;
                base.ChildScenes[0] = _currentPageScene;
                base.ChildScenes[1] = _nextPageScene;
                // Subscribed per backward move; the completion handler unsubscribes itself, so
                // repeated moves do not stack handlers.
                _pageTurnScene.OnPreviousPageCompleted += _pageTurnScene_OnPreviousPageCompleted;
                _pageTurnScene.PreviousPage();
            }
            else if (_movingToNextPage)
            {
                _movingToNextPage = false;
                _playSpeech = true;
                ManagerHelper.Audio.StopSpeech();
                if (((BookControlScene)this._engineScene).NavigationControl.CurrentState == NavigationState.READ_TO_MYSELF)
                {
                    IsShowingSubTitles = true;
                }

                // Mirrors the next-page completion handler without an animation. The old page's
                // bundles are unloaded, and the counter set to page - 1 by MoveToPage is increased
                // to the target.
                if (_currentPageChange != -1)
                {
                    ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPageChange + 1).ToString().PadLeft(3, '0'));
                    ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPageChange + 2).ToString().PadLeft(3, '0'));
                    _currentPageChange = -1;
                }

                this.ChangeSubs = true;
                _currentPage++;
                _currentPageScene = _reader.ReadPage(_currentPage);
                _currentPageScene.Mask = null;
                _nextPageScene = null;
                base.ChildScenes[0] = _currentPageScene;
                LoadingMessage.Hide();
            }
            else if (_moveToNextPage)
            {
                _moveToNextPage = false;
                LoadingMessage.Hide();
                MoveToNextPage();
            }
            if (_onShowHud != null)
            {
                _onShowHud(new EventArgs());
            }
        }

        /// <summary>
        /// Recarga la página actual.
        /// </summary>
        public void ReloadScene()
        {
            // Speech entries are cleared before the same page is revisited, so pages can register
            // their speech again when they are read.
            this._speechResources.Clear();
            this.MoveToPage(this.CurrentPage);
        }

        /// <summary>
        /// Le solicita a un bundle que toma una página dada a preparar los recursos necesarios
        /// </summary>
        /// <param name="scene"></param>
        /// <param name="page"></param>
        private

 void LoadBundleForPage(Scene scene, int page)
        {
            // The bundle for a page is named with page + 1 and tracked in _bundlesLoading under
            // that number. For example, page 7 of chapter 4 gives "4/008".
            int newPage = page + 1;
            _bundlesLoading.Add(newPage);
            Bundle bundle = CreateBundleForScene(this._chapter + "/" + newPage.ToString().PadLeft(3, '0'), scene);
            if (EvritroConstants.DeviceTypeCode == 2)
            {
                ManagerHelper.Content.AddBundle(this._chapter + "/" + newPage.ToString().PadLeft(3, '0'), bundle);
            }
            ManagerHelper.Content.LoadBundle(this._chapter + "/" + newPage.ToString().PadLeft(3, '0'));
        }

        /// <summary>
        /// Este método se llama en caso de que se necesite ir a una página especifica del libro.
        /// </summary>
        /// <param name="page"></param>
        public void MoveToPage(int page)
        {
            _playSpeech = true;
            LoadingMessage.Show();
            ManagerHelper.Audio.StopSpeech();

            // -1 leaves the book for the shelf scene, and nothing else is changed.
            if (page == -1)
            {
                Controller.Instance.ChangeScene(new Shelf());
                return;
            }

            // Determinar si es un cambio de página hacia adelante o hacia atras
            if (page >= CurrentPage)
            {
                // An adjacent forward page needs no reload, because the next scene is already
                // prepared in slot 1.
                if (page == CurrentPage + 1)
                {
                    MoveToNextPage();
                    return;
                }

                // Si es cualquier pagina menos el cambio para la de al lado
                if (EvritroConstants.DeviceTypeCode == 2)
                {
                    if (_onHideHud != null)
                    {
                        _onHideHud(new EventArgs());
                    }
                    ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 2).ToString().PadLeft(3, '0'));
                    _currentPageChange = _currentPage;
                    _currentPage = page - 1;
                    _nextPageScene = _reader.ReadPage(page);
                    _nextPageScene.MusicResource = null;
                    base.ChildScenes[1] = _nextPageScene;
                    MoveToNextPage();
                    return;
                }
                // Reached only on other device types. Reloads the current page by stepping back
                // one and turning forward again, without loading a new bundle.
                if (page == CurrentPage)
                {
                    if (_onHideHud != null)
                    {
                        _onHideHud(new EventArgs());
                    }
                    LoadingMessage.Show();
                    _currentPage = page - 1;
                    _nextPageScene = _reader.ReadPage(page);
                    _nextPageScene.MusicResource = null;
                    MoveToNextPage();
                    return;
                }

                if (_onHideHud != null)
                {
                    _onHideHud(new EventArgs());
                }
                // Blanks slot 0 and drops both old bundles. _movingToNextPage makes the
                // bundle-loaded event for the target finish the move.
                _pageTurnScene.Hide();
                LoadingMessage.Show();
                this.ChildScenes[0] = new Scene();
                ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 2).ToString().PadLeft(3, '0'));
                ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 1).ToString().PadLeft(3, '0'));
                _currentPageChange = _currentPage;
                _currentPage = page - 1;
                _nextPageScene = _reader.ReadPage(page);
                _nextPageScene.MusicResource = null;
                _movingToNextPage = true;
                LoadBundleForPage(_nextPageScene, page);
            }
            else
            {
                if (_onHideHud != null)
                {
                    _onHideHud(new EventArgs());
                }

                if (EvritroConstants.DeviceTypeCode == 2)
                {
                    // The shown page becomes the next scene, and the target is read as current.
                    // The backward turn animation then reveals it without waiting for a bundle.
                    _currentPageChange = _currentPage;
                    _nextPageScene = _currentPageScene;
                    _nextPageScene.MusicResource = null;
                    ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 2).ToString().PadLeft(3, '0'));
                    _currentPage = page;
                    _currentPageScene = _reader.ReadPage(_currentPage);
                    if (EvritroConstants.DeviceTypeCode != 2)
                    {
                        LoadBundleForPage(_currentPageScene, _currentPage);
                    }
                    base.ChildScenes[0] = _currentPageScene;
                    base.ChildScenes[1] = _nextPageScene;
                    _pageTurnScene.OnPreviousPageCompleted += _pageTurnScene_OnPreviousPageCompleted;
                    _pageTurnScene.PreviousPage();
                }
                else
                {
                    // Other devices treat a backward jump like a far forward jump: blank the view,
                    // unload both bundles, then wait for the target's bundle with
                    // _movingToNextPage set.
                    LoadingMessage.Show();
                    _pageTurnScene.Hide();
                    this.ChildScenes[0] = new Scene();
                    ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 2).ToString().PadLeft(3, '0'));
                    ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 1).ToString().PadLeft(3, '0'));
                    _currentPageChange = _currentPage;
                    _currentPage = page - 1;
                    _nextPageScene = _reader.ReadPage(page);
                    _nextPageScene.MusicResource = null;
                    _movingToNextPage = true;
                    if (EvritroConstants.DeviceTypeCode != 2)
                    {
                        LoadBundleForPage(_nextPageScene, page);
                    }
                }
            }
        }

        /// <summary>
        /// Mueve al libro a la siguiente página
        /// </summary>
        public void MoveToNextPage()
        {
            // Tips registered on the outgoing page are dropped from the list before the turn
            // starts; completion is handled in _pageTurnScene_OnNextPageCompleted.
            _tips.Clear();
            _pageTurnScene.NextPage();
        }

        /// <summary>
        /// Mueve al libro a la página anterior
        /// </summary>
        public void MoveToPreviousPage()
        {
            // Blanks the view and unloads the next page's bundle (name current + 2). The shown
            // page then becomes the next scene, and the counter drops by one. For example, on page
            // 5, "c/007" is unloaded and "c/005" is loaded for page 4. The bundle-loaded event
            // then plays the backward animation.
            if (_onHideHud != null)
            {
                _onHideHud(new EventArgs());
            }

            _pageTurnScene.Hide();

            LoadingMessage.Show();

            this.ChildScenes[0] = new Scene();

            ManagerHelper.Content.UnloadBundle(_chapter + "/" + (_currentPage + 2).ToString().PadLeft(3, '0'));

            _isMovingToPrevious = true;
            _playSpeech = true;
            _tips.Clear();
            ManagerHelper.Audio.StopSpeech();

            _tips.Clear();
            _nextPageScene = _currentPageScene;
            _nextPageScene.MusicResource = null;
            _currentPage--;
            _currentPageScene = _reader.ReadPage(_currentPage);
            LoadBundleForPage(_currentPageScene, _currentPage);
        }

        /// <summary>
        /// Avisa a todos los elementos de la aplicación sobre el click del usuario
        /// </summary>
        /// <param name="position"></param>
        public override void WarnElementsOfClick(Vector2D position)
        {
            // Clicks reach the child scenes only when the active scene has no modal element and no
            // page turn is animating.
            if (Controller.Instance.ActiveScene.ModalElement == null)
            {
                // No do anything while turning page
                if (this._pageTurnScene.IsAnimating)
                {
                    return;
                }

                if (this._pageTurnScene != null)
                {
                    this._pageTurnScene.WarnElementsOfClick(position);
                }

                if (this._engineScene != null)
                {
                    this._engineScene.WarnElementsOfClick(position);
                }

                if (this._currentPageScene != null)
                {
                    this._currentPageScene.WarnElementsOfClick(position);
                }

                // A click stops the auto play
                if (NavigationOption == NavigationOptions.AUTO_PLAY && CurrentPage > 1)
                {
                    NavigationOption = NavigationOptions.READ_TO_ME;
                }
            }
        }

        private double _auxTime;

        private bool _movedToNextPage;

        /// <summary>
        /// Every exception inside the frame logic is caught and dropped, so an error ends only the
        /// rest of that frame's work.
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // Disable speech while turning pages
            if (_nextPageScene != null)
            {
                _nextPageScene.MusicResource = null;
            }

            try
            {
                // The current page updates, speech starts and auto-advance happen only while no
                // turn animation is running.
                if (this._pageTurnScene != null && !this._pageTurnScene.IsAnimating)
                {
                    this._currentPageScene.Update(elapsed);
                    // Speech is requested only for pages that have a registered resource, even
                    // when user speech is in use.
                    if (this._playSpeech && this._speechResources.ContainsKey(this.CurrentPage) && !this._requestSpeechChange)
                    {
                        this._requestSpeechChange = true;
                    }
                    if (this.NavigationOption == NavigationOptions.AUTO_PLAY && !this._playSpeech)
                    {
                        this.AutoPlayChange();
                    }

                }

                if (this._engineScene != null)
                {
                    this._engineScene.Update(elapsed);
                }
                if (this._nextPageScene != null)
                {
                    // The && binds tighter than ||, so the page-turn mask is used during any
                    // animation, or when the current page is strictly between 0 and TotalPages.
                    // Masks are read in reverse: with 10 masks and CurrentMask 0, index 9 is used.
                    if (this.CurrentPage > 0 && this.CurrentPage < this.TotalPages || this._pageTurnScene.IsAnimating)
                    {
                        this._nextPageScene.Mask = this._pageTurnScene.Masks[this._pageTurnScene.Masks.Count() - 1 - this._pageTurnScene.CurrentMask];
                    }
                    else
                    {
                        this._nextPageScene.Mask = new Velvetra.Game.Engine.Shared.Mask(0, 0, 0, 0);
                    }
                }
                else
                {
                    // With no next scene, the bundle for page current + 1 is requested under the
                    // number current + 2. That number is checked in _bundlesLoading so the request
                    // is made once.
                    if (this._currentPage < this.TotalPages)
                    {
                        int page = this._currentPage + 1;
                        if (!this._bundlesLoading.Contains(page + 1))
                        {
                            Scene scene = this._reader.ReadPage(page);
                            this.LoadBundleForPage(scene, page);
                        }
                    }
                    else if (base.ChildScenes[1] != null)
                    {
                        // On the last page, slot 1 gets a fixed mask instead of a next-page load.
                        base.ChildScenes[1].Mask = new Velvetra.Game.Engine.Shared.Mask(1280, 800, 1280, 800);
                    }
                }
                this._pageTurnScene.Update(elapsed);

                // Delay is evaluated last, so time accumulates only on frames where every other
                // condition holds. At about 16 ms per frame, speech starts after 32 such frames.
                if (this._requestSpeechChange && this._pageTurnScene.Enabled && !this._pageTurnScene.IsAnimating && Delay(500, elapsed.TotalMilliseconds))
                {
                    this._requestSpeechChange = false;
                    this.ChangeCurrentSpeech();
                }
            }
            catch (Exception)
            {
            }

        }

        private void ChangeCurrentSpeech()
        {
            // User speech resources are built from chapter and page, for example
            // "VoiceVolume4Page7". Otherwise the page's registered resource is used. Both paths
            // clear _playSpeech, which lets AUTO_PLAY advance once playback ends.
            if (IsUsingUserSpeech)
            {
                Sound sound = new Sound();
                sound.Resource = "VoiceVolume" + this.Chapter + "Page" + CurrentPage;
                sound.IsSpeech = true;
                sound.IsMusic = true;
                this._playSpeech = false;

                CurrentSpeech = sound;
                ManagerHelper.Audio.Play(sound);
            }
            else
            {
                Sound sound = new Sound();
                sound.Resource = this._speechResources[this.CurrentPage];
                sound.IsSpeech = true;
                sound.IsMusic = true;
                this._playSpeech = false;

                CurrentSpeech = sound;
                ManagerHelper.Audio.Play(sound);
            }
        }

        public void AddSpeech(int pageNumber, string speech)
        {
            if (this._speechResources == null)
            {
                this._speechResources = new Dictionary<int, string>();
            }
            // The first registration for a page is kept, and later ones are ignored.
            if (!this._speechResources.ContainsKey(pageNumber))
            {
                this._speechResources.Add(pageNumber, speech);
            }
        }

        public SubtitleSequence GetSubs()
        {
            // Returns null when no subtitles were registered for the current page.
            if (this._pageSubtitles != null && this._pageSubtitles.ContainsKey(this.CurrentPage))
            {
                return this._pageSubtitles[this.CurrentPage];
            }
            return null;
        }

        /// <summary>
        /// Agrega la secuencia de subtitulos de una determinada pagina
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <param name="start"></param>
        /// <param name="end"></param>
        public void AddSubSequence(int pageNumber, int start, int end)
        {
            if (this._pageSubtitles == null)
            {
                this._pageSubtitles = new Dictionary<int, SubtitleSequence>();
            }
            // Like AddSpeech, the first sequence for a page wins.
            if (!this._pageSubtitles.ContainsKey(pageNumber))
            {
                SubtitleSequence sequence = new SubtitleSequence();
                sequence.Start = start;
                sequence.End = end;

                this._pageSubtitles.Add(pageNumber, sequence);
            }
        }

        public void AutoPlayChange()
        {
            // Advances only after the current speech has been played and has finished. Playback is
            // checked by the text after the last backslash of the resource, so "a\b\c.mp3" is
            // checked as "c.mp3".
            if (CurrentSpeech == null)
            {
                return;
            }
            if (ManagerHelper.Audio.IsPlayingSound(CurrentSpeech.Resource.Split('\\').Last()))
            {
                return;
            }
            // Stops before the final page: with 12 total pages, auto-play advances from page 10 to
            // 11 but not further.
            if (!this._pageTurnScene.IsAnimating && this.CurrentPage + 1 < this.TotalPages)
            {
                MoveToNextPage();
            }

        }

        /// <summary>
        /// Cambiar el audio que se esta reproduciendo
        /// </summary>
        /// <param name="newSpeech"></param>
        public void ChangeSpeech(string newSpeech)
        {
            // Stops whatever speech is playing and plays the given resource. _playSpeech is
            // cleared, so Update does not replace it with the page's registered speech.
            ManagerHelper.Audio.StopSpeech();
            Sound sound = new Sound();
            sound.Resource = newSpeech;
            sound.IsSpeech = true;
            sound.IsMusic = true;
            this._playSpeech = false;

            CurrentSpeech = sound;
            ManagerHelper.Audio.Play(sound);
        }

        public Tip RegisterForTips(Vector2D position)
        {
            Tip tip = new Tip(position);
            this._tips.Add(tip);
            // The tip is attached to whatever scene is in slot 0 at call time, so it belongs to
            // the page shown then.
            this.ChildScenes[0].Elements.Add(tip);
            this.ChildScenes[0].RegisterForUpdate(tip);
            return tip;
        }

        private bool Delay(double time, double elapsed)
        {
            // Accumulates milliseconds across calls and returns true once the total reaches the
            // threshold, then restarts from zero. Any overshoot is discarded.
            this._auxTime += elapsed;
            if (this._auxTime >= time)
            {
                this._auxTime = 0.0;
                return true;
            }
            return false;
        }

        public void ShowTips()
        {
            // Toggles one flag shared by all tips. HideTips does not change this flag, so the next
            // ShowTips call flips it from the value ShowTips last set.
            this._tipsVisible = !this._tipsVisible;
            foreach (Tip tip in this._tips)
            {
                tip.Visible = this._tipsVisible;
            }
        }

        public void HideTips()
        {
            foreach (Tip tip in this._tips)
            {
                tip.Visible = false;
            }
        }

        /// <summary>
        /// Oculta (true) o muestra (false) el PageTurnScene
        /// </summary>
        public bool PageTurnSceneVisibility
        {
            set
            {
                // The setter is inverted: true hides the page-turn scene, and false shows it.
                if (value)
                {
                    _pageTurnScene.Hide();
                }
                else
                {
                    _pageTurnScene.Show();
                }
            }
        }
    }
}
