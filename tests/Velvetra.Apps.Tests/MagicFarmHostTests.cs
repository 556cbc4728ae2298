/*
 * Runs the Magic Farm shelf through the host against ServicesServer instances, using scripted
 * clicks and typing, and checks the dumps of chosen frames. The tests cover the intro-to-shelf
 * start, logging in through the form or the Facebook broker, logging out, a book that needs a
 * login and payment, and the shelf's error labels. Those errors come from an unreachable server or
 * from a server that does not know the session. Drawn cuts one frame's dump out of the whole
 * output, and SwitchServer changes the services URL mid-run whenever a dump line is written.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared;
using VelvetraServices;
using Xunit;

namespace Velvetra.Apps.Tests
{
    /// <summary>The Magic Farm's shelf run through the Unity host, as `dotnet run --project stubs/UnityPlayer -- MagicFarm` runs it.</summary>
    public class MagicFarmHostTests
    {
        /// <summary>
        /// Fragments matched in the dumps, plus click coordinates. Book1, Book2 and Refresh are x y
        /// pairs appended to "click".
        /// </summary>
        private const string Logo = "texture 02-999-03-082-001 ", Ann = "label \"ann\"", Book1 = "342 440", Book2 = "505 440", Refresh = "92 686";

        // The intro ends at frame 240; the logo opens the login form, whose Create button creates the ID and logs in.
        private static readonly string[] CreateAnn = { "260 click 640 250", "261 type ann@example.com", "262 click 640 360", "263 type secret", "264 click 795 455" };

        /// <summary>Output that points the app at another server once a frame is dumped (as if the server forgot the session).</summary>
        private class SwitchServer : StringWriter
        {
            /// <summary>
            /// The services URL set after each dumped frame; null removes the variable.
            /// </summary>
            public string Next;

            public override void WriteLine(string value)
            {
                base.WriteLine(value);
                // The dump line is written first, so the switch takes effect only after that frame
                // has been dumped.
                if (value.Contains(" drew:"))
                    Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", Next);
            }
        }

        private static ServicesServer Started()
        {
            ServicesServer server = new ServicesServer();
            server.Start(0);
            return server;
        }

        private static string Run(string servicesUrl, int frames, int[] dumps, string[] input, StringWriter output = null)
        {
            Environment.SetEnvironmentVariable("VELVETRA_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", servicesUrl);
            // A caller's writer, such as SwitchServer, receives the output when given; otherwise a
            // plain StringWriter does.
            output = output ?? new StringWriter();
            UnityPlayer.Host.Run("MagicFarm", input, frames, dumps, output);
            Assert.DoesNotContain("failed:", output.ToString());
            return output.ToString();
        }

        private static string Drawn(string output, int frame)
        {
            // Takes text from the requested frame's header up to the next line that starts with
            // "frame", or to the end for the last dump. A missing header makes IndexOf return -1,
            // and Substring then throws.
            string drawn = output.Substring(output.IndexOf("frame " + frame + " drew:"));
            int end = drawn.IndexOf(Environment.NewLine + "frame ");
            return end < 0 ? drawn : drawn.Substring(0, end);
        }

        [Fact]
        public void TheAppStartsThroughTheIntroToTheShelf()
        {
            using (ServicesServer server = Started())
            {
                string output = Run(server.BaseAddress, 300, new[] { 299 }, new string[0]);
                int intro = output.IndexOf(" scene Intro"), shelf = output.IndexOf(" scene Shelf");
                Assert.True(intro >= 0 && shelf > intro, output);
                string drawn = Drawn(output, 299);
                Assert.Contains("texture " + server.BaseAddress + "/Content/Cover1.png 258,340 ", drawn);
                Assert.Contains("texture " + server.BaseAddress + "/Content/Cover2.png 421,340 ", drawn);
                Assert.Contains(Logo, drawn);
            }
        }

        [Fact]
        public void LogInFromTheLogoShowsTheNameAndLogOutShowsTheLogoAgain()
        {
            using (ServicesServer server = Started())
            {
                // The click at 250 opens the login form, and CreateAnn logs in from 260 to 264.
                // The dump at 280 shows the name; the click at 290 logs out before the frame-299
                // dump.
                string output = Run(server.BaseAddress, 300, new[] { 280, 299 }, new[] { "250 click 1180 54", "290 click 1241 51" }.Concat(CreateAnn).ToArray());
                Assert.Contains(Ann, Drawn(output, 280));
                Assert.DoesNotContain(Logo, Drawn(output, 280));
                Assert.Contains(Logo, Drawn(output, 299));
                Assert.DoesNotContain(Ann, Drawn(output, 299));
            }
        }

        [Fact]
        public void LogInThroughFacebookGoesThroughTheBroker()
        {
            using (ServicesServer server = Started())
            {
                // The Facebook click comes at 260, after the frame-259 dump that shows the
                // provider button.
                string output = Run(server.BaseAddress, 300, new[] { 259, 299 }, new[] { "250 click 1180 54", "260 click 485 685" });
                Assert.Contains("texture " + server.BaseAddress + "/ID/Provider/Facebook.png 340,650 ", Drawn(output, 259));
                Assert.True(FB.IsLoggedIn);
                Assert.Contains("label \"Facebook\"", Drawn(output, 299));
            }
        }

        [Fact]
        public void ACancelledFacebookLoginSaysSoAndTheFormStillLogsIn()
        {
            using (ServicesServer server = Started())
            {
                // The broker cancels the next login. The click at 258 therefore shows the cancel
                // message in the 259 dump, while CreateAnn still logs in from 260.
                FB.CancelNextLogin = true;
                string output = Run(server.BaseAddress, 300, new[] { 259, 299 }, new[] { "250 click 1180 54", "258 click 485 685" }.Concat(CreateAnn).ToArray());
                Assert.Contains("label \"The login was not completed\"", Drawn(output, 259));
                Assert.Contains(Ann, Drawn(output, 299));
            }
        }

        [Fact]
        public void AnUnpaidBookAsksForALoginThenOpensThePayPageAndStaysLocked()
        {
            using (ServicesServer server = Started())
            {
                StringWriter log = new StringWriter();
                server.Log = TextWriter.Synchronized(log);
                // Clicking Book2 before any login brings up the form seen at 255. Once logged in,
                // the clicks at 280 and 295 each open the pay page, giving two OpenURL calls, and
                // Book1 at 300 enters DownloadBookScene at that frame only.
                string output = Run(server.BaseAddress, 302, new[] { 255 }, new[] { "250 click " + Book2, "280 click " + Book2,
                    "285 click " + Refresh, "295 click " + Book2, "300 click " + Book1 }.Concat(CreateAnn).ToArray());
                Assert.Contains("textfield LoginEmail", Drawn(output, 255));
                Assert.Equal(2, Application.Calls.Count(c => c.StartsWith("OpenURL https://pay.example?AuthToken=") && c.Contains("&ItemId=2&VelvetraId=")));
                // Splitting by a string gives one more piece than there are occurrences: three
                // GetShelf requests leave four pieces.
                Assert.Equal(3, log.ToString().Split("/Book/GetShelf").Length - 1);
                Assert.Equal("frame 300 scene DownloadBookScene", Assert.Single(output.Split(Environment.NewLine), l => l.Contains("DownloadBookScene")));
            }
        }

        [Fact]
        public void TheShelfShowsTheServersMessageOrTheDefaultError()
        {
            // A port with no listener gives the shelf no answer, so it shows the default error
            // message.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            string output = Run("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port, 260, new[] { 259 }, new string[0]);
            Assert.Contains("label \"" + GameConstants.DefaultErrorMessage + "\"", Drawn(output, 259));

            using (ServicesServer first = Started())
            using (ServicesServer restarted = Started())
            {
                // After the 280 dump the app talks to the second server, which never saw the ID
                // created on the first. The refresh at 290 therefore shows that server's message.
                output = Run(first.BaseAddress, 300, new[] { 280, 299 }, new[] { "250 click 1180 54", "290 click " + Refresh }.Concat(CreateAnn).ToArray(),
                    new SwitchServer { Next = restarted.BaseAddress });
                Assert.Contains("label \"Velvetra ID not found\"", Drawn(output, 299));
            }
        }
    }
}
