/*
 * Shows the end-of-match screen with the winner/loser, selected team, score bar and an updated end
 * score. In any mode other than Single it adds play-again and menu buttons and then waits for the
 * player. In Single mode it adds no buttons; instead Update waits just over three seconds, then
 * reads the controller's current stage and the shared goal counts in ButtonSoccerConstants to pick
 * the next step. The result is either the next tournament round, a win scene or a lose scene.
 */
using System;

using Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame;
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class EndMatchScene : Scene
    {
        /// <summary>
        /// True only in Single mode, which is the only case in which Update advances the scene on
        /// its own.
        /// </summary>
        private readonly bool _tournament;
        /// <summary>
        /// Seconds accumulated since the scene started or since the last check, reset to zero each
        /// time the check runs.
        /// </summary>
        private double _time;

        public EndMatchScene()
        {
            Background = "03-002-02-011";

            Elements.Add(new WinnerLoser());
            Elements.Add(new SelectedTeam());
            Elements.Add(new ScoreBar());
            var score = new EndScore(10);
            Elements.Add(score);
            // Registered so the score element gets per-frame updates through base.Update.
            RegisterForUpdate(score);

            IsAppBarEnabled = true;

            // Single mode gets no buttons, so the timed branch in Update is the only way out of
            // this scene.
            if ( ((ButtonSoccerController)Controller.Instance).GameModeEnum != ButtonSoccerController.GameMode.Single )
            {
                Elements.Add(new ButtonPlayAgain());
                Elements.Add(new ButtonMenu());
            }
            else
            _tournament = true;

            GameConstants.ShareText = "I'm playing Button Soccer #velvetra #buttonsoccer ";
        }

        public override void Update(TimeSpan elapsed)
        {
            // Runs first so registered elements are updated before this frame can change the
            // scene.
            base.Update(elapsed);

            if (_tournament)
            {
                _time += elapsed.TotalSeconds;
                // The test is strictly greater than 3, so at about 60 frames per second it fires
                // after roughly 181 frames.
                if (_time >  3)
                {
                    _time = 0;
                    // In each round stage, team 1 must strictly outscore team 2 to go on. The
                    // second test covers every other case, so a draw such as 1–1 leads to the
                    // LoseScene.
                    if(((ButtonSoccerController)Controller.Instance).GameStageEnum == ButtonSoccerController.GameStage.QuarterFinal)
                    {
                        //Win
                        if (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2)
                            ((ButtonSoccerController)Controller.Instance).InitializeQuarterFinal();
                        //Lose
                        else if (ButtonSoccerConstants.GOAL_TEAM_2 >= ButtonSoccerConstants.GOAL_TEAM_1)
                            Controller.Instance.ChangeScene(new LoseScene());
                    }
                    else if(((ButtonSoccerController)Controller.Instance).GameStageEnum ==
                            ButtonSoccerController.GameStage.SemiFinal)
                    {
                        //Win
                        if (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2)
                            ((ButtonSoccerController)Controller.Instance).InitializeSemiFinal();
                        //Lose
                        else if (ButtonSoccerConstants.GOAL_TEAM_2 >= ButtonSoccerConstants.GOAL_TEAM_1)
                            Controller.Instance.ChangeScene(new LoseScene());
                    }
                    else if(((ButtonSoccerController)Controller.Instance).GameStageEnum ==
                            ButtonSoccerController.GameStage.Final)
                    {
                        //Win
                        if (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2)
                            ((ButtonSoccerController)Controller.Instance).InitializeFinal();
                        //Lose
                        else if (ButtonSoccerConstants.GOAL_TEAM_2 >= ButtonSoccerConstants.GOAL_TEAM_1)
                            Controller.Instance.ChangeScene(new LoseScene());
                    }
                    else if(((ButtonSoccerController)Controller.Instance).GameStageEnum ==
                            ButtonSoccerController.GameStage.GameOver)
                    {
                        // At GameOver a strict team 1 lead shows the WinScene, and a draw or loss
                        // shows the LoseScene.
                        if (ButtonSoccerConstants.GOAL_TEAM_1 > ButtonSoccerConstants.GOAL_TEAM_2)
                            Controller.Instance.ChangeScene(new WinScene());
                        else
                            Controller.Instance.ChangeScene(new LoseScene());
                    }
                }
            }
        }
    }
}
