/*
 * Shows the end-of-match screen: background, winner/loser display, selected team, an animated end
 * score, a bottom-centred ad banner and share text. In single-player mode it adds play-again and
 * menu buttons and leaves navigation to the player. In multiplayer mode it adds no buttons.
 * Instead, Update waits three seconds and then picks the next scene from the current game stage
 * and the two GOAL_TEAM counters held in ButtonSoccerConstants.
 */
using Velvetra.Game.ButtonSoccer.Logic.Elements.EndGame;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Scenes
{
    public class EndMatchScene : Scene
    {
        private readonly bool _tournament;
        private double _time;
        
        public EndMatchScene()
        {

            this.Background = "03-002-02-011";

            this.Elements.Add(new WinnerLoser());
            this.Elements.Add(new SelectedTeam(true));

            EndScore endScore = new EndScore(10);
            this.Elements.Add(endScore);
            // EndScore is the only element registered for updates here.
            this.RegisterForUpdate(endScore);

            this.IsAppBarEnabled = true;

            // Any mode other than MultiPlayer takes the else branch and gets the two buttons.
            if (((ButtonSoccerController)ButtonSoccerController.Instance).GameModeEnum == ButtonSoccerController.GameMode.MultiPlayer)
            {
                _tournament = true;
            }
            else
            {
                //If single player game, create the controls to interact with the player.
                this.Elements.Add(new ButtonPlayAgain());
                this.Elements.Add(new ButtonMenu());
            }

            // The 728 by 90 banner is centred by subtracting half its width, 364, from half the
            // game width, and it sits 95 pixels above the bottom edge.
            Engine.Shared.Sprite logo = new Engine.Shared.Sprite("", this) { AdIndex = 3, Type= Engine.Shared.SpriteType.A, VerticalAlignment = Engine.Shared.VerticalAlignment.Bottom, HorizontalAlignment = Engine.Shared.HorizontalAlignment.Center, Width = 728.0, Height = 90, CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - 364, GameConstants.DefaultGameHeight - 95, 15) };
            this.Sprites.Add(logo);

            GameConstants.ShareText = "I'm playing IXRONOR Button Soccer #pelrinix ";
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            if (_tournament)
            {
                _time += elapsed.TotalSeconds;

                // _time is reset before the stage checks, so when no scene change happens the
                // checks repeat every 3 seconds.
                if (_time > 3)
                {
                    _time = 0;
                    // In every stage a draw counts as a loss, because a team 1 win needs strictly
                    // more goals; a 1-1 result goes to LoseScene.
                    if (((ButtonSoccerController)ButtonSoccerController.Instance).GameStageEnum == ButtonSoccerController.GameStage.QuarterFinal)
                    {
                        // A quarter-final win by team 1 returns without changing scene.
                        if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1 > PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2)
                        {
                            return;
                        }
                        else if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2 >= PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1)
                        {
                            ButtonSoccerController.Instance.ChangeScene(new LoseScene());
                        }
                    }
                    else if (((ButtonSoccerController)ButtonSoccerController.Instance).GameStageEnum == ButtonSoccerController.GameStage.SemiFinal)
                    {
                        // A win during the SemiFinal stage calls InitializeSemiFinal on the
                        // controller.
                        if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1 > PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2)
                        {
                            ((ButtonSoccerController)ButtonSoccerController.Instance).InitializeSemiFinal();
                        }
                        else if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2 >= PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1)
                        {
                            ButtonSoccerController.Instance.ChangeScene(new LoseScene());
                        }
                    }
                    else if (((ButtonSoccerController)ButtonSoccerController.Instance).GameStageEnum == ButtonSoccerController.GameStage.Final)
                    {
                        // A win during the Final stage calls InitializeFinal.
                        if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1 > PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2)
                        {
                            ((ButtonSoccerController)ButtonSoccerController.Instance).InitializeFinal();
                        }
                        else if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2 >= PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1)
                        {
                            ButtonSoccerController.Instance.ChangeScene(new LoseScene());
                        }
                    }
                    else if (((ButtonSoccerController)ButtonSoccerController.Instance).GameStageEnum == ButtonSoccerController.GameStage.GameOver)
                    {
                        // Only the GameOver stage leads to WinScene; a stage value matching none
                        // of the four branches causes no scene change.
                        if (PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_1 > PelriNix.Logic.WindowsStore.ButtonSoccerConstants.GOAL_TEAM_2)
                        {
                            ButtonSoccerController.Instance.ChangeScene(new WinScene());
                        }
                        else
                        {
                            ButtonSoccerController.Instance.ChangeScene(new LoseScene());
                        }
                    }
                }
            }
        }
    }
}
