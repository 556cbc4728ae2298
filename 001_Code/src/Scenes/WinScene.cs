/*
 * Shows the win screen, then after five seconds asks the player to log in if needed and shows a
 * score panel. The constructor adds a LoadingScore element. Update counts seconds and then opens
 * either a LoginManager, whose close event leads to the ScoreManager, or the ScoreManager
 * directly. Closing the score panel or pressing back returns to MainScene.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.ButtonSoccer.Logic.Elements.WinScreen;
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class WinScene : Scene
    {
        /// <summary>
        /// Static reference to the most recently constructed WinScene.
        /// </summary>
        public static WinScene Instance;
        private bool _initalized;
        private bool ManangerHelper;
        private double _time;

        public ScoreManager Score { get; set; }

        public WinScene()
        {
            Instance = this;

            IsAppBarEnabled = true;


            base.Background = "03-002-02-012";
            var loadingscore = new LoadingScore();
            Elements.Add(loadingscore);
            RegisterForUpdate(loadingscore);
            GameConstants.ShareText = "I'm playing IXRONOR Button Soccer #pelrinix ";
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            _time += elapsed.TotalSeconds;
            // _initalized makes this branch run only once; later frames keep adding time but open
            // nothing.
            if (_time > 5 && !_initalized)
            {
                _initalized = true;
                // With no current user the score panel waits until the login dialog closes; either
                // path stores the panel in Score.
                if (ManagerHelper.VelvetraID.CurrentUser == null)
                {
                    LoginManager login = new LoginManager(true);
                    login.OnLoginClosed += login_OnLoginClosed;
                    login.ShowModal();
                    Elements.Add(login);
                    RegisterForUpdate(login);
                }
                else
                {
                    var score = new ScoreManager(true);
                    score.Show();
                    score.OnScoreClose += score_OnScoreClosed;

                    Elements.Add(score);
                    RegisterForUpdate(score);
                    Score = score;
                }
            }
        }

        void login_OnLoginClosed(object sender, LoginClosedEventArgs e)
        {
            var score = new ScoreManager(true);
            score.Show();
            score.OnScoreClose += score_OnScoreClosed;

            Elements.Add(score);
            RegisterForUpdate(score);
            Score = score;
        }

        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            Controller.Instance.ChangeScene(new MainScene());
        }

        void score_OnScoreClosed(object sender, System.EventArgs e)
        {
            Controller.Instance.ChangeScene(new MainScene());
        }
    }
}
