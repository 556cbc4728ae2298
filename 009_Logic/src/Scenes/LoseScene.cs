/*
 * Holds a loading element on screen for a little over five seconds and then shows the score panel.
 * If no user is signed in, a login dialog opens first, and the score panel is built only when that
 * dialog closes. Update counts the delay, and a one-shot flag stops the panels from being built
 * twice. Closing the score panel or pressing back both switch to a new MainScene.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Game.Engine.Shared.Position;
using System;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Countries;
using Velvetra.Device.Engine;
using UnityEngine;
using Velvetra.Game.ButtonSoccer.Logic.Elements.TeamSelection;
using Velvetra.Game.ButtonSoccer.Logic.Elements.WinScreen;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class LoseScene : Scene
    {
        /// <summary>
        /// Holds the score panel once it exists, whether Update created it or login_OnLoginClosed
        /// did. It is null during the delay and while the login dialog is open.
        /// </summary>
        public ScoreManager ScoreManager { get; set; }
        /// <summary>
        /// Each new LoseScene overwrites this, so it points at the most recently constructed one.
        /// </summary>
        public static LoseScene Instance;
        private bool _initalized = false;
        /// <summary>
        /// The sum of elapsed seconds. At about 60 updates a second it passes 5 after roughly 300
        /// frames.
        /// </summary>
        private double _time;
        public LoseScene()
            : base()
        {
            IsAppBarEnabled = true;
            Background = "03-002-02-013";
            Instance = this;

            Velvetra.Game.Engine.Shared.GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";

            LoadingScore loading = new LoadingScore();
            Elements.Add(loading);
            RegisterForUpdate(loading);
        }


        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            _time += elapsed.TotalSeconds;

            if (_time > 5 && !_initalized)
            {
                // This flag is set before any panel is built, so later frames skip the whole block
                // even while the login dialog is still open.
                _initalized = true;

                bool canClickBack = false;

                if (ManagerHelper.VelvetraID.CurrentUser == null)
                {
                    LoginManager login = new LoginManager(canClickBack);
                    login.OnLoginClosed += login_OnLoginClosed;
                    login.ShowModal();
                    Elements.Add(login);
                    RegisterForUpdate(login);
                }
                else
                {
                    ScoreManager score = new ScoreManager(canClickBack);
                    score.Show();
                    score.OnScoreClose += score_OnScoreClosed;
                    Elements.Add(score);
                    RegisterForUpdate(score);
                    ScoreManager = score;
                }
            }
        }

        /// <summary>
        /// Builds the same score panel as the signed-in branch of Update. The event arguments are
        /// not read, so it runs however the dialog was closed.
        /// </summary>
        void login_OnLoginClosed(object sender, LoginClosedEventArgs e)
        {
            bool canClickBack = false;
            ScoreManager score = new ScoreManager(canClickBack);
            score.Show();
            score.OnScoreClose += score_OnScoreClosed;
            Elements.Add(score);
            RegisterForUpdate(score);
            ScoreManager = score;
        }

        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            Controller.Instance.ChangeScene(new MainScene());
        }

        private void score_OnScoreClosed(object sender, EventArgs e)
        {
            Controller.Instance.ChangeScene(new MainScene());
        }


    }
}
