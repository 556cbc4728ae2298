/*
 * Parses SubRip-style subtitle text into Subtitle records and picks out the ones that belong to
 * the current page. Construction, and each parameterless GetSubtitle call, start an asynchronous
 * file load for the active page container's chapter. The completion handler decodes the bytes as
 * UTF-8, and ReadSubs then fills Subs. SeparateCurrentSubs copies into CurrentSubs the entries
 * whose sequence numbers fall in the page's range.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Velvetra.Book.Engine.Shared;
using System.Text.RegularExpressions;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine.IO;
using Velvetra.Game.Engine.Shared;

namespace Velvetra.Book.Engine.Unity
{
    /// <summary>
    /// Class used for loading and displaying the page subtitles
    /// </summary>
    public class SubtitleManager
    {
        /// <summary>
        /// One match per block: a sequence number, start and end times in hh:mm:ss,mmm form, and
        /// text taken lazily up to the first blank line or the end of input.
        /// </summary>
        private static Regex unit = new Regex(@"(?<sequence>\d+)\r?\n(?<start>\d{2}\:\d{2}\:\d{2},\d{3}) --\> (?<end>\d{2}\:\d{2}\:\d{2},\d{3})\r?\n(?<text>[\s\S]*?(\r?\n\r?\n|$))", RegexOptions.ECMAScript);


        public List<Subtitle> Subs { get; set; }

        public List<Subtitle> CurrentSubs { get; set; }

        private string _currentSubtitle;

        public SubtitleManager()
        {
            Subs = new List<Subtitle>();

            LoadNewSub();                   
        }

		private void LoadNewSub()
		{
            // Nothing loads unless a page container is active.
            if (Controller.Instance.ActiveScene is PageContainerScene)
            {
                var container = (PageContainerScene)Controller.Instance.ActiveScene;
                var sub = GlobalizationManager.GetLocalizedSub();

                // The handler subscribes before the load starts and removes itself in the
                // completion callback.
                Device.Engine.ManagerHelper.File.OnLoadFileCompleted += File_OnLoadFileCompleted;
                Device.Engine.ManagerHelper.File.LoadAsync(container.Chapter + "/" + sub);
            }
		}

		private void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
		{
			Device.Engine.ManagerHelper.File.OnLoadFileCompleted -= File_OnLoadFileCompleted;

			_currentSubtitle = System.Text.Encoding.UTF8.GetString(e.FileStream);
			ReadSubs();
		}

        public void GetSubtitle()
        {            
		    LoadNewSub();
        }

        /// <summary>
        /// Synchronous path for subtitle text already in memory.
        /// </summary>
        public void GetSubtitle(string textAsset)
        {
            _currentSubtitle = textAsset;
            ReadSubs();
        }

        private void ReadSubs()
        {
            if (string.IsNullOrEmpty(_currentSubtitle))
                return;

            var text = _currentSubtitle;

            // Previous entries are cleared only when there is text to parse.
            Subs.Clear();

            // captura bloco a bloco: sequencia, depois inicio, fim e finalmente o texto
            foreach (Match match in unit.Matches(text))
            {
               // Text is trimmed and its line breaks joined with spaces; a time such as
               // "00:01:02,500" becomes "00:01:02.500" for TimeSpan.Parse, giving 62500 ms.
               Subs.Add(new Subtitle
               {
                  Sequence = Convert.ToInt32(match.Groups["sequence"].Value),
                  Text = match.Groups["text"].Value.Trim().Replace("\r", "").Replace("\n", " "),
                  Start = (int)TimeSpan.Parse(match.Groups["start"].Value.Replace(",", ".")).TotalMilliseconds,
                  End = (int) TimeSpan.Parse(match.Groups["end"].Value.Replace(",", ".")).TotalMilliseconds
               });
            }
        }

        public void SeparateCurrentSubs(PageContainerScene page)
        {
            var bookController = (BookController)Controller.Instance;
            var sequence = page.GetSubs();

            if (sequence != null)
            {
                // Inclusive range on Sequence; when GetSubs returns null, CurrentSubs keeps its
                // previous value.
                CurrentSubs = Subs.Where(c => c.Sequence >= sequence.Start && c.Sequence <= sequence.End).ToList();
            }
        }
    }
}
