/*
 * Shows a loading element first. After more than five seconds of updates it opens a score board,
 * with a login dialog first when CurrentUser is null. Closing the score board or pressing back
 * opens a new MainScene.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.WinScreen;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
	public class WinScene : Scene
	{
        public ScoreManager ScoreManager { get; set; }

		/// <summary>
		/// Each constructor call sets this, so it refers to the newest WinScene.
		/// </summary>
		public static WinScene Instance;
		private bool _initalized = false;
        private bool ManangerHelper = false;
		/// <summary>
		/// Sum of each Update's elapsed seconds. _initalized makes the login or score step run only
		/// once, when this sum first passes 5.
		/// </summary>
		private double _time = 0;
        public WinScene()
            : base()
		{
            Instance = this;
			IsAppBarEnabled = true;
            Background = "03-002-02-012";
            var loading = new LoadingScore();
			Elements.Add(loading);
            RegisterForUpdate(loading);
            GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";
        }

  
	   public override void Update(TimeSpan elapsed)
	{
		base.Update(elapsed);
		_time += elapsed.TotalSeconds;
		if (_time > 5 && !_initalized)
		{
			_initalized = true;
            // With no current user, the login dialog comes first and the score board opens from
            // its close handler. Otherwise the score board opens now.
            if (Device.Engine.ManagerHelper.VelvetraID.CurrentUser == null)
            {
                LoginManager login = new LoginManager(false);
                login.OnLoginClosed += new LoginManager.LoginClosed(login_OnLoginClosed);
                login.ShowModal();
                Elements.Add(login);
                RegisterForUpdate(login);
            }
            else
            {
                ScoreManager score = new ScoreManager(false);
                score.Show();
                score.OnScoreClose += new ScoreManager.ScoreClosed(score_OnScoreClosed);
                Elements.Add(score);
                RegisterForUpdate(score);
                ScoreManager = score;
            }
           
		}
	}

        /// <summary>
        /// Opens the score board however the login closed, since e is not read.
        /// </summary>
        void login_OnLoginClosed(object sender, LoginClosedEventArgs e)
        {
            ScoreManager score = new ScoreManager(false);
            score.Show();
            score.OnScoreClose += new ScoreManager.ScoreClosed(score_OnScoreClosed);
            Elements.Add(score);
            RegisterForUpdate(score);
            ScoreManager = score;
        }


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
