/*
 * Shows a looping 160-pixel loading animation and, after a delay, submits one score. The score
 * goes to LoseScene's Score when a LoseScene instance exists, otherwise to WinScene's.
 */
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.WinScreen
{
    public class LoadingScore : UpdateableElement
    {
        private Sprite _sprite;
        private double _time;

        public bool Visible { get; set; }

        public LoadingScore()
        {
            this._sprite = new Sprite("03-002-03-170-0001", this);

            this._sprite.GenerateResources("03-002-03-170-0", 1, 19);
            this._sprite.Width = 160;
            this._sprite.Height = 160;
            this._sprite.CanAnimate = true;
            this._sprite.IsAnimationAutoLoop = true;
            this._sprite.CurrentPosition = new Vector2D(791, 380);
            this.Sprites.Add(this._sprite);
        }
        public bool submited = false;
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Elapsed time is added twice per update, so the threshold of 5 is passed after about
            // 2.5 seconds of play.
            _time += elapsed.TotalSeconds;
            _time += elapsed.TotalSeconds;
            if(_time > 5 && !submited)
            {
                // The score is the goal difference over all matches, floored at zero: 3 scored and
                // 5 conceded gives -2, which is stored as 0.
                int highScore = PelriNix.Logic.WindowsStore.ButtonSoccerConstants.ALL_GOALS_TEAM1 - PelriNix.Logic.WindowsStore.ButtonSoccerConstants.ALL_GOALS_TEAM2;
                if(highScore<=0)
                    highScore = 0;
                if (LoseScene.Instance != null)
                {
                    if(LoseScene.Instance.Score != null)
                    {
                        LoseScene.Instance.Score.Submit(highScore);
                        // The flag is set only after a Submit call, so while Score is still null
                        // the check is retried on every later update.
                        submited = true;
                    }
                }
                else
                {
                    if (WinScene.Instance.Score != null)
                    {
                        WinScene.Instance.Score.Submit(highScore);
                        submited = true;
                    }
                }
            }
        }
    }
}
