/*
 * Shows the defeat screen and, after a wait, a login or score panel. The constructor sets the
 * background and share text and adds a loading element. Update adds up elapsed seconds and, once
 * more than 5 seconds have passed, builds one panel. With no current user it shows a LoginManager,
 * and closing that opens a ScoreManager. Closing the score panel or pressing Back replaces this
 * scene with a new MainScene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.WinScreen;
using Velvetra.Game.Engine.Shared;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class LoseScene : Scene
    {
        /// <summary>
        /// Indica se a tela de Login e Score já foi inicializada.
        /// </summary>
        private Boolean _initalized = false;

        /// <summary>
        /// Indica o tempo em que a cena está ativa
        /// </summary>
        private Double _time = 0;


        /// <summary>
        /// Points to the most recently constructed LoseScene, because each constructor overwrites
        /// it.
        /// </summary>
        public static LoseScene Instance;

        /// <summary>
        /// Stays null until the score panel is built, either in Update for a logged-in user or in
        /// login_OnLoginClosed.
        /// </summary>
        public ScoreManager Score { get; set; }

        /// <summary>
        /// Inicaliza a cena da tela de derrota
        /// </summary>
        public LoseScene()
        {
            IsAppBarEnabled = true;
            Background = "03-002-02-013";
            Instance = this;

            GameConstants.ShareText = String.Format ("I'm playing IXRONOR Button Soccer #pelrinix ");

            // The loading element is added and registered right away, so it is updated during the
            // 5-second wait.
            LoadingScore loading = new LoadingScore();
            Elements.Add(loading);
            RegisterForUpdate(loading);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            _time += elapsed.TotalSeconds;


            // For example, at 60 updates per second _time first exceeds 5 after about 300 frames,
            // and the latch then blocks every later frame.
            if(_time > 5 && !_initalized)
            {
                _initalized = true;

                Boolean isHighScore = false;
                // isHighScore always ends as true, so every ScoreManager here is built with true.
                isHighScore = true;

                // With no signed-in user, the score panel is deferred until the login panel raises
                // OnLoginClosed.
                if (Device.Engine.ManagerHelper.VelvetraID.CurrentUser == null)
                {
                    LoginManager login = new LoginManager(isHighScore);
                    login.OnLoginClosed += login_OnLoginClosed;
                    login.ShowModal();
                    Elements.Add(login);
                    RegisterForUpdate(login);
                }
                else
                {
                    ScoreManager score = new ScoreManager(isHighScore);
                    score.Show();
                    score.OnScoreClose += score_OnScoreClosed;
                    Elements.Add(score);
                    RegisterForUpdate(score);
                    Score = score;
                }
            }
        }

        /// <summary>
        /// Opens the score panel whatever the login result in e is, using the same steps as the
        /// logged-in branch of Update.
        /// </summary>
        void login_OnLoginClosed(object sender, LoginClosedEventArgs e)
        {
            Boolean isHighScore = false;
            isHighScore = true;

            ScoreManager score = new ScoreManager(isHighScore);
            score.Show();
            score.OnScoreClose += score_OnScoreClosed;
            Elements.Add(score);
            RegisterForUpdate(score);
            Score = score;
        }

        /// <summary>
        /// Metodo de controle do botão BACK do celular
        /// </summary>
        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();

            Controller.Instance.ChangeScene(new MainScene());
        }

        void score_OnScoreClosed(object sender, EventArgs e)
        {
            Controller.Instance.ChangeScene(new MainScene());
        }
    }
}
