/*
 * Shows a ranking panel and lets only one score-service call run at a time. Show and Submit both
 * go through Begin, which sets the busy flag, and then subscribe handlers and start an async
 * retrieve or submit. The reply handlers pass the returned items to List. Both the success and the
 * error path end in End, which unsubscribes, clears the flag and sends any score that queued up in
 * the meantime. Close also unsubscribes, then leaves the scene and raises OnScoreClose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Services;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// The ranking (1280x800 layout): the first ten and the user's own row, in bold. Submit sends the logged-in
    /// user's score and lists the ranking of the reply. One service call at a time: a score given meanwhile waits.
    /// </summary>
    public class ScoreManager : UpdateableElement
    {
        public delegate void ScoreClosed(object sender, EventArgs e);

        public event ScoreClosed OnScoreClose;

        /// <summary>
        /// The constructor makes Rows + 1 labels, so the user's own entry can sit in an eleventh
        /// row below the leaders.
        /// </summary>
        private const int Rows = 10;
        private readonly bool _canClickBack;
        private readonly List<Sprite> _rows = new List<Sprite>();
        private readonly Sprite _message;
        /// <summary>
        /// Holds a score given while a call runs; a second Submit in that time overwrites it, so
        /// only the latest one waits.
        /// </summary>
        private int? _score;
        private bool _busy;

        /// <param name="canClickBack">Whether the back key closes the ranking (scenes that handle it themselves pass false).</param>
        public ScoreManager(bool canClickBack)
        {
            _canClickBack = canClickBack;
            Name = "ScoreManager";
            IsVisible = false;
            LoginManager.AddSprite(this, "ScoreBackground", SpriteType.Image, "03-999-03-001", null, 0, 0, 1280, 800);
            LoginManager.AddSprite(this, "ScoreTitle", SpriteType.Label, null, "Ranking", 340, 40, 600, 60);
            // Rows i = 1..11 sit 52 px apart at y = 60 + 52i, which spans 112 to 632 and stays
            // above the message line at 690.
            for (var i = 1; i <= Rows + 1; i++)
            {
                _rows.Add(LoginManager.AddSprite(this, "ScoreRow" + i, SpriteType.Label, null, null, 290, 60 + i * 52, 700, 48));
            }
            _message = LoginManager.AddSprite(this, "ScoreMessage", SpriteType.Label, null, null, 240, 690, 800, 50);
            LoginManager.AddSprite(this, "ScoreClose", SpriteType.Label, null, "Close", 1100, 40, 140, 60).OnClick += (s, e) => Close();
        }

        /// <summary>
        /// Shows the ranking, fetched anew unless a call runs.
        /// </summary>
        public void Show()
        {
            IsVisible = true;
            // While a call already runs, the panel only becomes visible, and that call's reply
            // fills the rows.
            if (Begin())
            {
                var user = ManagerHelper.VelvetraID.CurrentUser;
                // Handlers are added for each call and removed in StopListening, so each reply is
                // handled once.
                ManagerHelper.VelvetraScore.OnRetrieveScoreCompleted += VelvetraScore_OnRetrieveScoreCompleted;
                ManagerHelper.VelvetraScore.OnRetrieveScoreError += VelvetraScore_OnError;
                // With nobody logged in an empty key is sent, and List then marks no row as the
                // user's.
                ManagerHelper.VelvetraScore.RetrieveScoreAsync(new RetrieveScoreRequest { VelvetraIDKey = user != null ? user.VelvetraIDKey : string.Empty });
            }
        }

        /// <summary>
        /// Submits the logged-in user's score (with nobody logged in it only lists the ranking).
        /// </summary>
        public void Submit(int score)
        {
            var user = ManagerHelper.VelvetraID.CurrentUser;
            // Without a user the score is dropped and only the ranking is fetched.
            if (user == null)
            {
                Show();
                return;
            }
            if (!Begin())
            {
                _score = score;
                return;
            }
            ManagerHelper.VelvetraScore.OnSubmitScoreCompleted += VelvetraScore_OnSubmitScoreCompleted;
            ManagerHelper.VelvetraScore.OnSubmitScoreError += VelvetraScore_OnError;
            ManagerHelper.VelvetraScore.SubmitScoreAsync(new SubmitScoreRequest { VelvetraID = user.VelvetraIDKey, AuthToken = user.AuthToken, Score = score });
        }

        public override void WarnBackButtonPressed()
        {
            if (_canClickBack)
            {
                Close();
            }
        }

        /// <summary>
        /// Returns false with no side effects while busy; otherwise it takes the slot and shows the
        /// wait text.
        /// </summary>
        private bool Begin()
        {
            if (_busy)
            {
                return false;
            }
            _busy = true;
            _message.Text = "Please wait...";
            return true;
        }

        private void Close()
        {
            // Unsubscribing first means a reply that arrives after closing updates nothing;
            // clearing _busy lets the next Show fetch again.
            StopListening();
            _busy = false;
            LoginManager.Leave(this);
            if (OnScoreClose != null)
            {
                OnScoreClose(this, EventArgs.Empty);
            }
        }

        private void StopListening()
        {
            // Removes the retrieve and submit handlers whichever call ran; VelvetraScore_OnError
            // serves both error events.
            var score = ManagerHelper.VelvetraScore;
            score.OnRetrieveScoreCompleted -= VelvetraScore_OnRetrieveScoreCompleted;
            score.OnRetrieveScoreError -= VelvetraScore_OnError;
            score.OnSubmitScoreCompleted -= VelvetraScore_OnSubmitScoreCompleted;
            score.OnSubmitScoreError -= VelvetraScore_OnError;
        }

        /// <summary>
        /// The call is over: shows its message, then submits a score that waited.
        /// </summary>
        private void End(string message)
        {
            StopListening();
            _busy = false;
            _message.Text = message;
            // Resubmitting runs Begin again, which replaces the message just set with the wait
            // text.
            if (_score.HasValue)
            {
                var score = _score.Value;
                _score = null;
                Submit(score);
            }
        }

        private void List(List<ScoreItem> items)
        {
            var user = ManagerHelper.VelvetraID.CurrentUser;
            // own is the list's own object, so Contains below finds it when it is among the top
            // ten.
            var own = user == null ? null : items.FirstOrDefault(i => i.VelvetraIdKey == user.VelvetraIDKey);
            var shown = items.Take(Rows).ToList();
            // Example: 25 items with the user 17th give the ten leaders plus the user as row
            // eleven. With the user 4th, shown stays at ten and row eleven is cleared.
            if (own != null && !shown.Contains(own))
            {
                shown.Add(own);
            }
            for (var i = 0; i < _rows.Count; i++)
            {
                _rows[i].Text = i < shown.Count ? shown[i].Position + ". " + shown[i].Username + "   " + shown[i].Score : null;
                // Only the user's row is bold; clearing the weight stops an earlier bold row from
                // lingering.
                _rows[i].FontWeight = i < shown.Count && shown[i] == own ? FontWeight.Bold : FontWeight.Normal;
            }
            // A null message clears the wait text; an empty list leaves every row blank and says
            // so.
            End(items.Count == 0 ? "No scores yet" : null);
        }

        private void VelvetraScore_OnRetrieveScoreCompleted(object sender, RetrieveScoreArgs e)
        {
            List(e.Items);
        }

        private void VelvetraScore_OnSubmitScoreCompleted(object sender, SubmitScoreArgs e)
        {
            List(e.Items);
        }

        /// <summary>
        /// A refusal (ScoreReturnCode set) shows the server's message, a network error the engine's.
        /// </summary>
        private void VelvetraScore_OnError(object sender, EventArgs e)
        {
            // Only SubmitScoreArgs carry a return code; other args, or a code of 0, fall back to
            // the default message.
            var refused = e as SubmitScoreArgs;
            End(refused != null && refused.ScoreReturnCode != 0 ? refused.Message : GameConstants.DefaultErrorMessage);
        }
    }
}
