/*
 * Draws a book page's subtitles with Unity's immediate-mode GUI and starts the active scene's
 * music. Draw tracks whether the controller's active scene is a PageContainerScene and caches it
 * in _container. While that container shows subtitles, Draw calls DrawSubs. The first such call
 * only asks the SubtitleManager to load; later calls filter the manager's lines for the page and
 * lay them out in ConfigureSubs. The _hasLoadedSubs flag and the _manager instance are shared
 * state, reset whenever subtitles are hidden or the container sets ChangeSubs. Font, layout and
 * colours differ between portrait and landscape.
 */
#region

using System;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Book.Engine.Shared;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Unity;
using UnityEngine;

#endregion

namespace Velvetra.Book.Engine.Unity
{
    public class BookPage : GamePage
    {
        private SubtitleManager _manager;
        private Font _currentFont;
        private PageContainerScene _container;
        /// <summary>
        /// False until LoadSubs finds a localized subtitle; Draw clears it so the next DrawSubs
        /// call reloads instead of drawing.
        /// </summary>
        private bool _hasLoadedSubs = false;
        private BookController _bookController;
        private Device.Engine.Audio.Sound _currentMusic;

        public override void InitializeGame()
        {
            base.InitializeGame();

            _manager = new SubtitleManager();
            // The cast assumes the running controller is a BookController; its IsPortrait value
            // decides both the font here and the layout branch in ConfigureSubs.
            _bookController = (BookController)Controller.Instance;
            
            // Landscape and portrait load different fonts from a Resources folder; the as cast
            // yields null when the loaded asset is missing or not a Font.
            if (!_bookController.IsPortrait)
                _currentFont = Resources.Load("Fonts/Segoe UI Bold") as Font;
            else
                _currentFont = Resources.Load("Fonts/Helvetica") as Font;
        }

        public void LoadSubs()
        {
            // Only checks that a localized subtitle name exists; when none does, _hasLoadedSubs
            // stays false and every later DrawSubs call retries.
            var subtitle = GlobalizationManager.GetLocalizedSub();

            if (subtitle == null) 
                return;

            // Starts the manager's asynchronous reload; its lines arrive later through the file
            // callback, so drawing can run with an empty list until then.
            _manager.GetSubtitle();
               
            _hasLoadedSubs = true;
        }

        public void DrawSubs()
        {
            // On the first call after a reset, only loading happens and nothing is drawn; drawing
            // begins on the next call.
            if (!_hasLoadedSubs)
            {
                LoadSubs();
                return;       
            }

            if (_container.GetSubs() == null) 
                return;

            // Narrows the manager's lines to the sequence range the container reports for the
            // current page.
            _manager.SeparateCurrentSubs(_container);

            // One style is shared by every label in this pass; ConfigureSubs overwrites its text
            // colour for each line.
            var guiStyle = new GUIStyle
            {
                wordWrap = true,
                alignment = TextAnchor.LowerCenter,
                font = _currentFont
            };

            guiStyle.normal.textColor = new Color(0.0f, 0.0f, 0.0f);
            guiStyle.border = new RectOffset(0, 0, 5, 0);
            guiStyle.alignment = TextAnchor.LowerCenter;

            ConfigureSubs(_container, guiStyle);
        }

        public override void LoadSceneMusic(Scene scene)
        {
            if (_container == null) 
                return;
            
            if (_container.ActiveScene == null) 
                return;

            // Skips scenes without a music resource, and the IsPlayingSound check keeps a track
            // that is already playing from restarting on every call.
            if (!String.IsNullOrEmpty(_container.ActiveScene.MusicResource))
            {
                var musicResource = _container.ActiveScene.MusicResource;
                
                if (ManagerHelper.Audio.IsPlayingSound(musicResource))
                    return;

                _currentMusic = new Device.Engine.Audio.Sound(musicResource) {IsAutoLoop = true, Volume = 0.5, IsMusic = true};
			    ManagerHelper.Audio.Play(_currentMusic);
            }
	    }

        protected override void Draw()
        {
            base.Draw();

            LoadSceneMusic(new Scene());

            // Caches the container once; the next check clears it as soon as another scene type
            // becomes active, so nothing is drawn outside a page container.
            if ((_container == null) && (Controller.Instance.ActiveScene is PageContainerScene))
                _container = (PageContainerScene)Controller.Instance.ActiveScene;
           
            if (!(Controller.Instance.ActiveScene is PageContainerScene))
            {
                _container = null;
            }
            
            if (_container != null)
            {
                if (_container.IsShowingSubTitles)
                {
                    // A ChangeSubs request consumes the flag and replaces the manager, whose
                    // constructor starts a fresh load, and resets the loaded state so DrawSubs
                    // reloads.
                    if (_container.ChangeSubs)
                    {
                        _hasLoadedSubs = false;
                        _container.ChangeSubs = false;
                        _manager = new SubtitleManager();
                    }

                    DrawSubs();
                    return;
                }

                // Subtitles hidden: forget the loaded state so they are reloaded when shown again.
                _hasLoadedSubs = false;
            }
           
        }

