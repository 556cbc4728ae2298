/*
 * Exercises the device engine's service managers for identity, scores, ads, payments, friends,
 * pre-auth pairing, pulses and books directly against a shared local services server. Each test
 * calls an async method and pumps frames until its completion or error event fires. SignIn and
 * Pump come from the fixture through using static. The managers reached through ManagerHelper are
 * shared between tests, so handlers added in one test stay attached later; each test collects into
 * its own local variables. Several tests dispose the server to drive error paths, then restart it
 * on the same port in a finally block so later tests still reach it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Facebook;
using Velvetra.Device.Engine.Friend;
using Velvetra.Device.Engine.Location;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Services;
using Xunit;
using static Velvetra.Services.Tests.ServicesFixture;

namespace Velvetra.Services.Tests
{
    public class ServiceClientTests : IClassFixture<ServicesFixture>
    {
        private readonly ServicesFixture _services;
        private readonly string _authFile;

        public ServiceClientTests(ServicesFixture services)
        {
            _services = services;
            // The file's presence shows whether a sign-in is currently saved under the fixture's
            // folder.
            _authFile = Path.Combine(services.Folder, "auth.evritro");
        }

        [Fact]
        public void AVelvetraIdIsCreatedSignedInAndSignedOut()
        {
            VelvetraIDInfo user = SignIn("Ana");
            Assert.Equal("Ana", user.UserName);
            Assert.False(string.IsNullOrEmpty(user.AuthToken));
            // A successful sign-in writes the auth file, and Logout both clears CurrentUser and
            // deletes the file.
            Assert.True(File.Exists(_authFile));

            ManagerHelper.VelvetraID.Logout();
            Assert.Null(ManagerHelper.VelvetraID.CurrentUser);
            Assert.False(File.Exists(_authFile));
        }

        [Fact]
        public void TheSavedSignInIsRenewedAtStart()
        {
            VelvetraIDInfo user = SignIn();
            // A second manager stands for a fresh start of the app: it reads the auth file the
            // first sign-in saved.
            VelvetraIDManager restarted = new VelvetraIDManager();
            AuthenticateEmailResponseArgs renewed = null;
            restarted.OnAuthenticateEmailCompleted += (s, e) => renewed = e;
            restarted.LoadAuthFile();
            // Checked before any frame, so LoadAuthFile must start the renewal call synchronously.
            Assert.True(restarted.IsAuthenticating);
            Pump(() => renewed != null);
            // Return code 0 is success here, as in the other ID replies, and the renewed user must
            // be the one that signed in.
            Assert.Equal(0, renewed.IdReturnCode);
            Assert.Equal(user.VelvetraIDKey, restarted.CurrentUser.VelvetraIDKey);
        }

        [Fact]
        public void UserNamePasswordResetAndFeedbackReachTheServices()
        {
            VelvetraIDInfo user = SignIn();
            VelvetraIDManager id = ManagerHelper.VelvetraID;
            UpdateUsernameArgs renamed = null;
            ResetPasswordArgs reset = null;
            SubmitFeedbackArgs sent = null;
            id.OnUpdateCompleted += (s, e) => renamed = e;
            id.OnResetPasswordCompleted += (s, e) => reset = e;
            id.OnSubmitFeedbackCompleted += (s, e) => sent = e;

            string name = "Bia " + Guid.NewGuid().ToString("N");
            // The three calls run one after another, each waiting for its own event, and the
            // random name keeps the feedback line unique on the shared server.
            id.UpdateUsernameAsync(new UpdateUsernameRequest { VelvetraIDKey = user.VelvetraIDKey, Username = name });
            Pump(() => renamed != null);
            id.ResetPasswordAsync(new ResetPasswordRequest { Email = user.Email });
            Pump(() => reset != null);
            id.SubmitFeedbackAsync(new SubmitFeedbackRequest { VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken, UserName = name, UserEmail = user.Email, Text = "Great farm", FeedbackTypeCode = 2 });
            Pump(() => sent != null);

            Assert.Equal(0, renamed.IdReturnCode);
            Assert.Equal(0, reset.IdReturnCode);
            Assert.Equal(0, sent.IdReturnCode);
            // The server records feedback as name, email in angle brackets, the type code in
            // square brackets, then the text; here that is type 2.
            Assert.Contains(name + " <" + user.Email + "> [2]: Great farm", _services.Server.Feedback);
        }

        [Fact]
        public void TheUsageReportListsFacebookAndItsBrokerSignsIn()
        {
            // EvritroMonoBehaviour.CheckUse counts the uses (skipped on Android, the device type of the games).
            ManagerHelper.Configuration.AddValue("TOTALUSES", "3");
            VelvetraIDManager id = ManagerHelper.VelvetraID;
            // The reply to the usage report fills Providers. Single requires exactly one provider,
            // and it must allow native login.
            id.ReportProductUsage(ManagerHelper.Network);
            Pump(() => id.Providers.Count > 0);
            VelvetraIDProvider facebook = id.Providers.Single();
            Assert.True(facebook.AllowsNative);

            AuthenticateEmailResponseArgs signedIn = null;
            id.OnAuthenticateEmailCompleted += (s, e) => signedIn = e;
            // The provider's type code from that reply is passed back with a fresh token, and the
            // resulting user's FacebookId must start with "fb".
            id.AuthenticateBroker("facebook-token-" + Guid.NewGuid(), facebook.AuthProviderTypeCode);
            Pump(() => signedIn != null);
            Assert.Equal(0, signedIn.IdReturnCode);
            Assert.StartsWith("fb", id.CurrentUser.FacebookId);
        }

        [Fact]
        public void AFacebookLoginShownTwiceCompletesOnceEachTime()
        {
            int completed = 0;
            // The counter rises on every completion. Waiting for at least 2 and then asserting
            // exactly 2 catches a second show that raises the event more than once.
            ManagerHelper.FacebookLogin.OnLoginCompleted += (s, e) => completed++;
            // The static AccessToken on the Unity login class supplies the token that each shown
            // login reports.
            Velvetra.Device.Engine.Unity.Facebook.FacebookLogin.AccessToken = "facebook-token-" + Guid.NewGuid();
            ManagerHelper.FacebookLogin.ShowFacebookLogin();
            Pump(() => completed == 1);
            ManagerHelper.FacebookLogin.ShowFacebookLogin();
            Pump(() => completed >= 2);
            Assert.Equal(2, completed);
        }

        [Fact]
        public void ScoresAreSubmittedAndRankedHighestFirst()
        {
            VelvetraIDInfo low = SignIn();
            VelvetraIDInfo high = SignIn();
            VelvetraScoreManager score = ManagerHelper.VelvetraScore;
            int submitted = 0;
            RetrieveScoreArgs ranking = null;
            score.OnSubmitScoreCompleted += (s, e) => submitted++;
            score.OnRetrieveScoreCompleted += (s, e) => ranking = e;

            // The submissions are sequential, each waiting for its completion, so both scores are
            // stored before the ranking is asked for.
            score.SubmitScoreAsync(new SubmitScoreRequest { VelvetraID = low.VelvetraIDKey, AuthToken = low.AuthToken, Score = 3 });
            Pump(() => submitted == 1);
            score.SubmitScoreAsync(new SubmitScoreRequest { VelvetraID = high.VelvetraIDKey, AuthToken = high.AuthToken, Score = 900 });
            Pump(() => submitted == 2);
            score.RetrieveScoreAsync(new RetrieveScoreRequest { VelvetraIDKey = low.VelvetraIDKey });
            Pump(() => ranking != null);

            List<string> keys = ranking.Items.Select(i => i.VelvetraIdKey).ToList();
            // The high scorer must be present and listed before the low one.
            Assert.True(keys.IndexOf(high.VelvetraIDKey) >= 0 && keys.IndexOf(high.VelvetraIDKey) < keys.IndexOf(low.VelvetraIDKey));
            // The whole list must already be in descending score order.
            Assert.Equal(ranking.Items.OrderByDescending(i => i.Score), ranking.Items);
            // Positions must run from 1 up without gaps; for example, three items must be numbered
            // 1, 2 and 3.
            Assert.Equal(Enumerable.Range(1, keys.Count), ranking.Items.Select(i => i.Position));
        }

        [Fact]
        public void RequestsInFlightTogetherEachGetTheirOwnReply()
        {
            VelvetraIDInfo user = SignIn();
            VelvetraIDManager id = ManagerHelper.VelvetraID;
            VelvetraScoreManager score = ManagerHelper.VelvetraScore;
            List<string> events = new List<string>();
            score.OnSubmitScoreCompleted += (s, e) => events.Add("submitted");
            score.OnSubmitScoreError += (s, e) => events.Add("submit error " + e.ScoreReturnCode);
            score.OnRetrieveScoreCompleted += (s, e) => events.Add("ranked " + e.ScoreReturnCode);
            id.OnAuthenticateEmailCompleted += (s, e) => events.Add("renewed " + e.IdReturnCode);
            id.OnSubmitFeedbackCompleted += (s, e) => events.Add("feedback " + e.IdReturnCode);

            // All four requests are in flight together. The submit and the feedback carry a stale
            // token, the ranking needs none, and the renewal uses the saved sign-in.
            score.SubmitScoreAsync(new SubmitScoreRequest { VelvetraID = user.VelvetraIDKey, AuthToken = "stale", Score = 5 });
            score.RetrieveScoreAsync(new RetrieveScoreRequest { VelvetraIDKey = user.VelvetraIDKey });
            id.ReAuthenticate();
            id.SubmitFeedbackAsync(new SubmitFeedbackRequest { VelvetraIDKey = user.VelvetraIDKey, AuthToken = "stale", Text = "Hi", FeedbackTypeCode = 1 });
            Pump(() => events.Count >= 4);
            // One extra network update after the count is reached lets any duplicate event arrive
            // before the assertion.
            ManagerHelper.Network.Update(0.05);

            // The events are sorted because their arrival order is not fixed. The stale-token
            // requests fail with code 10 while the other two succeed with 0.
            Assert.Equal(new[] { "feedback 10", "ranked 0", "renewed 0", "submit error 10" }, events.OrderBy(e => e));
            // The renewal kept the same user signed in.
            Assert.Equal(user.VelvetraIDKey, id.CurrentUser.VelvetraIDKey);
        }

        private static RetrieveAdRequest AdRequest(int index)
        {
            // Fills the ad request from EvritroConstants and from the hardware and geolocation
            // managers, so only the index differs between calls.
            return new RetrieveAdRequest
            {
                AdIndex = index, ProductKey = EvritroConstants.ProductKey, ClientVersion = EvritroConstants.ClientVersion,
                DeviceTypeCode = EvritroConstants.DeviceTypeCode, DeviceString = ManagerHelper.Hardware.ID, GeolocationPosition = ManagerHelper.Geolocation.Position,
            };
        }

        [Fact]
        public void AdsArriveWhenAnotherReplyComesFirstAndOnTheirOwnNetwork()
        {
            List<RetrieveAdArgs> ads = new List<RetrieveAdArgs>();
            RetrieveScoreArgs ranking = null;
            ManagerHelper.VelvetraAd.OnGetAdCompleted += (s, e) => ads.Add(e);
            ManagerHelper.VelvetraScore.OnRetrieveScoreCompleted += (s, e) => ranking = e;
            // A ranking request goes out before the ad. The half-second sleep lets both replies
            // come back before any frame, so the ad must still be matched when another reply is
            // handled in the same pass.
            ManagerHelper.VelvetraScore.RetrieveScoreAsync(new RetrieveScoreRequest());
            ManagerHelper.VelvetraAd.GetAdAsync(AdRequest(0));
            Thread.Sleep(500);
            Pump(() => ads.Count == 1 && ranking != null);
            Assert.Equal(0, ads.Single().AdReturnCode);
            // The image URL ends with the requested index, which ties each reply to its request.
            Assert.EndsWith("/Ad/Image/0.png", ads[0].ImageUrl);

            // The clone is a separate network manager. Ads asked for on it are pumped through it,
            // and one extra update on it catches any repeated event.
            INetworkManager own = ManagerHelper.Network.Clone();
            ManagerHelper.VelvetraAd.GetAdAsync(AdRequest(1), own);
            Pump(() => ads.Count >= 2, own);
            ManagerHelper.VelvetraAd.GetAdAsync(AdRequest(2), own);
            Pump(() => ads.Count >= 3, own);
            own.Update(0.05);
            // Indexes 0, 1 and 2 must each arrive once, in order, across both network managers.
            Assert.Equal(new[] { 0, 1, 2 }, ads.Select(a => a.AdIndex));
        }

        [Fact]
        public void TwoAdsAskedTogetherArriveOnceEachWithTheirIndex()
        {
            List<RetrieveAdArgs> ads = new List<RetrieveAdArgs>();
            ManagerHelper.VelvetraAd.OnGetAdCompleted += (s, e) => ads.Add(e);
            // Two ad requests are in flight together; the extra update after both arrive would
            // expose a third event, and the URL check confirms each reply matches its own index.
            ManagerHelper.VelvetraAd.GetAdAsync(AdRequest(3));
            ManagerHelper.VelvetraAd.GetAdAsync(AdRequest(4));
            Pump(() => ads.Count >= 2);
            ManagerHelper.Network.Update(0.05);
            Assert.Equal(new[] { 3, 4 }, ads.Select(a => a.AdIndex));
            Assert.All(ads, a => Assert.EndsWith("/Ad/Image/" + a.AdIndex + ".png", a.ImageUrl));
        }

        [Fact]
        public void AnOrderIsConfirmedOnlyOnceItIsPaid()
        {
            SignIn();
            VelvetraPayManager pay = ManagerHelper.VelvetraPay;
            CreateOrderResponseArgs order = null;
            List<bool> confirmations = new List<bool>();
            pay.OnCreateOrderCompleted += (s, e) => order = e;
            pay.OnConfirmOrderCompleted += (s, e) => confirmations.Add(e);

            // The order must be created successfully before it can be confirmed.
            pay.CreateOrder(1, 199, "2", "store");
            Pump(() => order != null);
            Assert.Equal(0, order.ReturnCode);
            // A confirmation before payment reports false. The server marks the order paid, and
            // the second confirmation, now with a signature, reports true.
            pay.ConfirmOrder(order.EvritroPayOrderKey, "receipt");
            Pump(() => confirmations.Count == 1);
            Assert.True(_services.Server.MarkOrderPaid(order.EvritroPayOrderKey));
            pay.ConfirmOrder(order.EvritroPayOrderKey, "receipt", "signature");
            Pump(() => confirmations.Count == 2);
            Assert.Equal(new[] { false, true }, confirmations);
        }

        [Fact]
        public void FriendsAreFoundPlainAndPacked()
        {
            string name = "Friend " + Guid.NewGuid().ToString("N");
            VelvetraIDInfo friend = SignIn(name);
            VelvetraIDInfo user = SignIn();
            List<GetFriendCompletedArgs> lists = new List<GetFriendCompletedArgs>();
            ManagerHelper.Friend.OnGetFriendCompleted += (s, e) => lists.Add(e);
            // The unique name makes the signed-in friend the only match, so every list must hold
            // exactly that one entry.
            RetrieveFriendListRequest request = new RetrieveFriendListRequest { VelvetraIdKey = user.VelvetraIDKey, AuthToken = user.AuthToken, NameToFind = name, DisplayLenght = 10 };

            ManagerHelper.Friend.GetFriendList(request);
            Pump(() => lists.Count >= 1);
            // The combined list is asked for with both values of its flag, each waited for
            // separately, giving three replies in all.
            ManagerHelper.Friend.GetCombinedFriendList(request, true);
            Pump(() => lists.Count >= 2);
            ManagerHelper.Friend.GetCombinedFriendList(request, false);
            Pump(() => lists.Count >= 3);
            SignIn(); // a later reply must not reach the friend list

            // Exactly three lists proves the reply to the later SignIn never reached the friend
            // handler.
            Assert.Equal(3, lists.Count);
            Assert.All(lists, l => Assert.Equal(friend.VelvetraIDKey, l.EvritroFriends.Single().VelvetraIdKey));
            Assert.All(lists, l => Assert.Equal(FriendReturnCode.Success, l.FriendReturnCode));
        }

        [Fact]
        public void ADeviceIsPairedThroughAPreAuthToken()
        {
            VelvetraIDInfo user = SignIn();
            PreAuthTokenArgs token = null;
            PreAuthToken preAuth = new PreAuthToken();
            preAuth.OnGetPreAuthTokenCompleted += (s, e) => token = e;
            // The pre-auth token comes first, and its status is asked for while no user has
            // claimed it yet.
            preAuth.GetPreAuthToken();
            Pump(() => token != null);
            Assert.Equal(IdReturnCode.Sucess, token.IdReturnCode);

            List<GetPreAuthTokenStatusArgs> statuses = new List<GetPreAuthTokenStatusArgs>();
            GetPreAuthStatus status = new GetPreAuthStatus();
            status.OnGetPreAuthTokenStatus += (s, e) => statuses.Add(e);
            status.GetStatus(token.PreAuthToken);
            Pump(() => statuses.Count > 0);
            // Posting the token with the user's credentials to the URL from the token reply, named
            // ULR in the code, is what pairs the device; EnsureSuccessStatusCode fails the test at
            // once if the post is refused.
            new HttpClient().PostAsync(token.ULR, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "preAuthToken", token.PreAuthToken }, { "email", user.Email }, { "password", "secret" }
            })).Result.EnsureSuccessStatusCode();
            status.GetStatus(token.PreAuthToken);
            Pump(() => statuses.Count > 1);
            // An extra update after the second status makes sure no further status event follows.
            ManagerHelper.Network.Update(0.05);

            // Before pairing, the status is Waiting and carries the same URL; after pairing, it is
            // Sucess and carries the signed-in user.
            Assert.Equal(new[] { IdReturnCode.Waiting, IdReturnCode.Sucess }, statuses.Select(s => s.IdReturnCode));
            Assert.Equal(token.ULR, statuses[0].URL);
            Assert.Equal(user.VelvetraIDKey, statuses[1].VelvetraIdInfo.VelvetraIDKey);
        }

        [Fact]
        public void PreAuthIgnoresAnotherRequestsErrorAndReportsItsOwn()
        {
            PreAuthToken preAuth = new PreAuthToken();
            GetPreAuthStatus status = new GetPreAuthStatus();
            List<PreAuthTokenArgs> tokens = new List<PreAuthTokenArgs>();
            List<GetPreAuthTokenStatusArgs> statuses = new List<GetPreAuthTokenStatusArgs>();
            preAuth.OnGetPreAuthTokenCompleted += (s, e) => tokens.Add(e);
            status.OnGetPreAuthTokenStatus += (s, e) => statuses.Add(e);

            // A POST to a missing endpoint is issued just before the token request. After the
            // half-second sleep both replies are ready together, and the token handler must ignore
            // the other request's error.
            ManagerHelper.Network.GetStringAsync(_services.Server.BaseAddress + "/v1/ID/Missing", "POST", new Dictionary<string, string>());
            preAuth.GetPreAuthToken();
            Thread.Sleep(500);
            Pump(() => tokens.Count > 0);
            // With the server gone, the next token request and a status check must each report
            // their own Error, and the finally block restarts the server on its old port.
            _services.Server.Dispose();
            try
            {
                preAuth.GetPreAuthToken();
                Pump(() => tokens.Count > 1);
                status.GetStatus(tokens[0].PreAuthToken);
                Pump(() => statuses.Count > 0);
            }
            finally
            {
                _services.Server.Start(new Uri(_services.Server.BaseAddress).Port);
            }

            // The first token is a real one; the two token events are success and then error, and
            // the status check raises exactly one Error.
            Assert.False(string.IsNullOrEmpty(tokens[0].PreAuthToken));
            Assert.Equal(new[] { IdReturnCode.Sucess, IdReturnCode.Error }, tokens.Select(t => t.IdReturnCode));
            Assert.Equal(IdReturnCode.Error, Assert.Single(statuses).IdReturnCode);
        }

        [Fact]
        public void QueuedPulsesAreSentByAFlush()
        {
            VelvetraIDInfo user = SignIn();
            // A Direct pulse is not sent at once: it waits in the background queue until Flush
            // transmits it.
            ManagerHelper.Pulse.Send(user.VelvetraIDKey, user.AuthToken, PulseMode.Direct);
            BackgroundNetworkManager queue = ManagerHelper.BackgroundNetwork;
            Assert.Equal(1, queue.QueueLength);
            queue.Flush();
            Pump(() => queue.QueueLength == 0);
            Assert.Equal(0, queue.QueueLength);
            // Once the queue is empty, nothing may still be marked as transmitting.
            Assert.False(queue.IsTransmitting);
        }

        [Fact]
        public void APulseIsQueuedWithInvariantNumbersAndDateOnAnyDevice()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Known negative coordinates are planted in Unity's location data, and the German
            // culture, which writes decimals with a comma, is switched on only around Send.
            UnityEngine.Input.location.lastData = new UnityEngine.LocationInfo { latitude = -23.5f, longitude = -46.25f };
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                ManagerHelper.Pulse.Send(null, null, PulseMode.Direct);
            }
            finally
            {
                // The finally block restores the culture and clears the location, so other tests
                // see neither change.
                CultureInfo.CurrentCulture = culture;
                UnityEngine.Input.location.lastData = new UnityEngine.LocationInfo();
            }
            BackgroundNetworkManager queue = ManagerHelper.BackgroundNetwork;
            // The pulse's parameters are read from the last queued item before Flush empties the
            // queue.
            string pulse = queue.BackgroundQueueItems.Last().Parameters["answerJson"];
            queue.Flush();
            Pump(() => queue.QueueLength == 0);
            // The coordinates must appear with dots, as -23.5 and -46.25, even though the pulse
            // was built under a comma-decimal culture.
            Assert.Contains("'Latitude':'-23.5','Longitude':'-46.25'", pulse);
            // The date must be formatted as four-digit year/month/day, then hours and minutes,
            // whatever the current culture.
            Assert.Matches(@"'Date':'\d{4}/\d\d/\d\d \d\d:\d\d'", pulse);
        }

        [Fact]
        public void TheShelfOffersTheFreeBookAndRefusesTheUnpaidOne()
        {
            VelvetraIDInfo user = SignIn();
            VelvetraBookManager books = new VelvetraBookManager();
            GetShelfArgs shelf = null;
            List<GetBookArgs> replies = new List<GetBookArgs>();
            books.OnGetShelfCompleted += (s, e) => shelf = e;
            books.OnGetBookCompleted += (s, e) => replies.Add(e);

            books.GetShelfAsync(new GetShelfRequest { VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken });
            Pump(() => shelf != null);
            books.GetBookAsync(new GetBookRequest { BookID = "1", VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken });
            Pump(() => replies.Count == 1);
            books.GetBookAsync(new GetBookRequest { BookID = "2", VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken });
            Pump(() => replies.Count == 2);

            Assert.Equal(0, shelf.BookReturnCode);
            // The shelf lists two books, with availability codes 0 and 1 in that order.
            Assert.Equal(new[] { 0, 1 }, shelf.Books.Select(b => b.AvailabilityCode));
            // Book "1" is delivered with a package URL on the test server, while book "2" is
            // refused with a nonzero return code.
            Assert.Equal(0, replies[0].BookReturnCode);
            Assert.Equal(_services.Server.BaseAddress + "/Content/Book1", replies[0].PackageUrl);
            Assert.NotEqual(0, replies[1].BookReturnCode);
        }

        [Fact]
        public void RefusedRequestsRaiseOnlyTheirErrors()
        {
            VelvetraIDInfo user = SignIn();
            AuthenticateEmailResponseArgs refused = null;
            ManagerHelper.VelvetraID.OnAuthenticateEmailCompleted += (s, e) => refused = e;
            ManagerHelper.VelvetraID.AuthenticateAsync(new AuthenticateRequest { Email = user.Email, Password = "wrong" });
            Pump(() => refused != null);
            // A wrong password comes back through the completed event with the WrongPassord code,
            // and no auth file is saved.
            Assert.Equal((int)IdReturnCode.WrongPassord, refused.IdReturnCode);
            Assert.False(File.Exists(_authFile));

            List<string> events = new List<string>();
            ManagerHelper.VelvetraScore.OnSubmitScoreError += (s, e) => events.Add("error " + e.ScoreReturnCode);
            ManagerHelper.VelvetraScore.OnSubmitScoreCompleted += (s, e) => events.Add("completed");
            // A submit with a stale token must raise only the error event, carrying the
            // AuthExpired code, and never the completed one; the extra update catches a late
            // second event.
            ManagerHelper.VelvetraScore.SubmitScoreAsync(new SubmitScoreRequest { VelvetraID = user.VelvetraIDKey, AuthToken = "stale", Score = 5 });
            Pump(() => events.Count > 0);
            ManagerHelper.Network.Update(0.05);
            Assert.Equal(new[] { "error " + (int)IdReturnCode.AuthExpired }, events);
        }

        [Fact]
        public void ADownServerRaisesTheErrorEvents()
        {
            SignIn();
            AuthenticateEmailResponseArgs failed = null, renewal = null;
            // A second manager tries to renew the saved sign-in while the server is down.
            VelvetraIDManager restarted = new VelvetraIDManager();
            restarted.OnAuthenticateError += (s, e) => renewal = e;
            CreateOrderResponseArgs order = null;
            List<bool> confirmations = new List<bool>();
            ManagerHelper.VelvetraID.OnAuthenticateError += (s, e) => failed = e;
            ManagerHelper.VelvetraPay.OnCreateOrderCompleted += (s, e) => order = e;
            ManagerHelper.VelvetraPay.OnConfirmOrderCompleted += (s, e) => confirmations.Add(e);
            // Every call inside the try runs against a stopped server, and the finally block
            // restarts it on the same port.
            _services.Server.Dispose();
            try
            {
                ManagerHelper.VelvetraID.AuthenticateAsync(new AuthenticateRequest { Email = "ana@example.com", Password = "secret" });
                Pump(() => failed != null);
                restarted.LoadAuthFile();
                Pump(() => renewal != null);
                ManagerHelper.VelvetraPay.CreateOrder(1, 199, "2", "store");
                Pump(() => order != null);
                ManagerHelper.VelvetraPay.ConfirmOrder("order", "receipt");
                Pump(() => confirmations.Count > 0);
            }
            finally
            {
                _services.Server.Start(new Uri(_services.Server.BaseAddress).Port);
            }
            Assert.NotNull(failed);
            // After the failed renewal the manager is no longer authenticating, and the network
            // reports no connection.
            Assert.False(restarted.IsAuthenticating);
            Assert.False(ManagerHelper.Network.HasConnection);
            // The failed order still raises its completed event, with a nonzero code, and the
            // failed confirmation reports false.
            Assert.NotEqual(0, order.ReturnCode);
            Assert.Equal(new[] { false }, confirmations);
        }

        [Fact]
        public void EachRequestRaisesOneEventAfterAFailedOrAnAnsweredOne()
        {
            VelvetraIDInfo user = SignIn();
            VelvetraIDManager id = ManagerHelper.VelvetraID;
            VelvetraScoreManager score = ManagerHelper.VelvetraScore;
            VelvetraBookManager books = new VelvetraBookManager();
            RetrieveFriendListRequest friends = new RetrieveFriendListRequest { VelvetraIdKey = user.VelvetraIDKey, AuthToken = user.AuthToken, DisplayLenght = 10 };
            List<string> events = new List<string>();
            // Completion and error handlers add the same label, so a label tells which request
            // answered but not how.
            score.OnSubmitScoreCompleted += (s, e) => events.Add("submit"); score.OnSubmitScoreError += (s, e) => events.Add("submit");
            score.OnRetrieveScoreCompleted += (s, e) => events.Add("ranking"); score.OnRetrieveScoreError += (s, e) => events.Add("ranking");
            ManagerHelper.Friend.OnGetFriendCompleted += (s, e) => events.Add("friends"); ManagerHelper.Friend.OnGetFriendsError += (s, e) => events.Add("friends");
            books.OnGetShelfCompleted += (s, e) => events.Add("shelf"); books.OnGetShelfError += (s, e) => events.Add("shelf");
            books.OnGetBookCompleted += (s, e) => events.Add("book"); books.OnGetBookError += (s, e) => events.Add("book");
            ManagerHelper.VelvetraAd.OnGetAdCompleted += (s, e) => events.Add("ad"); ManagerHelper.VelvetraAd.OnGetAdError += (s, e) => events.Add("ad");
            id.OnAuthenticateEmailCompleted += (s, e) => events.Add("auth"); id.OnAuthenticateError += (s, e) => events.Add("auth");
            id.OnCreateVelvetraIdCompleted += (s, e) => events.Add("create"); id.OnCreateVelvetraIdError += (s, e) => events.Add("create");
            id.OnUpdateCompleted += (s, e) => events.Add("rename"); id.OnUpdateUsernameError += (s, e) => events.Add("rename");
            id.OnResetPasswordCompleted += (s, e) => events.Add("reset"); id.OnResetPasswordError += (s, e) => events.Add("reset");
            id.OnSubmitFeedbackCompleted += (s, e) => events.Add("feedback"); id.OnSubmitFeedbackError += (s, e) => events.Add("feedback");
            Action[] requests =
            {
                () => score.SubmitScoreAsync(new SubmitScoreRequest { VelvetraID = user.VelvetraIDKey, AuthToken = user.AuthToken, Score = 1 }),
                () => score.RetrieveScoreAsync(new RetrieveScoreRequest { VelvetraIDKey = user.VelvetraIDKey }),
                () => ManagerHelper.Friend.GetFriendList(friends),
                () => ManagerHelper.Friend.GetCombinedFriendList(friends, false),
                () => books.GetShelfAsync(new GetShelfRequest { VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken }),
                () => books.GetBookAsync(new GetBookRequest { BookID = "1", VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken }),
                () => ManagerHelper.VelvetraAd.GetAdAsync(AdRequest(0)),
                () => id.AuthenticateAsync(new AuthenticateRequest { Email = user.Email, Password = "secret" }),
                () => id.CreateSimpleVelvetraIDAsync(new CreateVelvetraIDRequest { Email = Guid.NewGuid().ToString("N") + "@example.com", Password = "secret", Username = Guid.NewGuid().ToString("N") }),
                () => id.UpdateUsernameAsync(new UpdateUsernameRequest { VelvetraIDKey = user.VelvetraIDKey, Username = Guid.NewGuid().ToString("N") }),
                () => id.ResetPasswordAsync(new ResetPasswordRequest { Email = user.Email }),
                () => id.SubmitFeedbackAsync(new SubmitFeedbackRequest { VelvetraIDKey = user.VelvetraIDKey, AuthToken = user.AuthToken, Text = "Hi", FeedbackTypeCode = 1 }),
            };

            // The twelve requests run in three rounds: server down, server up, and down again.
            // Each request waits for exactly one new event before the next is sent.
            foreach (bool down in new[] { true, false, true })
            {
                if (down)
                    _services.Server.Dispose();
                try
                {
                    foreach (Action request in requests)
                    {
                        int count = events.Count;
                        request();
                        // The wait ends on the first new event, so a request that raised nothing
                        // would make its round time out and throw the labels out of line.
                        Pump(() => events.Count > count);
                    }
                }
                finally
                {
                    if (down)
                        _services.Server.Start(new Uri(_services.Server.BaseAddress).Port);
                }
            }
            // A last network update lets any late or duplicate event land before the check.
            ManagerHelper.Network.Update(0.05);
            // The events must be the first round's twelve labels repeated three times, 36 in all,
            // so every request raises one event per round, in request order, whether it fails or
            // is answered.
            Assert.Equal(Enumerable.Repeat(events.Take(requests.Length), 3).SelectMany(e => e), events);
        }
    }
}
