/*
 * Checks match and tournament rules by calling the game's scenes and controller directly instead
 * of scripting input. Controller runs the app for one frame through SoccerJobTests.Run so that a
 * ButtonSoccerController instance exists, then replaces its players with Brazil alone. Match adds
 * Argentina and switches to a new GameScene, and Play advances a scene in fixed 1/30 second steps.
 * Goal counts are static fields of ButtonSoccerConstants, so the tests that read or set them share
 * that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Game.ButtonSoccer.Logic;
using Velvetra.Game.ButtonSoccer.Logic.Elements;
using Velvetra.Game.ButtonSoccer.Logic.Elements.Game;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Xunit;
using Countries = Velvetra.Game.ButtonSoccer.Logic.ButtonSoccerConstants.Countries;
using Player = Velvetra.Game.ButtonSoccer.Logic.Scenes.Player;

namespace Velvetra.Apps.Tests
{
    using GameScene = Velvetra.Game.ButtonSoccer.Logic.Scenes.GameScene;

    /// <summary>The rules a Button Soccer match and tournament rest on, driven on the game's own scenes.</summary>
    public class SoccerRuleTests
    {
        private static ButtonSoccerController Controller()
        {
            SoccerJobTests.Run(1, new string[0], new int[0]);
            // Controller.Instance is whatever controller the one-frame run left behind. The cast
            // throws if it is of another type.
            ButtonSoccerController controller = (ButtonSoccerController)Velvetra.Game.Engine.Shared.Controller.Instance;
            controller.Players = new List<Velvetra.Game.Engine.Shared.Player> { new ButtonSoccerPlayer { SelectedCountry = Countries.Brazil } };
            return controller;
        }

        /// <summary>A multiplayer match, Brazil against Argentina, in its placing state.</summary>
        private static GameScene Match()
        {
            ButtonSoccerController controller = Controller();
            controller.Players.Add(new ButtonSoccerPlayer { SelectedCountry = Countries.Argentina });
            GameScene scene = new GameScene(false);
            controller.ChangeScene(scene);
            return scene;
        }

        private static void Play(Scene scene, int frames)
        {
            // Each step is 1/30 of a second, so 200 frames is about 6.7 seconds of game time.
            for (int i = 0; i < frames; i++)
                scene.Update(TimeSpan.FromSeconds(1 / 30.0));
        }

        [Fact]
        public void TheSecondPlayerPlacesOnlyInTheFreePartOfTheRightHalf()
        {
            GameScene scene = Match();
            scene.CurrentPlayer = Player.Player2;
            PlayerButton[] buttons = scene.Elements.OfType<PlayerButton>().Where(b => b.Owner == Player.Player2).ToArray();
            // Marks the button as dragging and moves it before asking. The spot checked is shifted
            // by 44.5 on both axes, half of the 89 size; SoccerJobTests draws a drag to 490,386 at
            // 445.5,341.5 by the same offset.
            Func<PlayerButton, double, double, bool> drop = (button, x, y) =>
            {
                button.IsSpriteDragging = true;
                button.SetCurrentPosition(new Vector2D(x, y));
                return scene.CheckPositionIsAvailable(new Vector2D(x - 44.5, y - 44.5), button);
            };
            Assert.True(drop(buttons[0], 900, 300));
            // Clearing the flag leaves the first button standing at 900,300. A later drop at
            // 920,320, 20 pixels away on each axis, is then refused, while 900,500 is accepted.
            buttons[0].IsSpriteDragging = false;
            Assert.False(drop(buttons[1], 400, 300));
            Assert.False(drop(buttons[1], 700, 420));
            Assert.False(drop(buttons[1], 1100, 400));
            Assert.False(drop(buttons[1], 920, 320));
            Assert.True(drop(buttons[1], 900, 500));
        }

        [Fact]
        public void ABallInTheLeftGoalScoresForTheSecondPlayerAndPlacingStartsAgain()
        {
            GameScene scene = Match();
            scene.GameState = GameState.GamePlay;
            Ball ball = scene.Elements.OfType<Ball>().Single();
            ball.CurrentPosition = new Vector2D(10, 400);
            Play(scene, 200);
            // The counters are static, so this expects both to read 0 before the goal is scored
            // here.
            Assert.Equal(new[] { 0, 1 }, new[] { ButtonSoccerConstants.GOAL_TEAM_1, ButtonSoccerConstants.GOAL_TEAM_2 });
            Assert.Equal(GameState.PlayerPosition, scene.GameState);
            Assert.Equal(Player.Player2, scene.CurrentPlayer);
            // After the 200 steps, the ball's x is expected to be back at 622.
            Assert.Equal(622, ball.CurrentPosition.X);
        }

        [Fact]
        public void TheTurnPassesWhenTheOpponentTouchedTheBallLast()
        {
            GameScene scene = Match();
            scene.GameState = GameState.GamePlay;
            scene.CurrentPlayer = Player.Player1;
            Ball ball = scene.Elements.OfType<Ball>().Single();
            // Puts a Player2 button 50 to the right of the ball's centre, at the ball's height.
            // With both touch flags set, one step is enough to hand the turn to Player2.
            scene.Elements.OfType<PlayerButton>().First(b => b.Owner == Player.Player2).SetCurrentPosition(new Vector2D(ball.Center.X + 50, ball.Center.Y));
            scene.HasToTouchBall = true;
            scene.HasTouchedBall = true;
            Play(scene, 1);
            Assert.Equal(Player.Player2, scene.CurrentPlayer);
        }

        [Fact]
        public void EachTournamentWinAdvancesAStageUpToTheWinSceneAndALossEndsIt()
        {
            ButtonSoccerController controller = Controller();
            // The stage is set before Initialize1PlayerGame, and Final8 is expected to hold 16
            // distinct teams afterwards.
            controller.GameStageEnum = ButtonSoccerController.GameStage.Final8;
            controller.Initialize1PlayerGame(Countries.Brazil);
            Assert.Equal(16, controller.Final8.Distinct().Count());
            // Sets the static goal counters and opens a fresh EndMatchScene. It then advances that
            // scene by 4 seconds in one step and returns the scene the controller switched to.
            Func<int, int, Scene> endMatch = (goals1, goals2) =>
            {
                ButtonSoccerConstants.GOAL_TEAM_1 = goals1;
                ButtonSoccerConstants.GOAL_TEAM_2 = goals2;
                controller.ChangeScene(new EndMatchScene());
                controller.ActiveScene.Update(TimeSpan.FromSeconds(4));
                return controller.ActiveScene;
            };
            // Three 1-0 wins fill stages of 8, 4 and 2 teams, each led by Brazil. After the last
            // of them the stage is GameOver, and a 2-1 result then gives WinScene.
            foreach (int teams in new[] { 8, 4, 2 })
            {
                Assert.IsType<TournamentScene>(endMatch(1, 0));
                List<Countries> stage = teams == 8 ? controller.QuarterFinal : teams == 4 ? controller.SemiFinal : controller.Final;
                Assert.Equal(teams, stage.Count);
                Assert.Equal(Countries.Brazil, stage[0]);
            }
            Assert.Equal(ButtonSoccerController.GameStage.GameOver, controller.GameStageEnum);
            Assert.IsType<WinScene>(endMatch(2, 1));
            // With the stage put back to SemiFinal, a 1-1 result is expected to end in LoseScene.
            controller.GameStageEnum = ButtonSoccerController.GameStage.SemiFinal;
            Assert.IsType<LoseScene>(endMatch(1, 1));
        }

        [Fact]
        public void TheOtherSemiFinalIsPlayedAndAFarStrongerTeamWinsIt()
        {
            ButtonSoccerController controller = Controller();
            controller.Initialize1PlayerGame(Countries.Brazil);
            controller.InitializeQuarterFinal();
            // AuxMatchTeam is set after the quarter final and before InitializeSemiFinal. With
            // Argentina, Italy and Nigeria in it, the expected final pairs Brazil with Italy.
            controller.AuxMatchTeam = new List<Countries> { Countries.Argentina, Countries.Italy, Countries.Nigeria };
            controller.InitializeSemiFinal();
            controller.InitializeFinal();
            Assert.Equal(new[] { Countries.Brazil, Countries.Italy }, controller.Final);
        }
    }
}
