/*
 * Drives the Button Soccer app end to end through UnityPlayer.Host.Run, using scripted input lines
 * of the form "frame verb args". It then checks the text the run prints: scene changes, music
 * lines, and the draw lists dumped at chosen frames. Run sets two environment variables before
 * each run and fails any run whose output contains "failed:". Drags turns flat coordinate arrays
 * into down, drag and up lines. Drawn cuts one frame's draw dump out of the output, Buttons pulls
 * the 89x89 positions out of that dump, and InOrder checks that lines appear in sequence. The
 * shared scripts ToMultiplayerMatch and ToSinglePlayerMatch bring a test to a match before its own
 * drags begin.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Velvetra.Game.ButtonSoccer.Logic;
using Xunit;

namespace Velvetra.Apps.Tests
{
    /// <summary>
    /// The Button Soccer jobs played through the Unity host as a player plays them: an input script in, what it prints out.
    /// The coin decides who places first; the scripts repeat what the other order needs (a click out of turn is ignored).
    /// </summary>
    public class SoccerJobTests
    {
        // Multiplayer Brazil (P2 tries Brazil, then Argentina): GameScene at frame 772. Single player Brazil: GameScene at 732.
        internal static readonly string[] ToMultiplayerMatch = { "250 click 1038 238", "270 click 658 417", "290 click 1069 739",
            "310 click 658 417", "320 click 1069 739", "330 click 815 417", "340 click 1069 739", "500 click 360 380" };
        private static readonly string[] ToSinglePlayerMatch = { "250 click 1038 103", "270 click 658 417", "290 click 1069 739",
            "300 click 640 400", "460 click 360 380" };
        // From the bars to the field: P1's buttons (one in line behind the ball), P2's buttons.
        private static readonly int[] Place1 = { 254, 759, 490, 386, 344, 759, 300, 200, 434, 759, 300, 600 };
        private static readonly int[] Place2 = { 844, 759, 800, 200, 934, 759, 800, 620, 1024, 759, 1000, 200 };
        // Kicks: P2 and P1 buttons that miss the ball; P1's shot from (490,386) through the ball into the right goal.
        private static readonly int[] MissP2 = { 1000, 200, 950, 200 }, MissP1 = { 300, 200, 350, 200 }, Shot = { 490, 386, 190, 351 };

        /// <summary>
        /// Plays the app for the given number of frames and returns everything it printed. The
        /// dumps array lists the frames whose draw list is written, and realtime is passed to the
        /// host unchanged. Passing data keeps state between runs, as the mute test does with two
        /// runs on one directory. Without it, each run gets a new, empty temporary directory.
        /// </summary>
        internal static string Run(int frames, IEnumerable<string> input, int[] dumps, Range realtime = default, string data = null)
        {
            // Both variables are set before the host runs, so they are already in place when the
            // app starts. Environment variables persist for the whole test process, so each run
            // overwrites what the previous one left.
            Environment.SetEnvironmentVariable("VELVETRA_DATA_PATH", data ?? Directory.CreateTempSubdirectory().FullName);
            Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", null);
            StringWriter output = new StringWriter();
            UnityPlayer.Host.Run("ButtonSoccer", input, frames, dumps, output, realtime);
            // A "failed:" anywhere in the output fails every caller, including the one-frame setup
            // in SoccerRuleTests.
            Assert.DoesNotContain("failed:", output.ToString());
            return output.ToString();
        }

        /// <summary>Drags from each point to the next one, one drag every 4 frames from the frame: down, drag, up.</summary>
        private static IEnumerable<string> Drags(int frame, params int[] xy)
        {
            // Drag i has its down at frame+4i on the start point, its drag at frame+4i+1 to the
            // end point, and its up at frame+4i+2 on the end point. For example, Drags(850, 1000,
            // 200, 950, 200) gives "850 down 1000 200", "851 drag 950 200" and "852 up 950 200".
            // Values beyond the last full group of four are dropped by the integer division.
            return Enumerable.Range(0, xy.Length / 4).SelectMany(i => new[] { frame + 4 * i + " down " + xy[4 * i] + " " + xy[4 * i + 1],
                frame + 4 * i + 1 + " drag " + xy[4 * i + 2] + " " + xy[4 * i + 3], frame + 4 * i + 2 + " up " + xy[4 * i + 2] + " " + xy[4 * i + 3] });
        }

        private static string Drawn(string output, int frame)
        {
            // Matches the "frame N drew:" header plus each following line that begins with a
            // newline and two spaces, so the block ends at the first line without that indent. The
            // space after N keeps frame 26 from matching frame 260. A frame with no dump yields an
            // empty string.
            return Regex.Match(output, "frame " + frame + @" drew:(\n  .*)*").Value;
        }

        /// <summary>Where the frame drew the six buttons: P1's three, then P2's three.</summary>
        private static string[] Buttons(string output, int frame)
        {
            // Takes the token just before each " 89x89" in draw order, as "x,y" text. The tests
            // split the result with Take(3) and Skip(3).
            return Regex.Matches(Drawn(output, frame), @" (\S+) 89x89").Select(m => m.Groups[1].Value).ToArray();
        }

        private static void InOrder(string output, params string[] lines)
        {
            // Each search starts where the previous match began, so the lines must appear in the
            // given order. Because at is not moved past the match, two equal lines in a row are
            // both met by a single occurrence.
            int at = 0;
            foreach (string line in lines)
                Assert.True((at = output.IndexOf(line, at)) >= 0, line + " missing or out of order in:\n" + output);
        }

        [Fact]
        public void TheMainMenuOpensEachJobAndBackClosesTheApp()
        {
            // Clicks at x 1038 with y 103, 238, 373 and 498 are each followed by escape. The last
            // escape, at 330, comes while the main menu is showing, and it is the one the Quit
            // check relies on.
            string output = Run(400, new[] { "250 click 1038 103", "260 key escape", "270 click 1038 238", "280 key escape",
                "290 click 1038 373", "300 key escape", "310 click 1038 498", "320 key escape", "330 key escape" }, new int[0]);
            InOrder(output, "frame 250 scene TeamSelectionScene", "frame 250 music 03-002-04-002", "frame 260 scene MainScene",
                "frame 270 scene TeamSelectionScene", "frame 280 scene MainScene", "frame 290 scene HowToPlayScene",
                "frame 300 scene MainScene", "frame 310 scene RankingScene", "frame 320 scene MainScene");
            Assert.Contains("Quit", Application.Calls);
        }

        [Fact]
        public void MusicAndSoundAreMutedSavedAndReadBackOnTheNextStart()
        {
            // One directory is shared by both runs, so the preferences saved by the first run are
            // present when the second run starts.
            string data = Directory.CreateTempSubdirectory().FullName;
            string output = Run(270, new[] { "250 click 141 52", "260 click 51 52" }, new[] { 269 }, default, data);
            Assert.Contains("frame 260 music none", output);
            Assert.Contains("texture 03-002-03-189 100,10 ", Drawn(output, 269));
            // LoadConfig runs after Host.Run returns, while the data path variable still points at
            // this directory.
            Assert.Equal("0;0", new UserPreferences().LoadConfig());

            output = Run(830, ToMultiplayerMatch.Concat(new[] { "800 click 1225 55", "810 click 640 414", "820 click 640 514" }), new[] { 245, 805, 829 }, default, data);
            Assert.Contains("texture 03-002-03-187 10,10 ", Drawn(output, 245));
            Assert.Contains("texture 03-002-03-189 100,10 ", Drawn(output, 245));
            // Only the output before the frame 805 dump is searched, so music started by the
            // clicks at 810 and 820 falls outside the checked span.
            Assert.DoesNotContain(" music 03-", output.Substring(0, output.IndexOf("frame 805 drew:")));
            Assert.Contains("texture 03-002-03-182 477,366 ", Drawn(output, 805));
            Assert.Contains("texture 03-002-03-184 477,466 ", Drawn(output, 805));
            Assert.Contains("texture 03-002-03-185 477,466 ", Drawn(output, 829));
            // The pattern "81." matches any frame from 810 to 819, so the music may start on any
            // frame after the 810 click.
            Assert.Matches("frame 81. music 03-002-04-003", output);
            Assert.Equal("1;1", new UserPreferences().LoadConfig());
        }

        [Fact]
        public void SinglePlayerGoesThroughTheBracketAndTheCpuPlacesAndKicks()
        {
            // The range 732.. is open-ended and starts at the frame where single player's
            // GameScene opens.
            string output = Run(960, ToSinglePlayerMatch.Concat(Drags(740, Place1)).Concat(Drags(820, Place1)).Concat(Drags(850, MissP1)),
                new[] { 295, 830, 959 }, 732..);
            InOrder(output, "scene TeamSelectionScene", "frame 290 scene TournamentScene", "frame 300 scene PreMatchScene",
                "scene HeadsOrTailsScene", "frame 732 scene GameScene");
            Assert.Equal(16, Regex.Matches(Drawn(output, 295), " 60x60").Count);
            string[] placed = Buttons(output, 830), played = Buttons(output, 959);
            // For each button after the first three, the x must parse above 642 and the y must not
            // be "715". For example, "900,300" passes, and so would "643.5,714". The position text
            // is passed as the failure message.
            Assert.All(placed.Skip(3), p => Assert.True(double.Parse(p.Split(',')[0]) > 642 && p.Split(',')[1] != "715", p));
            // The check passes if any of those three positions changed between frames 830 and 959.
            Assert.NotEqual(placed.Skip(3), played.Skip(3));
        }

        [Fact]
        public void MultiplayerTakesTwoTeamsAndPlaysAgainAfterTheMatch()
        {
            // Place1 at 780 and 820, with Place2 at 800, covers either coin result. After MissP2
            // at 850 and Shot at 910, a second placing round follows at 1150 and 1170. The run
            // lasts long enough for the match to end before the click at 10300.
            string output = Run(10320, ToMultiplayerMatch.Concat(Drags(780, Place1)).Concat(Drags(800, Place2)).Concat(Drags(820, Place1))
                .Concat(Drags(850, MissP2)).Concat(Drags(910, Shot)).Concat(Drags(1150, Place1)).Concat(Drags(1170, Place2))
                .Concat(new[] { "10300 click 640 513" }), new[] { 325, 1000, 1190, 10299 });
            Assert.Contains("texture 03-002-03-191 587,390 ", Drawn(output, 325));
            InOrder(output, "frame 340 scene PreMatchScene", "scene HeadsOrTailsScene", "frame 772 scene GameScene",
                "scene EndMatchScene", "frame 10300 scene HeadsOrTailsScene");
            Assert.Contains("texture 03-002-03-192-", Drawn(output, 1000));
            Assert.Contains("texture 03-002-03-147 196,40 ", Drawn(output, 1190));
            Assert.Contains("texture 03-002-03-147 195,735 ", Drawn(output, 10299));
            Assert.Contains("texture 03-002-03-166 486.5,480 ", Drawn(output, 10299));
            Assert.Contains("texture 03-002-03-167 486.5,560 ", Drawn(output, 10299));
        }

        [Fact]
        public void AMatchPlacesKicksKeepsGoalAndEndsOnAGoldenGoal()
        {
            // Only the last drag of each button decides where it ends up. The first button's last
            // drag goes to 490,386, and the second button's goes to 300,200 after an earlier drag
            // to 490,386.
            int[] refused = { 254, 759, 600, 400, 254, 759, 900, 300, 254, 759, 150, 400, 254, 759, 490, 386, 344, 759, 490, 386,
                344, 759, 300, 200, 434, 759, 300, 600 };
            string output = Run(11120, ToMultiplayerMatch.Concat(Drags(780, refused)).Concat(Drags(820, Place2)).Concat(Drags(840, refused))
                .Concat(Drags(880, MissP2)).Concat(Drags(930, 72, 399, 72, 320)).Concat(Drags(950, 72, 320, 300, 400)).Concat(Drags(960, MissP1))
                .Concat(Drags(10800, Shot)).Concat(new[] { "11100 click 640 593" }),
                new[] { 870, 933, 955, 961, 990, 1700, 2000, 9900, 10801, 11000 });
            // Drawn positions are the drag end point less 44.5 on each axis. So 490,386 becomes
            // 445.5,341.5, 300,200 becomes 255.5,155.5, and 300,600 becomes 255.5,555.5.
            Assert.Equal(new[] { "445.5,341.5", "255.5,155.5", "255.5,555.5" }, Buttons(output, 870).Take(3));
            Assert.Contains("texture 03-002-03-053 54.5,274.5 ", Drawn(output, 933));
            Assert.Contains("texture 03-002-03-053 55,354 ", Drawn(output, 955));
            Assert.Contains("texture 03-002-03-085-001 ", Drawn(output, 961));
            Assert.Contains("texture 03-002-03-123 ", Drawn(output, 990));
            // The second button was drawn at 255.5,155.5 at frame 870. By frame 990 its x is
            // 220.83 while its y is unchanged.
            Assert.Equal("220.83,155.5", Buttons(output, 990)[1]);
            Assert.Contains("texture 03-002-03-123 ", Drawn(output, 1700));
            Assert.Contains("texture 03-002-03-124 ", Drawn(output, 2000));
            Assert.Contains("texture 03-002-03-175 548,695 ", Drawn(output, 9900));
            Assert.Contains("texture 03-002-03-085-005 ", Drawn(output, 10801));
            Assert.Contains("texture 03-002-03-194-", Drawn(output, 11000));
            InOrder(output, "scene EndMatchScene", "frame 11100 scene MainScene");
        }

        [Fact]
        public void PauseStopsTheClockResumesAndTheMenuAsksFirst()
        {
            string output = Run(1040, ToMultiplayerMatch.Concat(Drags(780, Place1)).Concat(Drags(800, Place2)).Concat(Drags(820, Place1))
                .Concat(new[] { "860 click 1225 55", "900 click 640 314", "950 key escape", "960 key escape", "970 click 1225 55",
                    "980 click 640 614", "990 key escape", "1000 click 640 314", "1010 click 1225 55", "1020 click 640 614", "1030 click 635 423" }),
                new[] { 865, 895, 905, 945, 955, 965, 985, 995 });
            // Joins every 03-002-03-1xx texture drawn with an integer y from 700 to 799. Two
            // frames compare equal only when the same textures sit at the same positions in that
            // band.
            Func<int, string> clock = frame => string.Concat(Regex.Matches(Drawn(output, frame), @"03-002-03-1\d\d \d+,7\d\d ").Select(m => m.Value));
            Assert.Contains("texture 03-002-03-186 ", Drawn(output, 865));
            Assert.Contains("texture 03-002-03-180 ", Drawn(output, 865));
            // The band is identical at 865 and 895 but differs between 905 and 945, after the
            // click at 900.
            Assert.Equal(clock(865), clock(895));
            Assert.DoesNotContain("texture 03-002-03-186 ", Drawn(output, 905));
            Assert.NotEqual(clock(905), clock(945));
            Assert.Contains("texture 03-002-03-186 ", Drawn(output, 955));
            Assert.DoesNotContain("texture 03-002-03-186 ", Drawn(output, 965));
            Assert.Contains("texture 03-002-03-195 ", Drawn(output, 985));
            Assert.DoesNotContain("texture 03-002-03-195 ", Drawn(output, 995));
            Assert.Contains("texture 03-002-03-031-", Drawn(output, 995));
            Assert.Contains("frame 1031 scene MainScene", output);
        }

        [Fact]
        public void AWonRoundOfSixteenLeadsToTheQuarterFinal()
        {
            int[] place = { 254, 759, 598, 600, 344, 759, 502, 283, 434, 759, 300, 600 };
            // The range 732..812 starts at the frame GameScene opens and stops at 812. Both copies
            // of place, at 733 and 810, cover either coin result.
            string output = Run(6900, ToSinglePlayerMatch.Concat(Drags(733, place)).Concat(Drags(810, place)).Concat(Drags(1000, 290, 600, 345, 600))
                .Concat(Drags(1900, 290, 600, 345, 600)).Concat(Drags(6400, 598, 600, 574, 712)).Concat(Drags(6500, 502, 283, 178, 267)),
                new[] { 6300, 6890 }, 732..812);
            Assert.Contains("texture 03-002-03-175 ", Drawn(output, 6300));
            InOrder(output, "scene EndMatchScene", "scene TournamentScene");
            // Frame 295 in the single player test counts 16 of these draws, so 24 here means more
            // are drawn after the won match.
            Assert.Equal(24, Regex.Matches(Drawn(output, 6890), " 60x60").Count);
        }

        [Fact]
        public void TheTutorialTeachesPlacingKickingAndTheKeeperThenReturns()
        {
            string output = Run(430, new[] { "250 click 1038 373", "260 click 637 261", "290 click 637 261", "400 click 637 261",
                "420 click 637 261" }.Concat(Drags(266, 167, 759, 300, 250, 267, 759, 300, 250, 267, 759, 300, 400, 367, 759, 300, 550))
                .Concat(Drags(296, 177, 309, 162, 309)).Concat(Drags(300, 177, 309, 77, 309)).Concat(Drags(410, 72, 399, 90, 360)),
                new[] { 255, 273, 285, 299, 395, 411, 415 });
            Assert.Contains("First, you will need to position", Drawn(output, 255));
            Assert.Equal(6, Buttons(output, 255).Length);
            // P1's second button is read at frame 273, after the drag that starts at 270 has
            // released at 272.
            Assert.Equal("223,715", Buttons(output, 273)[1]);
            Assert.Contains("Well done.", Drawn(output, 285));
            Assert.Equal("132.5,264.5", Buttons(output, 299)[0]);
            Assert.Contains("During your turn, you can move your goalkeeper", Drawn(output, 395));
            Assert.Contains("texture 03-002-03-053 72.5,314.5 ", Drawn(output, 411));
            Assert.Contains("texture 03-002-03-053 72.5,314.5 ", Drawn(output, 415));
            Assert.Contains("Congratulations", Drawn(output, 415));
            Assert.Contains("frame 421 scene MainScene", output);
        }
    }
}
