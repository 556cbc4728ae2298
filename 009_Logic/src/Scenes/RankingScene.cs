/*
 * Opens the score panel as soon as the scene is constructed, with no delay or login check. When
 * the panel closes, or back is pressed, control returns to a new MainScene.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using System;
using UnityEngine;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class RankingScene : Scene
    {
        private ScoreManager _scoreManager;

        public RankingScene() : base()
        {
            
            Background = "03-002-02-001";

            Velvetra.Game.Engine.Shared.GameConstants.ShareText = "I'm seeing amazing scores at ButtonSoccer #velvetra #buttonsoccer";
            
            // The panel gets false, the same value LoseScene passes as canClickBack. Show is
            // called before the close handler is attached.
            _scoreManager = new ScoreManager(false);
            _scoreManager.Show();
            
            _scoreManager.OnScoreClose += _scoreManager_OnScoreClosed;
            
            Elements.Add(_scoreManager);
            RegisterForUpdate(_scoreManager);
        }

        public override void WarnBackButtonPressed()
        {
            base.WarnBackButtonPressed();
            Controller.Instance.ChangeScene(new MainScene());
        }

        private void _scoreManager_OnScoreClosed(object sender, EventArgs e)
        {
            Controller.Instance.ChangeScene(new MainScene());
        }

        public override void Update(TimeSpan elapsed)
        {
            // Nothing is added to the base update; the panel advances because it is registered for
            // update.
            base.Update(elapsed);

        }

        
    }
}
