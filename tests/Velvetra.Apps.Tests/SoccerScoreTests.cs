/*
 * Runs the Button Soccer game end to end through UnityPlayer.Host against an in-process
 * ServicesServer and checks its login, score and ranking screens in the text the host writes out.
 * Run points the game at this instance's temp folder and server through environment variables,
 * then starts the AtTheMenu coroutine that forces the tournament result each time the main menu
 * shows. It then plays a fixed number of frames with scripted input lines and frame dumps. Seed
 * creates users on the server directly over HTTP, so a test can start with rankings already
 * present. Asserts search the output after a "frame N drew:" marker to check what that frame drew.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using UnityEngine;
using Velvetra.Device.Engine;
using Velvetra.Game.ButtonSoccer.Logic;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using VelvetraServices;
using Xunit;

namespace Velvetra.Apps.Tests
{
    /// <summary>
    /// Button Soccer's log in, score and ranking through the host. The end of the tournament is reached as the program
    /// reaches it: once the main menu shows, the test sets the goals of the tournament and changes to WinScene/LoseScene.
    /// </summary>
    public class SoccerScoreTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server, started in
        /// the constructor, and its own data folder; BaseAddress is read only after Start has run.
        /// </summary>
        private readonly ServicesServer _server = new ServicesServer();
        /// <summary>
        /// _data must be initialized before Run sets the data path variable from it.
        /// </summary>
        private readonly string _data = Directory.CreateTempSubdirectory().FullName;

        public SoccerScoreTests()
        {
            _server.Start(0);
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>
        /// Runs the game; each time the main menu shows (first at frame 240), the tournament ends with the goals given,
        /// in the next of the scenes given.
        /// </summary>
        private string Run(int goalsFor, int goalsAgainst, Func<Scene>[] ends, int frames, int[] dumps, params string[] input)
        {
            // Environment variables are process-wide and are set before Host.Run, so both Run
            // calls in one test use the same folder and server, and the second run sees what the
            // first one stored.
            Environment.SetEnvironmentVariable("VELVETRA_DATA_PATH", _data);
            Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", _server.BaseAddress);
            // The coroutine must be queued before Host.Run begins, because it has to act on frames
            // inside that run.
            new MonoBehaviour().StartCoroutine(AtTheMenu(goalsFor, goalsAgainst, ends));
            StringWriter output = new StringWriter();
            UnityPlayer.Host.Run("ButtonSoccer", input, frames, dumps, output);
            // Any "failed:" text in the output fails the test, whatever the caller asserts
            // afterwards.
            Assert.DoesNotContain("failed:", output.ToString());
            return output.ToString();
        }

        private static IEnumerator AtTheMenu(int goalsFor, int goalsAgainst, Func<Scene>[] ends)
        {
            // Waits one frame before Controller.Instance is read.
            yield return null;
            foreach (Func<Scene> end in ends)
            {
                // With two ends, for example LoseScene then WinScene, the second one is applied
                // only when the menu shows again after the first scene has closed.
                while (!(Controller.Instance.ActiveScene is MainScene))
                    yield return null;
                // These are static fields, so the values stay set after the coroutine ends; with
                // no ends, nothing is written.
                ButtonSoccerConstants.ALL_GOALS_TEAM1 = goalsFor;
                ButtonSoccerConstants.ALL_GOALS_TEAM2 = goalsAgainst;
                Controller.Instance.ChangeScene(end());
                // The yield moves on one frame, so the next iteration does not test ActiveScene in
                // the same frame that the change was requested.
                yield return null;
            }
        }

        /// <summary>The login form's input from the frame given (5 s after the scene), then a click on a button.</summary>
        private static List<string> LogIn(int frame, string email, int buttonX)
        {
            // Each input line is "frame verb args". LogIn(460, email, 795) gives: a click on the
            // email field at 460, the email typed at 461, a click on the password field at 462,
            // "secret" typed at 463, and a click at (795, 455) at 464.
            return new List<string> { frame + " click 640 250", frame + 1 + " type " + email, frame + 2 + " click 640 360", frame + 3 + " type secret", frame + 4 + " click " + buttonX + " 455" };
        }

        /// <summary>A user with a score, made as the device engine makes them (create, then submit).</summary>
        private string Seed(string name, int score)
        {
            using (HttpClient http = new HttpClient())
            {
                // post adds productKey to every form, posts it URL-encoded to BaseAddress/method,
                // blocks on .Result and returns the JSON root.
                Func<string, Dictionary<string, string>, JsonElement> post = (method, form) =>
                {
                    form["productKey"] = "key";
                    return JsonDocument.Parse(http.PostAsync(_server.BaseAddress + "/" + method, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result).RootElement;
                };
                JsonElement user = post("CreateSimpleVelvetraID", new Dictionary<string, string> { ["email"] = name + "@example.com", ["password"] = "secret", ["userName"] = name });
                // The score is submitted with the VelvetraIdKey and AuthToken returned by the
                // create call, and the email is returned for LogIn to type.
                post("SubmitScore", new Dictionary<string, string> { ["velvetraIdKey"] = user.GetProperty("VelvetraIdKey").GetString(), ["authToken"] = user.GetProperty("AuthToken").GetString(), ["score"] = score.ToString() });
                return name + "@example.com";
            }
        }

        [Fact]
        public void AfterALossTheWinSceneAsksForALoginThenListsTheGoalDifferenceAndClosesToTheMenu()
        {
            // The click at x 795 creates an account; in the taken-email test below, the same
            // button is refused with "E-mail already exists".
            List<string> input = LogIn(460, "ana@example.com", 795);
            // The escape at frame 300 leaves LoseScene; by the dump of that frame the coroutine
            // has already moved to WinScene. The click at (1170, 70) closes the ranking.
            input.AddRange(new[] { "300 key escape", "490 click 1170 70" });
            string output = Run(5, 2, new Func<Scene>[] { () => new LoseScene(), () => new WinScene() }, 500, new[] { 459, 480 }, input.ToArray());

            Assert.Contains("frame 300 scene WinScene", output);
            Assert.Contains("textfield LoginEmail \"\" 340,220", output.Substring(output.IndexOf("frame 459 drew:")));
            // 5 goals for and 2 against are listed as a score of 3.
            Assert.Contains("label \"1. ana   3\"", output.Substring(output.IndexOf("frame 480 drew:")));
            Assert.Contains("frame 490 scene MainScene", output);
        }

        [Fact]
        public void AUserLoggedInAfterALossIsNotAskedAgainAtTheNextWin()
        {
            string email = Seed("bia", 9);
            // The button at x 485 logs in the seeded user rather than creating an account.
            List<string> input = LogIn(400, email, 485);
            input.Add("430 click 1170 70");
            string lost = Run(1, 0, new Func<Scene>[] { () => new LoseScene() }, 440, new[] { 420 }, input.ToArray());
            // After a 1-0 loss the ranking still shows the seeded 9, not a goal difference of 1.
            Assert.Contains("label \"1. bia   9\"", lost.Substring(lost.IndexOf("frame 420 drew:")));

            // The second run has no input at all, so no login form may appear; 16-4 gives 12,
            // which then replaces the 9.
            string output = Run(16, 4, new Func<Scene>[] { () => new WinScene() }, 420, new[] { 410 });
            Assert.DoesNotContain("LoginEmail", output);
            Assert.Contains("label \"1. bia   12\"", output.Substring(output.IndexOf("frame 410 drew:")));
        }

        [Fact]
        public void RankingFromTheMainMenuListsTheScoresAndClosesToTheMenu()
        {
            Seed("caio", 4);
            Seed("duda", 7);
            // With no ends, the coroutine never changes scene. The click at (1038, 498) opens the
            // ranking from the main menu.
            string output = Run(0, 0, new Func<Scene>[0], 340, new[] { 310 }, "300 click 1038 498", "330 click 1170 70");
            string drawn = output.Substring(output.IndexOf("frame 310 drew:"));
            // The higher score is listed first, and each row sits 52 pixels below the previous one
            // (112 to 164).
            Assert.Contains("label \"1. duda   7\" 290,112", drawn);
            Assert.Contains("label \"2. caio   4\" 290,164", drawn);
            Assert.Contains("frame 330 scene MainScene", output);
        }

        [Fact]
        public void ATakenEmailIsRefusedAndClosingTheFormListsTheRankingWithoutTheScore()
        {
            string email = Seed("eva", 2);
            List<string> input = LogIn(400, email, 795);
            // The first click at (1170, 70) closes the login form at frame 410, and the second
            // closes the ranking at frame 430.
            input.AddRange(new[] { "410 click 1170 70", "430 click 1170 70" });
            string output = Run(3, 0, new Func<Scene>[] { () => new LoseScene() }, 440, new[] { 408, 420 }, input.ToArray());
            Assert.Contains("label \"E-mail already exists\"", output.Substring(output.IndexOf("frame 408 drew:")));
            string ranking = output.Substring(output.IndexOf("frame 420 drew:"));
            Assert.Contains("label \"1. eva   2\"", ranking);
            // No row may end in 3, so the 3-0 result was not submitted for a user who was never
            // logged in.
            Assert.DoesNotContain("   3\"", ranking);
            Assert.Contains("frame 430 scene MainScene", output);
        }
    }
}
