/*
 * Builds the main menu scene. The constructor adds four menu buttons and a ScoreManager whose
 * close event rebuilds the menu. It also resets shared match state: both teams' goal totals, the
 * active player and the game stage, which goes back to QuarterFinal. It places an ad sprite and
 * sets the share text. Back exits the application, and GetSounds adds the menu music to the sounds
 * of the base scene.
 */
using Velvetra.Device.Engine;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Main;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;
using System.Collections.Generic;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class MainScene : Scene
    {
        /// <summary>
        /// Set to true on the first Update and never reset afterwards.
        /// </summary>
        private Boolean _isPlaying;
         /// <summary>
         /// Reassigned by every constructor, so it refers to the latest menu that was built.
         /// </summary>
         public static MainScene Instance
        {
            get;
            set;
        }

        private ScoreManager _scoreManager;
        public ScoreManager Score
        {
            get
            {
                return _scoreManager;
            }
            set
            {
                _scoreManager = value;
            }
        }
        public Sprite _adElement
        {
            get;
            set;
        }

        private Sprite _buttonFootbalMerchan;
        private Sprite _9GAGMerchan;

        public MainScene()
        {
            IsAppBarEnabled = true;

            Instance = this;

            Background = "03-002-02-001";
            MusicResource = "03-002-04-001";

            Elements.Add(new PlayButton());
            Elements.Add(new MultiPlayerButton());
            Elements.Add(new HowToPlayButton());
            Elements.Add(new RankingButton());

            Boolean isHighScore = false;
            // isHighScore always ends as true before it reaches the ScoreManager.
            isHighScore = true;

            _scoreManager = new ScoreManager(isHighScore);
            // When the score panel closes, a fresh MainScene replaces this one, so every reset in
            // this constructor runs again.
            _scoreManager.OnScoreClose += _scoreManager_OnScoreClose;

            Elements.Add(_scoreManager);
            RegisterForUpdate(_scoreManager);

            // These goal totals are static and shared, so without this reset a new match would
            // start with the previous totals.
            ButtonSoccerConstants.ALL_GOALS_TEAM1 = 0;
            ButtonSoccerConstants.ALL_GOALS_TEAM2 = 0;

            ((ButtonSoccerController)Controller.Instance).ActivePlayer = 0;


            // The ad sprite is 480 wide, and x is half the default width minus 240, which centres
            // it. For example, a width of 1280 gives x = 640 - 240 = 400.
            _adElement = new Sprite("", this)
            {
                AdIndex = 0,
                Type = SpriteType.AD_Element,
                VerticalAlignment = VerticalAlignment.Bottom,
                HorizontalAlignment = HorizontalAlignment.Left,
                Width = 480,
                Height = 80,
                CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth / 2) - 240, 10)

            };
            Sprites.Add(_adElement);


            ((ButtonSoccerController)Controller.Instance).GameStageEnum = ButtonSoccerController.GameStage.QuarterFinal;

            GameConstants.ShareText = String.Format("#velvetra - I'm playing IXRONOR Button Soccer");
        }

        void _scoreManager_OnScoreClose(object sender, EventArgs e)
        {
            // Builds a new MainScene rather than reusing this one, so the panel, the goal totals
            // and the stage all start fresh.
            Controller.Instance.ChangeScene(new MainScene());
        }

        void _9GAGMerchan_OnClick(object sender, EventArgs e)
        {
            Controller.Instance.GamePage.SendToStore("ms-windows-store:PDP?PFN=NEWS_APP_PACKAGE_FAMILY_NAME");
        }

        void _buttonFootbalMerchan_OnClick(object sender, EventArgs e)
        {
            // A DeviceTypeCode of 2 selects a store-page URI; any other value passes the short key
            // instead.
            if (EvritroConstants.DeviceTypeCode == 2)
            {
                Controller.Instance.GamePage.SendToStore("ms-windows-store:PDP?PFN=BUTTON_FOOTBALL_PACKAGE_FAMILY_NAME");
            }
            else
            {
                Controller.Instance.GamePage.SendToStore("buttonsoccer");
            }
            GameConstants.ShareText = String.Format("#velvetra - I'm playing IXRONOR Button Soccer");
        }

        public override List<string> GetSounds()
        {
            List<string> result = base.GetSounds();
            // Same id as MusicResource, so the menu music is included in the scene's sound list.
            result.Add("03-002-04-001");
            return result;
        }
        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            // On the main menu, Back closes the application after the base handling has run.
            ManagerHelper.Hardware.CloseApplication();
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (!_isPlaying)
            {
                _isPlaying = true;
            }
        }
    }
}
