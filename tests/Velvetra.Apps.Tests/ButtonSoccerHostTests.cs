/*
 * Drives Button Soccer through UnityPlayer.Host frame by frame, feeding scripted input lines and
 * reading back the text dump of what the chosen frames drew. Each test gives the app a fresh data
 * folder and one of three services URLs: none, a running ServicesServer, or a closed port. It then
 * checks the scene order, the drawn textures, and the ad button and its click.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using VelvetraServices;
using Xunit;

// The host, the Unity stand-in and the device managers are static: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velvetra.Apps.Tests
{
    /// <summary>Button Soccer run through the Unity host, as `dotnet run --project stubs/UnityPlayer -- ButtonSoccer` runs it.</summary>
    public class ButtonSoccerHostTests
    {
        /// <summary>
        /// Position and size of the ad button as the dump prints them. It spans x 400 to 880 and y
        /// 708 to 788, so the click at 640,748 lands inside it.
        /// </summary>
        private const string AdSlot = " 400,708 480x80";

        private static string Run(string servicesUrl, int frames, int dump, params string[] input)
        {
            // A new temporary folder for each run keeps data saved by one test out of the next.
            Environment.SetEnvironmentVariable("VELVETRA_DATA_PATH", Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", servicesUrl);
            StringWriter output = new StringWriter();
            UnityPlayer.Host.Run("ButtonSoccer", input, frames, new[] { dump }, output);
            Assert.DoesNotContain("failed:", output.ToString());
            return output.ToString();
        }

        [Fact]
        public void TheGameStartsThroughTheIntroToTheMainMenu()
        {
            string output = Run(null, 400, 399);
            int intro = output.IndexOf(" scene Intro"), menu = output.IndexOf(" scene MainScene");
            Assert.True(intro >= 0 && menu > intro, output);
            string drawn = output.Substring(output.IndexOf("frame 399 drew:"));
            Assert.Contains("texture 03-002-02-001 ", drawn);
            Assert.Contains("texture 03-002-03-087 ", drawn);
        }

        [Fact]
        public void TheMainMenuShowsItsAdAndAClickOpensTheTarget()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                string output = Run(server.BaseAddress, 302, 299, "300 click 640 748");
                Assert.Contains("button " + server.BaseAddress + "/Ad/Image/0.png" + AdSlot, output);
                Assert.Contains("OpenURL " + server.BaseAddress + "/Ad/Target/0", Application.Calls);
            }
        }

        [Fact]
        public void WithTheServerDownTheAdFallbackStays()
        {
            // Starting and then stopping the listener leaves a loopback port that nothing listens
            // on, so every request to it is refused and the fallback image stays.
            TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            closed.Stop();
            string output = Run("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port, 400, 399);
            Assert.Contains("button 03-999-03-011" + AdSlot, output);
        }
    }
}
