/*
 * Coordinates the book's on-screen controls, a menu bar and a navigation control, with the page
 * container that owns them. The constructor creates both controls, registers them for drawing and
 * updates, and subscribes to the parent's HUD show and hide events and to the controls' own
 * events. These handlers and the per-frame Update share the parent's subtitle flag: hiding the HUD
 * remembers and clears it, and showing the HUD restores it. Update keeps the controls hidden on
 * the first page, past the last page, and while moving back a page. Clicks reach only the menu bar
 * while a modal element is open.
 */
using System;
using Velvetra.Book.Engine.Elements;
using Velvetra.Book.Engine.Shared.Elements;
using Velvetra.Device.Engine.Configuration;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using UnityEngine;

namespace Velvetra.Book.Engine.Scenes
{
    public class BookControlScene : Scene
    {
        MenuBar _menuBar;
        NavigationControl _navigationControl;
        PageContainerScene _parent;
        /// <summary>
        /// Set while the parent has asked for the HUD to be hidden, so Update stops showing the
        /// controls again each frame.
        /// </summary>
        bool _isHudHidden = false;
        /// <summary>
        /// Subtitle state captured when the HUD is hidden and restored when it is shown again.
        /// </summary>
        bool _previousSubState;
        
        public NavigationControl NavigationControl
        {
            get { return _navigationControl; }
            set { _navigationControl = value; }
        }

        public BookControlScene(PageContainerScene parent)
        {
            _parent = parent;

            _menuBar = new MenuBar(parent);
            _menuBar.OnSubsOptionChage += new MenuBar.SubsOptionChange(_menuBar_OnSubsOptionChage);
            Elements.Add(_menuBar);
            RegisterForUpdate(_menuBar);

            _navigationControl = new NavigationControl(parent);
            _navigationControl.OnTypeChange += new NavigationControl.TypeChange(_navigationControl_OnTypeChange);
            _navigationControl.AnimationCompleted += new NavigationControl.AnimantionCompletedEvent(_navigationControl_AnimationCompleted);
            Elements.Add(_navigationControl);
            RegisterForUpdate(_navigationControl);

            _parent.ShowHud += new PageContainerScene.OnShowHud(_parent_ShowHud);
            _parent.HideHud += new PageContainerScene.OnHideHud(_parent_HideHud);
        }

        void _parent_HideHud(EventArgs e)
        {
            // Save the subtitle flag before clearing it so _parent_ShowHud can put it back.
            _previousSubState = _parent.IsShowingSubTitles;
            _parent.IsShowingSubTitles = false;
            _menuBar.IsVisible = false;
            _menuBar.Hide();
            _navigationControl.IsVisible = false;
            _isHudHidden = true;
        }

        void _parent_ShowHud(EventArgs e)
        {
            // The saved state is restored only if subtitles are off now; if something turned them
            // on while hidden, that setting wins.
            if (!_parent.IsShowingSubTitles)
            {
                _parent.IsShowingSubTitles = _previousSubState;
            }

            // Page 0 and any page past the last one get no controls; with 20 total pages, page 21
            // hides them.
            bool hideHud = _parent.CurrentPage == 0 || _parent.CurrentPage > ((BookController)Controller.Instance).TotalPages;

            _menuBar.IsVisible = !hideHud;
            _navigationControl.IsVisible = !hideHud;
            _isHudHidden = false;
        }

        void _navigationControl_AnimationCompleted(object sender, EventArgs e)
        {
            // Any finished navigation animation turns subtitles back on.
            _parent.IsShowingSubTitles = true;
        }

        void _navigationControl_OnTypeChange(object sender, EventArgs e)
        {
            _parent.IsShowingSubTitles = false;
        }

        void _menuBar_OnSubsOptionChage(EventArgs e)
        {
            // The menu option works as a toggle: with subtitles off it opens the navigation
            // control, otherwise it clears subtitles and closes it.
            if (!_parent.IsShowingSubTitles)
            {
                _navigationControl.Open();
            }
            else
            {
                _parent.IsShowingSubTitles = false;
                _navigationControl.Close();
            }
        }

        #region Scene Implementation

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            
            if (Controller.Instance.ActiveScene is PageContainerScene)
            {
                PageContainerScene scene = (PageContainerScene)Controller.Instance.ActiveScene;
                // While the active page container is going back a page, both controls stay
                // invisible and nothing else below runs this frame.
                if (scene.MovingToPreviousPage)
                {
                    _menuBar.IsVisible = false;
                    _navigationControl.IsVisible = false;
                    return;
                }
            }

            if (_isHudHidden)
            {
                return;
            }
            // Same rule as in _parent_ShowHud, checked again every frame so the controls follow
            // page changes.
            bool hideHud = _parent.CurrentPage == 0 || _parent.CurrentPage > ((BookController)Controller.Instance).TotalPages;

            if (hideHud)
            {
                _navigationControl.Hide();
            }
            else
            {
                _navigationControl.Show();
            }
            _menuBar.IsVisible = !hideHud;
        }

        public override void WarnElementsOfClick(Vector2D position)
        {
            // With a modal element open, the normal click dispatch is skipped and only a click
            // inside the menu bar is handled.
            if (Controller.Instance.ActiveScene.ModalElement == null)
            {
                base.WarnElementsOfClick(position);
            }
            else if(_menuBar.CheckClick(position))
            {
                _menuBar.Click(position);
            }
        }

        #endregion
    }
}
