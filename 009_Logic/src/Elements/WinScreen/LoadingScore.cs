/*
 * Shows an auto-looping animated sprite. Once accumulated update time passes five seconds, it
 * submits the first team's goal margin to the score manager of the lose or win scene.
 */
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.WinScreen {
    public class LoadingScore : UpdateableElement {
        public bool Visible { get; set; }

        Sprite _sprite;

        public LoadingScore() {
            _sprite = new Sprite("03-002-03-170-0001", this);
            _sprite.GenerateResources("03-002-03-170-0", 1, 19);

            _sprite.Width = 160;
            _sprite.Height = 160;

            _sprite.CanAnimate = true;
            _sprite.IsAnimationAutoLoop = true;            

            _sprite.CurrentPosition = new Vector2D(791, 380);

            Sprites.Add(_sprite);
        }

        double _time;
        public bool submited;

        public override void Update(TimeSpan elapsed) {
            base.Update(elapsed);

            _time += elapsed.TotalSeconds;

            // submited stays false while the chosen ScoreManager is null, so this check repeats on
            // every later update until a manager exists. After one submission it never runs again.
            if (_time > 5.0 && !submited) {
                int difference = ButtonSoccerConstants.ALL_GOALS_TEAM1 - ButtonSoccerConstants.ALL_GOALS_TEAM2;                

                // A 3-1 result gives 2, while 1-3 gives -2, which is clamped to 0.
                if(difference <=0) {
                    difference = 0; //Make sure we don't have negative scores
                }

                // When the lose scene is active only its manager is used. Otherwise the win
                // scene's manager is used, without checking which scene is active.
                if (Scenes.LoseScene.Instance == Controller.Instance.ActiveScene) {
                    if (Scenes.LoseScene.Instance.ScoreManager != null) {
                        Scenes.LoseScene.Instance.ScoreManager.Submit(difference);
                        submited = true;
                    }
                }else if (Scenes.WinScene.Instance.ScoreManager != null) {
                    Scenes.WinScene.Instance.ScoreManager.Submit(difference);
                    submited = true;
                }
            }
        }
    }
}
