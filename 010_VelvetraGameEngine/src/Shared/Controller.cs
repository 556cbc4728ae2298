using System;
using System.Collections.Generic;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// The game: shows one scene at a time and passes it the page's frames and input.
    /// A game subclasses it and picks its first scene when asked to change to null.
    /// </summary>
    public class Controller
    {
        public Controller()
        {
            // Each new Controller replaces Instance, so the last one built is the one that scenes,
            // LoadingMessage and LoginManager reach.
            Instance = this;
            Players = new List<Player>();
        }

        public static Controller Instance { get; set; }
        public Scene ActiveScene { get; protected set; }
        public IGamePage GamePage { get; protected set; }
        public List<Player> Players { get; set; }
        public string LoadingResource { get; set; }
        public string CurrentAppLanguage { get; set; }
        public bool EnableTouch { get; set; }
        public bool ApplicationFocus { get; set; }

        /// <summary>
        /// Starts the game on the page with the Intro, which hands over to the game's own first scene.
        /// </summary>
        public virtual void Initialize(IGamePage gamePage)
        {
            GamePage = gamePage;
            ChangeScene(new Intro());
        }

        /// <summary>
        /// Shows the scene at once and loads its sound effects.
        /// </summary>
        public virtual void ChangeScene(Scene scene)
        {
            // A null scene has to be handled by an override before it reaches here, since
            // GetSounds is called on it. Sounds of earlier scenes are not unloaded here.
            ActiveScene = scene;
            foreach (var sound in scene.GetSounds())
            {
                ManagerHelper.Audio.Load(new Sound(sound));
            }
        }

        public virtual void Update(TimeSpan elapsed)
        {
            // All the forwarding methods need a scene, so Initialize must run before the first
            // frame or input arrives.
            ActiveScene.Update(elapsed);
        }

        public virtual void WarnScreenOfClick(Vector2D position)
        {
            ActiveScene.WarnElementsOfClick(position);
        }

        public virtual void WarnScreenOfDrag(Vector2D position)
        {
            ActiveScene.WarnElementsOfDrag(position);
        }

        public virtual void WarnScreenOfRelease(Vector2D position)
        {
            ActiveScene.WarnElementsOfRelease(position);
        }

        public virtual void WarnBackButtonPressed()
        {
            ActiveScene.WarnBackButtonPressed();
        }
    }
}
