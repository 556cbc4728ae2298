/*
 * Runs the Magic Farm reader through the host. Each run opens book 1 from the shelf, and scripted
 * clicks and drags then drive reading modes, page turns, menus, recording and downloads while a
 * ServicesServer serves the book. Narration appends the playing sound, its position and the mute
 * state to every dump line. ChangedBook alters what the server returns, so the tests can check
 * audio and cut, missing or edited content. Server logs count which files were requested, runs
 * that share one data folder show how saved configuration carries a download or update across
 * restarts, and the last test parses subtitle blocks directly.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Velvetra.Book.Engine;
using Velvetra.Book.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Configuration;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared;
using VelvetraServices;
using Xunit;

namespace Velvetra.Apps.Tests
{
    /// <summary>The Magic Farm's reader (book 1 of the services stand-in) run through the Unity host.</summary>
    public class MagicFarmReaderTests
    {
        // The shelf appears at frame 240; book 1 opens on its cover at frame 269. Taps on the cover and the end page:
        private const string OpenBook = "250 click 340 440", ReadToMe = "300 click 290 605", ReadIt = "300 click 640 605", Next = " click 1221 750";
        /// <summary>
        /// Menu is a full input line. Line1 and Speaker are fragments matched in dumps, and the
        /// tests complete Speaker with one more digit.
        /// </summary>
        private const string Menu = "360 click 618 40", Line1 = "label \"Once upon a time there was a magic farm.\"", Speaker = "texture 02-999-03-07";

        /// <summary>Output that notes on each dumped frame the speech (or tap sound) playing, its position and what is muted.</summary>
        private class Narration : StringWriter
        {
            /// <summary>Done on each dumped frame, given its line.</summary>
            public Action<string> Dumped = line => { };

            public override void WriteLine(string value)
            {
                if (value.Contains(" drew:"))
                {
                    // Dumped runs before the note is added, exactly when the frame is dumped, so
                    // tests can read or change configuration at a precise frame.
                    Dumped(value);
                    // Checks candidate names in order and takes the first that is playing: pages
                    // 001 to 112, then 300 to 304, then the recorded voice. With none playing,
                    // FirstOrDefault gives null and the line reads " speech  at" with two spaces.
                    value += " speech " + Enumerable.Range(1, 112).Concat(Enumerable.Range(300, 5)).Select(p => "01-001-05-" + p.ToString("000")).Append("VoiceVolume1Page1").FirstOrDefault(ManagerHelper.Audio.IsPlayingSound)
                        + " at " + ManagerHelper.Audio.CurrentPosition.ToString("0.0", CultureInfo.InvariantCulture)
                        + (ManagerHelper.Audio.IsSpeechMuted ? " speech muted" : "") + (ManagerHelper.Audio.IsSoundMuted ? " sounds muted" : "");
                }
                base.WriteLine(value);
            }
        }

        /// <summary>The services stand-in with its sample book changed: Missing answers 404 once, Cut sends its first half once,
        /// Edit(name, text) rewrites the texts of Texts.zip.</summary>
        private class ChangedBook : ServicesServer
        {
            /// <summary>
            /// Cleared on its first match, so a later request for the same file gets the full
            /// content; Cut works the same way.
            /// </summary>
            public string Missing;
            public string Cut;
            public Func<string, string, string> Edit = (name, text) => text;

            protected override byte[] BookContent(string bookId, string file)
            {
                byte[] bytes = base.BookContent(bookId, file);
                if (file == Missing)
                {
                    Missing = null;
                    return null;
                }
                if (file == Cut)
                {
                    Cut = null;
                    // Half the bytes, rounded down; for example, 1001 bytes give 500.
                    return bytes.Take(bytes.Length / 2).ToArray();
                }
                if (file != "Texts.zip")
                    return bytes;
                // Each entry is read as text, passed through Edit with its name, and written under
                // the same name into a new archive.
                MemoryStream zip = new MemoryStream();
                // The edited archive leaves zip open and is disposed before ToArray. ZipArchive
                // writes its central directory on disposal, so reading zip earlier would give an
                // incomplete archive.
                using (ZipArchive texts = new ZipArchive(new MemoryStream(bytes)), edited = new ZipArchive(zip, ZipArchiveMode.Create, true))
                    foreach (ZipArchiveEntry entry in texts.Entries)
                        using (StreamReader reader = new StreamReader(entry.Open()))
                        using (StreamWriter writer = new StreamWriter(edited.CreateEntry(entry.Name).Open()))
                            writer.Write(Edit(entry.Name, reader.ReadToEnd()));
                return zip.ToArray();
            }
        }

        private static string Run(ServicesServer server, int frames, string dumps, params string[] input)
        {
            // Each plain run gets a fresh data folder, so the book is downloaded anew.
            return Run(server, Directory.CreateTempSubdirectory().FullName, new Narration(), frames, dumps, input);
        }

        private static string Run(ServicesServer server, string data, Narration output, int frames, string dumps, params string[] input)
        {
            Environment.SetEnvironmentVariable("VELVETRA_DATA_PATH", data);
            Environment.SetEnvironmentVariable("VELVETRA_SERVICES_URL", server.BaseAddress);
            // OpenBook is placed first, so every run taps book 1 at frame 250. The dumps argument
            // is a comma list such as "345,380".
            UnityPlayer.Host.Run("MagicFarm", input.Prepend(OpenBook), frames, dumps.Split(',').Select(int.Parse).ToArray(), output);
            // Waits up to five seconds for requests left pending, then runs the remaining
            // coroutines before the output is checked, so work started in the last frames settles
            // first.
            UnityEngine.WWW.WaitForPending(TimeSpan.FromSeconds(5));
            UnityEngine.MonoBehaviour.RunCoroutines();
            Assert.DoesNotContain("failed:", output.ToString());
            return output.ToString();
        }

        private static string Drawn(string output, int frame)
        {
            // The same cut as in the shelf tests: from the frame's header to the next frame line,
            // or to the end.
            string drawn = output.Substring(output.IndexOf("frame " + frame + " drew:"));
            int end = drawn.IndexOf(Environment.NewLine + "frame ");
            return end < 0 ? drawn : drawn.Substring(0, end);
        }

        /// <summary>The page a frame shows, by its background 01-001-02-0NN.</summary>
        private static int Page(string output, int frame)
        {
            string drawn = Drawn(output, frame);
            // The prefix is 19 characters long, so the two digits after its first occurrence are
            // the page. For example, "texture 01-001-02-009" gives 9, and 0 is the cover.
            return int.Parse(drawn.Substring(drawn.IndexOf("texture 01-001-02-0") + 19, 2));
        }

        [Fact]
        public void TheBookDownloadsWithProgressOpensOnItsCoverAndOpensAgainWithoutDownloadUnlessANewVersionCame()
        {
            using (ServicesServer server = new ServicesServer())
            {
                StringWriter log = new StringWriter();
                server.Log = TextWriter.Synchronized(log);
                server.Start(0);
                Narration output = new Narration();
                // Lowering the stored version at frame 380 makes the opening at 390 download
                // again. GetBook is therefore logged three times (250, 330, 390), but Texts.zip
                // and 015.unity3d only twice.
                output.Dumped = line => { if (line.StartsWith("frame 380 ")) ManagerHelper.Configuration.AddValue("VersionBook1", "0"); };
                // The clicks at 75,75 return to the shelf at 300 and 370. The book is reopened at
                // 330 without a download and at 390 with one.
                Run(server, Directory.CreateTempSubdirectory().FullName, output, 430, "262,299,359,380,399,429", "300 click 75 75", "330 click 340 440",
                    "370 click 75 75", "390 click 340 440");
                // A download under way shows a one- or two-digit percentage from 1 to 99.
                Assert.Matches("label \"[1-9][0-9]?%\"", Drawn(output.ToString(), 262));
                Assert.Equal(new[] { 0, 0, 0 }, new[] { 299, 359, 429 }.Select(f => Page(output.ToString(), f)));
                Assert.Contains("frame 300 scene Shelf", output.ToString());
                Assert.Matches("label \"[1-9][0-9]?%\"", Drawn(output.ToString(), 399));
                Assert.Equal(3, log.ToString().Split("/Book/GetBook").Length - 1);
                Assert.Equal(2, log.ToString().Split("/Texts.zip").Length - 1);
                Assert.Equal(2, log.ToString().Split("/015.unity3d").Length - 1);
            }
        }

        [Fact]
        public void ReadToMePlaysEachPagesNarrationUnderItsSubtitles()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // Read to me is chosen at 300; the Next tap at 430 turns to page 2, whose
                // narration is playing by 549.
                string output = Run(server, 560, "345,380,420,549", ReadToMe, "430" + Next);
                Assert.Equal(1, Page(output, 345));
                Assert.Contains(Line1, Drawn(output, 345));
                Assert.Contains("label \"Every morning the hen sang to wake everyone up.\"", Drawn(output, 345));
                Assert.Contains(" speech 01-001-05-001 at 0.", Drawn(output, 345));
                Assert.Contains(" speech 01-001-05-001 at 2.", Drawn(output, 420));
                // The line under way is highlighted as the narration moves.
                Assert.Contains(Line1 + " 140,683.75 1000x16.25 color 1,0.35,0", Drawn(output, 380));
                Assert.Contains("label \"Every morning the hen sang to wake everyone up.\" 140,700 1000x16.25 color 1,0.35,0", Drawn(output, 420));
                Assert.Equal(2, Page(output, 549));
                Assert.Contains("label \"The sun rose slowly over the hills.\"", Drawn(output, 549));
                Assert.Contains(" speech 01-001-05-002 ", Drawn(output, 549));
            }
        }

        [Fact]
        public void AutoplayTurnsToTheLastStoryPageThenTheEndPageLeadsToCreditsMenuAndShelf()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // The cover's music off stays off (its icon too) when the cover is shown again; page 9's music lasts to page 13.
                // The end page's ad (drawn twice: the container keeps the earlier copy of the page) opens its target once.
                string output = Run(server, 2960, "2590,2690,2790,2890", "280 click 1205 75", "300 click 990 605", "2600" + Next, "2660" + Next,
                    "2695 click 641 790", "2700 click 640 605", "2800 click 440 605", "2900 click 75 75");
                Assert.Single(UnityEngine.Application.Calls, "OpenURL " + server.BaseAddress + "/Ad/Target/2");
                // Autoplay and the Next taps at 2600 and 2660 reach pages 12, 13 and the end page
                // 14; by 2890 the cover, page 0, is shown again.
                Assert.Equal(new[] { 12, 13, 14, 0 }, new[] { 2590, 2690, 2790, 2890 }.Select(f => Page(output, f)));
                Assert.Contains("texture 01-001-03-010 1160,30 ", Drawn(output, 2890));
                // Collects every music note in the output in order, with the 01-001-05- prefix
                // removed.
                Assert.Equal(new[] { "200", "201", "200", "none" }, Regex.Matches(output, @" music (?:01-001-05-)?(\w+)").Select(m => m.Groups[1].Value));
                Assert.Contains("frame 2900 scene Shelf", output);
            }
        }

        [Fact]
        public void ReadItMyselfShowsTheSubtitlesWithoutNarration()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                string output = Run(server, 421, "420", ReadIt);
                Assert.Equal(1, Page(output, 420));
                Assert.Contains(Line1, Drawn(output, 420));
                Assert.Contains(Speaker + "0 32,632 ", Drawn(output, 420));
                Assert.Contains(" speech muted", Drawn(output, 420));
            }
        }

        [Fact]
        public void SubtitlesWithLfLineBreaksAndNoBlankLineAtTheirEndAreShown()
        {
            // The subtitle files hold only the blocks of page 1.
            using (ChangedBook server = new ChangedBook { Edit = (name, text) => name.StartsWith("sub-") ? text.Replace("\r\n", "\n").Split("\n\n3\n")[0] : text })
            {
                // Edit turns CRLF into LF and keeps only the text before block 3's header, so the
                // last kept block ends without a blank line.
                server.Start(0);
                string drawn = Drawn(Run(server, 421, "420", ReadIt), 420);
                Assert.Contains(Line1, drawn);
                Assert.Contains("label \"Every morning the hen sang to wake everyone up.\"", drawn);
            }
        }

        [Fact]
        public void PagesTurnByTheArrowsTheCornerAndTheThumbnails()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // Next at 340 and 400 reaches pages 2 and 3, and the click at 460 goes back to 2.
                // The drag from 1250,30 between 520 and 526 turns to 3, and the menu opened at 580
                // leads to page 4 by 699.
                string output = Run(server, 700, "399,459,519,579,699", ReadToMe, "335 click 56 760", "340" + Next, "400" + Next, "460 click 56 760",
                    "520 down 1250 30", "522 drag 900 300", "524 drag 400 400", "526 up 400 400", "580 click 618 40", "600 click 292 60", "650 click 861 80");
                Assert.Equal(new[] { 2, 3, 2, 3, 4 }, new[] { 399, 459, 519, 579, 699 }.Select(f => Page(output, f)));
                // Both arrows show their enabled image there.
                Assert.Contains("texture 02-999-03-067-001 40,725 ", Drawn(output, 399));
                Assert.Contains("texture 02-999-03-067-001 1237,715 ", Drawn(output, 399));
            }
        }

        [Fact]
        public void ABookWithoutNarrationOpensItsMenuAndShowsItsPageCorner()
        {
            using (ChangedBook server = new ChangedBook { Edit = (name, text) => Regex.Replace(text, "<SpeechResource>.*", "") })
            {
                // The dot in the pattern stops at line breaks, so each SpeechResource element is
                // removed up to its line end, leaving a book without narration.
                server.Start(0);
                string drawn = Drawn(Run(server, 400, "399", ReadIt, Menu), 399);
                Assert.Contains("texture 02-999-03-056 0,0 ", drawn);
                Assert.Contains("texture 02-999-03-001-001 1193,0 ", drawn);
            }
        }

        [Fact]
        public void TheTextBarClosesAndOpensAndBothItsSpeakersMuteTheNarration()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // The speaker at 60,660 mutes speech at 360 and unmutes it at 400, and the click
                // at 420 closes the bar. The closed bar's speaker mutes at 460, and the click at
                // 500 reopens the bar, as the dumps from 370 to 559 show.
                string output = Run(server, 560, "370,410,450,470,559", ReadToMe, "360 click 60 660", "400 click 60 660", "420 click 1222 660",
                    "460 click 603 763", "500 click 682 764");
                Assert.Contains(Speaker + "0 32,632 ", Drawn(output, 370));
                Assert.Contains(" speech  at", Drawn(output, 370));
                Assert.Contains(Speaker + "1 32,632 ", Drawn(output, 410));
                Assert.Contains(" speech 01-001-05-001 ", Drawn(output, 410));
                Assert.Contains("texture 02-999-03-044 ", Drawn(output, 450));
                Assert.DoesNotContain(Line1, Drawn(output, 450));
                Assert.Contains(Speaker + "0 575,735 ", Drawn(output, 470));
                Assert.Contains("texture 02-999-03-054 ", Drawn(output, 559));
                Assert.Contains(Line1, Drawn(output, 559));
            }
        }

        [Fact]
        public void TheMenuBarShowsTipsAndTurnsSoundReadAndTextOnAndOff()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                string output = Run(server, 460, "459", ReadIt, Menu, "380 click 447 60", "390 click 1193 60", "400 click 883 60", "410 click 1051 60");
                string drawn = Drawn(output, 459);
                Assert.Contains("texture 02-999-03-072 ", drawn);
                Assert.Contains("texture 02-999-03-013 1118,7 ", drawn);
                Assert.Contains("texture 02-999-03-010 808,7 ", drawn);
                Assert.Contains("texture 02-999-03-011 976,7 ", drawn);
                Assert.Contains("texture 02-999-03-044 ", drawn);
                Assert.Contains(" sounds muted", drawn);
                Assert.DoesNotContain(" speech muted", drawn);
            }
        }

        [Fact]
        public void ThePortugueseChoiceChangesSubtitlesNarrationAndImages()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // Nine Next taps at 500, 545 and so on up to 860 (500 + 45 × 8) go from page 1 to
                // page 10. The language is picked through the menu at 380 and 430.
                string[] turns = Enumerable.Range(0, 9).Select(i => 500 + 45 * i + Next).ToArray();
                string output = Run(server, 960, "480,959", turns.Concat(new[] { ReadToMe, Menu, "380 click 728 60", "430 click 548 67" }).ToArray());
                Assert.Contains("label \"Era uma vez uma fazenda mágica.\"", Drawn(output, 480));
                Assert.Contains(" speech 01-001-05-101 ", Drawn(output, 480));
                Assert.Equal(10, Page(output, 959));
                Assert.Contains("texture 01-001-03-023 ", Drawn(output, 959));
            }
        }

        [Fact]
        public void TheOwnVoiceIsRecordedAndUsedAsTheNarrationAlsoInAutoplay()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // Record 3 s on page 1 and use it; then the menu's thumbnails, scrolled to the last, lead to the end page, its menu and autoplay.
                string[] scroll = Enumerable.Range(0, 7).Select(i => 690 + 10 * i + " click 1253 77").ToArray();
                string output = Run(server, 1100, "460,579,610,1099", scroll.Concat(new[] { ReadToMe, Menu, "380 click 590 60", "430 click 424 66",
                    "520 click 424 66", "560 click 859 66", "600 click 300 150", "620 click 618 40", "640 click 292 60", "790 click 1230 130",
                    "850 click 290 605", "900 click 990 605" }).ToArray());
                Assert.Contains("texture 02-999-03-031 ", Drawn(output, 460));
                Assert.Contains("texture 02-999-03-033 ", Drawn(output, 579));
                Assert.Contains(" speech VoiceVolume1Page1 ", Drawn(output, 579));
                Assert.Contains(" speech VoiceVolume1Page1 at 1.", Drawn(output, 610));
                string recording = Path.Combine(UnityEngine.Application.persistentDataPath, "Resources/Sounds/VoiceVolume1Page1.wav");
                // Subtracts the 44-byte WAV header and divides by 88200 bytes per second; 264600
                // data bytes round to 3.
                Assert.Equal(3, Math.Round((new FileInfo(recording).Length - 44) / 88200.0));
                Assert.True(Page(output, 1099) > 1);
            }
        }

        [Fact]
        public void PageElementsAnimateAndTheSlidingPageMovesWithItsTip()
        {
            using (ServicesServer server = new ServicesServer())
            {
                server.Start(0);
                // Six Next taps, 45 frames apart, from 500 to 725.
                string[] turns = Enumerable.Range(0, 6).Select(i => 500 + 45 * i + Next).ToArray();
                string output = Run(server, 880, "341,350,393,440,489,500,820,879", turns.Concat(new[] { ReadToMe, "340 click 800 450",
                    "360" + Next, "450" + Next, "490 click 750 300", "830 down 900 400", "832 drag 700 400", "834 drag 400 400", "838 up 400 400" }).ToArray());
                Assert.Contains(" speech 01-001-05-300 ", Drawn(output, 341));
                // Compares the three characters after the first 01-001-03-012- in frames 341 and
                // 350, so the element's image must change between them.
                Assert.NotEqual(Drawn(output, 341).Split("01-001-03-012-")[1][..3], Drawn(output, 350).Split("01-001-03-012-")[1][..3]);
                Assert.DoesNotContain("01-001-03-014", Drawn(output, 393));
                Assert.Contains("texture 01-001-03-014 900,60 ", Drawn(output, 440));
                Assert.Contains("texture 01-001-03-015 600,150 300x300", Drawn(output, 489));
                Assert.DoesNotContain("texture 01-001-03-015 600,150 300x300", Drawn(output, 500));
                Assert.Contains("texture 01-001-02-009 0,0 ", Drawn(output, 820));
                Assert.Contains("texture 02-999-03-046-", Drawn(output, 820));
                Assert.Contains("texture 01-001-02-109 800,0 ", Drawn(output, 879));
                Assert.Contains("texture 01-001-03-021 ", Drawn(output, 879));
            }
        }

        [Fact]
        public void AnInterruptedDownloadResumesAndStartsAgainWhenTheVersionChanged()
        {
            string data = Directory.CreateTempSubdirectory().FullName;
            int package = 0;
            using (ServicesServer first = new ServicesServer())
            {
                first.Start(0);
                // The app is closed during the download.
                Run(first, data, new Narration { Dumped = line => package = int.Parse(ManagerHelper.Configuration.GetValue("CurrentPackageBook1").Value) }, 256, "255");
            }
            // Package was read at the 255 dump before the run ended at 256. Because it lies
            // between 1 and 14, package - 1 is at least 0 and can be looked for in the log.
            Assert.InRange(package, 1, 14);
            foreach (string version in new[] { "1", "0" })
            {
                using (ServicesServer server = new ServicesServer())
                {
                    StringWriter log = new StringWriter();
                    server.Log = TextWriter.Synchronized(log);
                    server.Start(0);
                    // Before the tap: the interrupted download was of that version.
                    string output = Run(server, data, new Narration { Dumped = line => ManagerHelper.Configuration.AddValues(new List<ConfigurationModel> {
                        new ConfigurationModel { Key = "VersionBook1", Value = version }, new ConfigurationModel { Key = "DownloadingBook1", Value = "1" },
                        new ConfigurationModel { Key = "CurrentPackageBook1", Value = package.ToString() } }) }, 300, "245,299");
                    // The configuration is written at the 245 dump, before OpenBook at 250, so the
                    // app finds an interrupted download of that version; both runs still end on
                    // the cover by 299.
                    Assert.Equal(0, Page(output, 299));
                    // With 1, the download resumed at the stored package: neither Texts.zip nor
                    // the package before it is fetched. With 0, it started over and both are
                    // fetched; the stored package itself is fetched in both cases.
                    Assert.Equal(version == "0", log.ToString().Contains("/Texts.zip"));
                    Assert.Equal(version == "0", log.ToString().Contains("/" + (package - 1).ToString("000") + ".unity3d"));
                    Assert.Contains("/" + package.ToString("000") + ".unity3d", log.ToString());
                }
            }
        }

        [Fact]
        public void AnInterruptedUpdateOfADownloadedBookResumesWhenTheBookIsOpenedAgain()
        {
            string data = Directory.CreateTempSubdirectory().FullName;
            using (ServicesServer server = new ServicesServer())
            {
                StringWriter log = new StringWriter();
                server.Log = TextWriter.Synchronized(log);
                server.Start(0);
                // The first run downloads the whole book into the shared data folder.
                Run(server, data, new Narration(), 300, "299");
                // Before the tap a newer version is on the server; the app is closed during its download.
                Run(server, data, new Narration { Dumped = line => ManagerHelper.Configuration.AddValue("VersionBook1", "0") }, 256, "245");
                // Clearing the log keeps only the third run's requests for the checks below.
                log.GetStringBuilder().Clear();
                Assert.Equal(0, Page(Run(server, data, new Narration(), 300, "299"), 299));
                // The update resumes with 015.unity3d and does not request Texts.zip again.
                Assert.Contains("/015.unity3d", log.ToString());
                Assert.DoesNotContain("/Texts.zip", log.ToString());
            }
        }

        [Fact]
        public void AFailedDownloadGoesBackToTheShelfAndTheNextOneFetchesEachPackageOnce()
        {
            using (ChangedBook server = new ChangedBook { Missing = "Texts.zip" })
            {
                StringWriter log = new StringWriter();
                server.Log = TextWriter.Synchronized(log);
                server.Start(0);
                // Texts.zip fails on the first request, so the error shows by 255. After the click
                // at 260 the book is opened again at 280 and reaches the cover by 339, and
                // 000.unity3d is logged only once across both tries.
                string output = Run(server, 340, "255,339", "260 click 640 500", "280 click 340 440");
                Assert.Contains("label \"" + GameConstants.DefaultErrorMessage + "\"", Drawn(output, 255));
                Assert.Equal(0, Page(output, 339));
                Assert.Equal(1, log.ToString().Split("/000.unity3d").Length - 1);
            }
            // A package that arrives cut short does not unpack: the same error, not a book without its texts.
            using (ChangedBook server = new ChangedBook { Cut = "Texts.zip" })
            {
                server.Start(0);
                Assert.Contains("label \"" + GameConstants.DefaultErrorMessage + "\"", Drawn(Run(server, 256, "255"), 255));
            }
        }

        [Fact]
        public void SubtitleBlocksKeepTheirSequenceSpacedLinesAndMilliseconds()
        {
            // SubtitleManager is used with a BookController as the current controller.
            Controller.Instance = new BookController();
            SubtitleManager manager = new SubtitleManager();
            manager.GetSubtitle("7\r\n00:00:01,900 --> 00:01:02,050\r\nOnce upon\r\na time\r\n\r\n8\r\n00:01:03,000 --> 00:01:04,000\r\nThe end\r\n\r\n");
            // Times become milliseconds (00:01:02,050 gives 62050), and a block's lines are joined
            // by a space.
            Assert.Equal(new[] { "7 Once upon a time 1900 62050", "8 The end 63000 64000" }, manager.Subs.Select(t => t.Sequence + " " + t.Text + " " + t.Start + " " + t.End));
        }
    }
}
