/*
 * Builds the main menu, which gets the mode, help, ranking, sound and music buttons and an
 * advertisement sprite. Each time it is constructed it also resets match state on the shared
 * controller: both cumulative goal totals go to zero, the active player goes to 0 and the stage
 * goes to Final8. Pressing back here closes the application instead of changing scene. The scene's
 * music resource is also returned from GetSounds.
 */
using Velvetra.Device.Engine;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Main;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using System;
using System.Collections.Generic;
using UnityEngine;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class MainScene : Scene
    {
        /// <summary>
        /// A sprite of type FromADS with AdIndex 0 and an empty resource name, which the
        /// constructor builds and adds to Sprites.
        /// </summary>
        public Sprite _adElement { get; set; }
        
        private bool _isPlaying;
        private Sprite _buttonFootbalMerchan;
        private Sprite _9GAGMerchan;
        /// <summary>
        /// Each constructor call overwrites this, so it refers to the latest MainScene.
        /// </summary>
        public static MainScene Instance { get; set; }

        public MainScene() : base()
        {
            IsAppBarEnabled = true;

            Instance = this;

            Background = "03-002-02-001";
            MusicResource = "03-002-04-001";
            
            Elements.Add(new PlayButton());
            Elements.Add(new MultiPlayerButton());
            Elements.Add(new HowToPlayButton());
            Elements.Add(new RankingButton());

            // Both cumulative goal counters go back to 0 every time a MainScene is built,
            // including when a match, the ranking or the lose screen returns here.
            ButtonSoccerConstants.ALL_GOALS_TEAM1 = 0;
            ButtonSoccerConstants.ALL_GOALS_TEAM2 = 0;

            ((ButtonSoccerController)Controller.Instance).ActivePlayer = 0;

            // The sprite is 480 by 80. It sits 5 from the left and 230 above the default game
            // height; a height of 800 would give y = 570.
            _adElement = new Sprite("", this)
            {
                AdIndex = 0,
                Type = SpriteType.FromADS,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Center,
                Width = 480,
                Height = 80,
                CurrentPosition=new Vector2D(5, GameConstants.DefaultGameHeight-230)
            };
            
            Sprites.Add(_adElement);


            Elements.Add(new IcoSound());
            Elements.Add(new IcoMusic());

            // FindWithTag has to find an object tagged MainCamera, or the call on its result
            // throws. DontRequireReceiver means nothing fails if no component handles HideBanner.
            GameObject.FindWithTag("MainCamera").SendMessage("HideBanner", SendMessageOptions.DontRequireReceiver);
            ((ButtonSoccerController)Controller.Instance).GameStageEnum = ButtonSoccerController.GameStage.Final8;

            Velvetra.Game.Engine.Shared.GameConstants.ShareText = "#velvetra - I'm playing Button Soccer";
        }

        private void _9GAGMerchan_OnClick(object sender, EventArgs e)
        {
            Controller.Instance.GamePage.SendToStore("ms-windows-store:PDP?PFN=EXAMPLEPUBLISHER.9GAGNews_publisherid");
        }

        /// <summary>
        /// Picks the store target by device type. A desktop with no touch gets a full store link,
        /// and other devices get a short identifier. The share text is reset afterwards.
        /// </summary>
        private void _buttonFootbalMerchan_OnClick(object sender, EventArgs e)
        {
            if (EvritroConstants.DeviceTypeCode == EvritroConstants.DeviceType.Desktop_NoTouch)
                Controller.Instance.GamePage.SendToStore("ms-windows-store:PDP?PFN=EXAMPLEPUBLISHER.ButtonFootball_publisherid");
            else
                Controller.Instance.GamePage.SendToStore("buttonsoccer");

            Velvetra.Game.Engine.Shared.GameConstants.ShareText = "#velvetra - I'm playing Button Soccer";
        }


        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();

            // On the main menu, back exits the app rather than moving to another scene.
            ManagerHelper.Hardware.CloseApplication();
        }
            
        public override List<string> GetSounds()
        {
            var list = base.GetSounds();
            // This is the same resource key as MusicResource, so it is included in the scene's
            // sound list.
            list.Add("03-002-04-001");
            return list;
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (!_isPlaying)
            {
                // The flag flips on the first Update and stays true from then on.
                _isPlaying = true;
            }
        }
    }
}
