using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// A screen of the game: its own sprites (an element spanning the screen), its elements, pause menu and
    /// child scenes. It updates what is registered and routes input to the modal element, else to itself and its elements.
    /// </summary>
    public class Scene : Element
    {
        /// <summary>
        /// Shared by all scenes, so each scene gets a distinct Name such as "Scene-3"; GamePage
        /// detects a scene change by comparing Names.
        /// </summary>
        private static int _instances;
        private readonly List<IUpdateable> _updateables = new List<IUpdateable>();
        private Sprite _background;
        private Vector2D _mousePosition;

        public Scene()
        {
            Name = GetType().Name + "-" + ++_instances;
            Elements = new List<Element>();
            PauseElements = new List<Element>();
            ChildScenes = new List<Scene>();
        }

        public string Title { get; set; }
        public bool IsAppBarEnabled { get; set; }
        public string MusicResource { get; set; }
        public bool IsPlayingMusic { get; set; }
        public Mask Mask { get; set; }
        public List<Element> Elements { get; private set; }
        public List<Element> PauseElements { get; private set; }
        public List<Scene> ChildScenes { get; private set; }
        public Element ModalElement { get; set; }
        public double ElapsedTime { get; protected set; }
        public double MaxDuration { get; set; }
        public bool PAUSED { get; private set; }

        /// <summary>
        /// The background image: the scene's first sprite, sized like the scene.
        /// </summary>
        public string Background
        {
            get { return _background != null ? _background.CurrentResource : null; }
            set
            {
                // The background sprite is created once and inserted at index 0 of Sprites; later
                // sets only swap its resource.
                if (_background == null)
                {
                    _background = new Sprite(value, this);
                    Sprites.Insert(0, _background);
                }
                _background.CurrentResource = value;
            }
        }

        /// <summary>
        /// The pointer, written by the page every frame: sprites it leaves raise OnMouseLeave.
        /// </summary>
        public Vector2D MousePosition
        {
            get { return _mousePosition; }
            set
            {
                // The first write has no previous point, so it raises no leave events.
                if (_mousePosition != null)
                {
                    // Only sprites of current input targets are checked (the modal element alone
                    // when one is set); ToList snapshots them so a handler may change the sprite
                    // lists.
                    foreach (var sprite in InputTargets().SelectMany(e => e.Sprites).Where(s => s.Contains(_mousePosition) && !s.Contains(value)).ToList())
                    {
                        sprite.MouseLeave();
                    }
                }
                _mousePosition = value;
            }
        }

        public virtual void RegisterForUpdate(IUpdateable updateable)
        {
            _updateables.Add(updateable);
        }

        /// <summary>
        /// Counts the scene's time and updates what is registered; nothing runs while paused.
        /// </summary>
        public virtual void Update(TimeSpan elapsed)
        {
            if (PAUSED)
            {
                return;
            }
            // Scene time is in seconds and stops while paused.
            ElapsedTime += elapsed.TotalSeconds;
            // The copy lets an updateable register others during the loop; those run from the next
            // frame.
            foreach (var updateable in _updateables.ToList())
            {
                updateable.Update(elapsed);
            }
        }

        public virtual void Pause()
        {
            // The assignment inside the argument sets PAUSED and shows the pause elements in one
            // step; UnPause hides them again.
            ShowPauseElements(PAUSED = true);
        }

        public virtual void UnPause()
        {
            ShowPauseElements(PAUSED = false);
        }

        private void ShowPauseElements(bool visible)
        {
            foreach (var sprite in PauseElements.SelectMany(e => e.Sprites))
            {
                sprite.IsVisible = visible;
            }
        }

        private IEnumerable<Element> AllElements()
        {
            // The scene itself comes first, so its own sprites and sounds are included.
            return new Element[] { this }.Concat(Elements).Concat(PauseElements);
        }

        /// <summary>
        /// The sound effects of the scene's elements, loaded when the scene is shown.
        /// </summary>
        public virtual List<string> GetSounds()
        {
            return AllElements().SelectMany(e => e.SoundEffects).Distinct().ToList();
        }

        /// <summary>
        /// Every image of the scene: background, sprites and their frames.
        /// </summary>
        public virtual List<string> GetImages()
        {
            // Each sprite adds all its frames plus its current resource; duplicates and nulls
            // stay, unlike in GetSounds.
            return AllElements().SelectMany(e => e.Sprites).SelectMany(s => s.Resources.Concat(new[] { s.CurrentResource })).ToList();
        }

        private List<Element> InputTargets()
        {
            // A modal element receives input alone; otherwise the scene comes first, then its
            // elements. Pause elements never receive input here.
            return ModalElement != null ? new List<Element> { ModalElement } : new Element[] { this }.Concat(Elements).ToList();
        }

        public virtual void WarnElementsOfClick(Vector2D position)
        {
            foreach (var element in InputTargets().Where(e => e.IsVisible && e.CheckClick(position)))
            {
                // Dragging starts only on a click that hits an element with CanDrag.
                element.IsDragging = element.CanDrag;
                element.Click(position);
            }
            // Child scenes get input only while no modal element is set.
            ChildScenes.Where(c => c != null && ModalElement == null).ToList().ForEach(c => c.WarnElementsOfClick(position));
        }

        public virtual void WarnElementsOfDrag(Vector2D position)
        {
            foreach (var element in InputTargets().Where(e => e.IsDragging))
            {
                element.Drag(position);
            }
            ChildScenes.Where(c => c != null && ModalElement == null).ToList().ForEach(c => c.WarnElementsOfDrag(position));
        }

        public virtual void WarnElementsOfRelease(Vector2D position)
        {
            // An element being dragged gets the release even after the pointer has left it, as
            // does any visible element under the pointer.
            foreach (var element in InputTargets().Where(e => e.IsDragging || e.IsVisible && e.CheckClick(position)))
            {
                element.Release(position);
                element.IsDragging = false;
            }
            ChildScenes.Where(c => c != null && ModalElement == null).ToList().ForEach(c => c.WarnElementsOfRelease(position));
        }

        /// <summary>
        /// The return key: passed to the modal element, else to the visible elements (a form sends itself).
        /// </summary>
        public virtual void WarnElementsOfEnter()
        {
            // The scene itself is skipped, so only its elements (or the modal element) see the
            // key.
            foreach (var element in InputTargets().Where(e => e != this && e.IsVisible))
            {
                element.WarnEnterPressed();
            }
        }

        /// <summary>
        /// The back key reaches only the modal element; without one it goes no further here.
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            if (ModalElement != null)
            {
                ModalElement.WarnBackButtonPressed();
            }
        }
    }
}
