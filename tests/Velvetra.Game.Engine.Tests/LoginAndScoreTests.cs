/*
 * Drives the game engine's login and score forms end to end against a local services server. It
 * simulates typed text, clicks and Enter on a Scene, then pumps frames until the expected state
 * shows up. ServicesFixture sets the data folder and services address through environment
 * variables before running a page's Awake, so the managers reached through ManagerHelper use that
 * server and folder. Each test instance logs out and installs a fresh scene on a new Controller.
 * Replies only surface when the network manager and the controller are updated, so every wait
 * polls a condition through Pump instead of awaiting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using Velvetra.App.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Hardware;
using Velvetra.Game.Engine.Shared;
using VelvetraServices;
using Xunit;

// ManagerHelper, Controller.Instance and EvritroConstants are static: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velvetra.Game.Engine.Tests
{
    /// <summary>The services stand-in and the device managers joined as a game page's Awake joins them.</summary>
    public class ServicesFixture : IDisposable
    {
        /// <summary>
        /// Overrides SetConstants so EvritroConstants is filled when Awake builds the managers, and
        /// overrides LoginWithFacebook so provider logins complete synchronously inside the call,
        /// with no external sign-in step.
        /// </summary>
        private class Page : EvritroMonoBehaviour
        {
            public override void SetConstants()
            {
                EvritroConstants.ProductKey = "00000000-0000-0000-0000-000000000000";
                EvritroConstants.ClientVersion = "1.0.6.0";
                EvritroConstants.DeviceTypeCode = 4;
                EvritroConstants.VelvetraServicesVersion = 1;
            }

            // The Facebook SDK's part: signs in at once with a token of its own.
            public override void LoginWithFacebook(string scope)
            {
                _loginCompleted(this, new FacebookLoginArgs { LoginOK = true, AccessToken = "token-" + Guid.NewGuid() });
            }
        }

        public readonly ServicesServer Server = new ServicesServer();
        /// <summary>
        /// The process ID in the folder name keeps separate test processes from sharing one data
        /// folder; Dispose removes it recursively.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "velvetra-engine-tests-" + Environment.ProcessId);

        /// <summary>
        /// The order matters: the data path must be set before Awake, and the services address is
        /// only known after Start, so Awake runs last, when both variables are in place.
        /// </summary>
        public ServicesFixture()
        {
            Environment.SetEnvironmentVariable(Application.DataPathVariable, _folder);
            // Port 0 lets the operating system pick a free port, which is why BaseAddress is read
            // only after Start.
            Server.Start(0);
            Environment.SetEnvironmentVariable(Constants.ServicesAddressVariable, Server.BaseAddress);
            new Page().Awake();
        }

        public void Dispose()
        {
            Server.Dispose();
            // The recursive delete also removes whatever files the managers wrote under the folder
            // during the tests.
            Directory.Delete(_folder, true);
        }
    }

    public class LoginAndScoreTests : IClassFixture<ServicesFixture>
    {
        private readonly ServicesFixture _services;
        private readonly Scene _scene = new Scene();
        /// <summary>
        /// Set by the OnLoginClosed handler added in ShowLogin and used as the signal Pump waits
        /// on, so tests reset it to null before showing a form again.
        /// </summary>
        private LoginClosedEventArgs _closed;

        /// <summary>
        /// xUnit builds a new instance for every test, so this logout and the new Controller give
        /// each test a signed-out user and an empty scene, even though the fixture and its server
        /// are shared.
        /// </summary>
        public LoginAndScoreTests(ServicesFixture services)
        {
            _services = services;
            ManagerHelper.VelvetraID.Logout();
            new Controller().ChangeScene(_scene);
        }

        /// <summary>Runs frames as GamePage does (network, then the game) until done() holds or the time passes.</summary>
        private static void Pump(Func<bool> done, double seconds = 10)
        {
            // The condition is checked before each frame, so one that already holds returns at
            // once; on timeout the loop simply ends and leaves the assertions to fail.
            var watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < seconds)
            {
                // Each pass sleeps 10 ms of real time but advances 0.05 s of game time, network
                // first and then the controller; the default 10 s allows at most about 1000
                // passes.
                Thread.Sleep(10);
                ManagerHelper.Network.Update(0.05);
                Controller.Instance.Update(TimeSpan.FromSeconds(0.05));
            }
        }

        /// <summary>Waits for the reply to the call that runs: one call at a time on the network.</summary>
        private static void WaitForTheReply()
        {
            // Any change of LastActivityDate ends the wait, so this only matches a specific reply
            // while a single call is in flight.
            var last = ManagerHelper.Network.LastActivityDate;
            Pump(() => ManagerHelper.Network.LastActivityDate != last);
        }

        private LoginManager ShowLogin(string email, string password)
        {
            var login = new LoginManager(false);
            login.OnLoginClosed += (s, e) => _closed = e;
            // The form is shown as modal before it is added to the scene; RegisterForUpdate is
            // what gives it per-frame updates while Pump runs.
            login.ShowModal();
            _scene.Elements.Add(login);
            _scene.RegisterForUpdate(login);
            login.FindSprite("LoginEmail").Text = email;
            // The email is written straight into its sprite, while the password goes through
            // WarnTextChanged, as typed input would.
            login.WarnTextChanged("LoginPassword", password);
            return login;
        }

        private void Click(Element element, string sprite)
        {
            // Clicks are delivered as a point, the sprite's center, and the scene decides which
            // element receives it.
            _scene.WarnElementsOfClick(element.FindSprite(sprite).Center);
        }

        private static string Message(Element element, string sprite)
        {
            return element.FindSprite(sprite).Text;
        }

        private string CreateThroughTheForm()
        {
            // The "N" format gives 32 hex digits without hyphens, so each call creates a new
            // account on the shared server.
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            Click(ShowLogin(email, "secret"), "CreateButton");
            Pump(() => _closed != null);
            return email;
        }

        [Fact]
        public void AUserCreatedThroughTheFormIsLoggedInWhenItCloses()
        {
            string email = CreateThroughTheForm();

            Assert.True(_closed.LoginOK);
            Assert.Equal(email, ManagerHelper.VelvetraID.CurrentUser.Email);
            // A successful close removes the form itself: no modal element remains and the scene's
            // element list is empty.
            Assert.Null(_scene.ModalElement);
            Assert.Empty(_scene.Elements);
        }

        [Fact]
        public void AWrongPasswordShowsTheServersMessageAndReturnLogsIn()
        {
            string email = CreateThroughTheForm();
            ManagerHelper.VelvetraID.Logout();
            _closed = null;

            var login = ShowLogin(email, "wrong");
            Click(login, "LoginButton");
            // The message leaves "Please wait..." only once the reply is handled, so this waits
            // for the server's answer without a fixed delay.
            Pump(() => Message(login, "LoginMessage") != "Please wait...");
            Assert.Equal("Wrong password", Message(login, "LoginMessage"));
            Assert.Null(ManagerHelper.VelvetraID.CurrentUser);

            login.WarnTextChanged("LoginPassword", "secret");
            // The retry is submitted with Enter instead of the button, so both submit paths get
            // exercised.
            _scene.WarnElementsOfEnter();
            Pump(() => _closed != null);
            Assert.True(_closed.LoginOK);
        }

        [Fact]
        public void AnEmptyEmailIsRefusedWithoutAnyCall()
        {
            // Capturing the server's request log proves no create call went out. Pump with a
            // condition that never holds runs the full 0.5 s, giving any request time to be sent,
            // and the log is detached afterwards.
            var requests = new StringWriter();
            _services.Server.Log = requests;
            var login = ShowLogin(string.Empty, "secret");
            Click(login, "CreateButton");
            Pump(() => false, 0.5);
            _services.Server.Log = null;

            Assert.Equal("Please enter your e-mail", Message(login, "LoginMessage"));
            Assert.DoesNotContain("CreateSimpleVelvetraID", requests.ToString());
            Assert.Null(_closed);
        }

        [Fact]
        public void WithTheServerDownTheFormShowsAnErrorAndStaysOpen()
        {
            // Starting and disposing a server yields an address where nothing listens; the finally
            // block restores the fixture's address for later tests.
            var down = new ServicesServer();
            down.Start(0);
            down.Dispose();
            Environment.SetEnvironmentVariable(Constants.ServicesAddressVariable, down.BaseAddress);
            try
            {
                var login = ShowLogin("ana@example.com", "secret");
                Click(login, "LoginButton");
                Pump(() => Message(login, "LoginMessage") != "Please wait...");
                Assert.Equal(GameConstants.DefaultErrorMessage, Message(login, "LoginMessage"));
                Assert.Same(login, _scene.ModalElement);
            }
            finally
            {
                Environment.SetEnvironmentVariable(Constants.ServicesAddressVariable, _services.Server.BaseAddress);
            }
        }

        [Fact]
        public void TheProvidersButtonLogsInThroughTheBroker()
        {
            var login = ShowLogin(string.Empty, string.Empty);
            // The provider sprite is not there at once, so the test waits until the form has built
            // Provider1 before clicking it.
            Pump(() => login.FindSprite("Provider1") != null);
            Click(login, "Provider1");
            Pump(() => _closed != null);

            Assert.True(_closed.LoginOK);
            Assert.StartsWith("fb", ManagerHelper.VelvetraID.CurrentUser.FacebookId);
        }

        [Fact]
        public void FormsClosedDuringACallWorkWhenShownAgain()
        {
            string email = CreateThroughTheForm();
            ManagerHelper.VelvetraID.Logout();
            _closed = null;
            var login = ShowLogin(email, "secret");
            // The form is closed while its login call is still in flight. The reply then arrives
            // for a closed form, and showing the same form again must still log in and close
            // normally.
            Click(login, "LoginButton");
            Click(login, "CloseButton");
            WaitForTheReply();
            _closed = null;
            login.ShowModal();
            _scene.Elements.Add(login);
            Click(login, "LoginButton");
            Pump(() => _closed != null);
            Assert.True(_closed != null && _closed.LoginOK);

            var score = new ScoreManager(false);
            _scene.Elements.Add(score);
            score.Show();
            // The score form is likewise closed before its load reply arrives, and a later Submit
            // must still list the user's row.
            Click(score, "ScoreClose");
            WaitForTheReply();
            score.Submit(7);
            // A row's text ends with the user name, three spaces and the score, for example a name
            // followed by "   7".
            string own = ManagerHelper.VelvetraID.CurrentUser.UserName + "   7";
            Pump(() => score.Sprites.Any(s => s.Text != null && s.Text.EndsWith(own)));
            Assert.Contains(score.Sprites, s => s.Text != null && s.Text.EndsWith(own));
        }

        [Fact]
        public void AScoreSubmittedWhileTheRankingLoadsIsListedWithTheUser()
        {
            CreateThroughTheForm();
            bool closed = false;
            var score = new ScoreManager(false);
            score.OnScoreClose += (s, e) => closed = true;
            score.Show();
            _scene.Elements.Add(score);
            // Submitted right after Show, before the ranking load reply has been pumped, so the
            // submission and the load overlap.
            score.Submit(42);
            string own = ManagerHelper.VelvetraID.CurrentUser.UserName + "   42";
            Pump(() => score.Sprites.Any(s => s.Text != null && s.Text.EndsWith(own)));

            // Single also proves the user's row appears exactly once, and it must be drawn bold.
            Assert.Equal(FontWeight.Bold, score.Sprites.Single(s => s.Text != null && s.Text.EndsWith(own)).FontWeight);
            Click(score, "ScoreClose");
            // No Pump follows the click, so OnScoreClose has to fire during the click itself, and
            // the form has to leave the scene then.
            Assert.True(closed);
            Assert.Empty(_scene.Elements);
        }
    }
}