        private void ConfigureSubs(PageContainerScene scene, GUIStyle guiStyle)
        {
            if (_manager.CurrentSubs.Count <= 0) return;

            // Audio position scaled by 1000 to compare with the millisecond Start and End values;
            // for example, 2.5 becomes 2500, which highlights a line spanning 2000 to 3000.
            double currentTime = ManagerHelper.Audio.CurrentPosition * 1000;

            Vector2 position;

            if (!_bookController.IsPortrait)
            {
                float totalHeight = 0;

                // First pass measures each line's wrapped height at a width of 1000 so the whole
                // block can be centred vertically.
                for (int i = 0; i < _manager.CurrentSubs.Count; i++)
                {
                    var content = new GUIContent(_manager.CurrentSubs[i].Text);
                    var height = guiStyle.CalcHeight(content, 1000);

                    totalHeight += height;
                }

                // Centres the 1000-wide column and puts the block's middle 100 units above the
                // bottom; with totalHeight 120, the first line starts 60 above that point.
                position = new Vector2((GameConstants.DefaultGameWidth - 1000)/2, (GameConstants.DefaultGameHeight - 100) - (totalHeight / 2));

                for (int i = 0; i < _manager.CurrentSubs.Count; i++)
                {
                    // A line is highlighted only while the time lies inside its inclusive
                    // Start–End window and is above zero; all other lines use the base colour.
                    if (currentTime >= _manager.CurrentSubs[i].Start && currentTime <= _manager.CurrentSubs[i].End && currentTime > 0)
                    {
                        guiStyle.normal.textColor = new Color(1f, 0.35f, 0f);
                    }
                    else
                    {
                        guiStyle.normal.textColor = new Color(0.000f, 0.295f, 0.584f);
                    }

                    var content = new GUIContent(_manager.CurrentSubs[i].Text);
                    var height = guiStyle.CalcHeight(content, 1000);

                    GUI.Label(new Rect(position.x, position.y, 1000, height), _manager.CurrentSubs[i].Text, guiStyle);

                    position.y = position.y + height;
                }

                if (currentTime >= _manager.CurrentSubs[_manager.CurrentSubs.Count - 1].End)
                {
                    currentTime = 0;
                    return;
                }
            }            
            else
            {
                string texto = "";

                // Joins the formatted lines only to measure the whole block at width 550, centring
                // it vertically around y 900.
                for (int i = 0; i < _manager.CurrentSubs.Count; i++)
                {
                    texto += FormatText(_manager.CurrentSubs[i].Text);
                }

                position = new Vector2((GameConstants.DefaultGameWidth - 550) / 2, 900 - guiStyle.CalcHeight(new GUIContent(texto), 550) / 2);

                for (int i = 0; i < _manager.CurrentSubs.Count; i++)
                {
                    if (currentTime >= _manager.CurrentSubs[i].Start && currentTime <= _manager.CurrentSubs[i].End && currentTime > 0)
                    {
                        guiStyle.normal.textColor = new Color(0.33f, 0.26f, 0.09f);
                    }
                    else
                    {
                        guiStyle.normal.textColor = new Color(0.73f, 0.67f, 0.48f);
                    }

                    var formatedText = FormatText(_manager.CurrentSubs[i].Text);

                    var content = new GUIContent(formatedText);
                    var height = guiStyle.CalcHeight(content, 550);

                    GUI.Label(new Rect(position.x, position.y, 550, 100), formatedText, guiStyle);

                    position.y = position.y + height;
                }

                if (currentTime >= _manager.CurrentSubs[_manager.CurrentSubs.Count - 1].End)
                {
                    currentTime = 0;
                }
            }
        }

        /// <summary>
        /// Sentence-cases a phrase: the first character becomes upper case and all others lower, so
        /// "HELLO World" becomes "Hello world"; an empty phrase returns empty.
        /// </summary>
        private string FormatText(string phrase)
        {
            string newPhrase = "";

            for (int i = 0; i < phrase.Length; i++)
            {
                if (i == 0)
                {
                    newPhrase += phrase[i].ToString().ToUpper();
                }
                else
                {
                    newPhrase += phrase[i].ToString().ToLower();
                }
            }


            return newPhrase;
        }

        public override void ShowLoading()
        {
            // An exact type match, so subclasses of PageContainerScene fall through to the base
            // loading screen; a page container shows it only on its first load.
            if (Controller.Instance.ActiveScene.GetType().Equals(typeof(PageContainerScene)))
            {
                var container = (PageContainerScene)Controller.Instance.ActiveScene;

                if (!container.IsFirstLoad)
                    return;
            }

            base.ShowLoading();
        }
    }
}
