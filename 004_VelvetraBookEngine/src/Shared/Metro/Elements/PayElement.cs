/*
 * Shows a payment overlay. Show makes a full-screen background and a close button visible, then
 * opens a browser at a payment page whose query carries the auth token, product key, book id and
 * user id. Clicking close raises OnActionCompleted, and Hide turns the overlay off again.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Metro.Elements
{
    public class PayElement : Element
    {
        public delegate void ActionCompleted(object sender, EventArgs e);

        /// <summary>
        /// Event called when the pay screen is closed
        /// </summary>
        public event ActionCompleted OnActionCompleted
        {
            // The event is backed by a private delegate, so the close handler can check for
            // subscribers and invoke it directly.
            add { _onActionCompleted += value; }
            remove { _onActionCompleted -= value; }
        }

        private ActionCompleted _onActionCompleted;

        /// <summary>
        /// Sprite background
        /// </summary>
        private Sprite _background;
        /// <summary>
        /// Sprite close button
        /// </summary>
        private Sprite _close;
        private Controller _controller;


        public PayElement()
        {
            _background = new Sprite("03-999-03-001", this)
            {
                Width = GameConstants.DefaultGameWidth,
                Height = GameConstants.DefaultGameHeight,
                CurrentPosition = new Vector2D(0, 0, 22),
                IsVisible = false
            };
            Sprites.Add(_background);
            // Placed 250 to the right of the horizontal center and 88 down, at depth 23 against
            // the background's 22.
            _close = new Sprite("03-999-03-032", this)
                         {
                             Width = 93,
                             Height = 30,
                             CurrentPosition = new Vector2D(
                                 (GameConstants.DefaultGameWidth/2 +250),
                                 88, 23),
                             IsVisible = false
                         };
            _close.OnClick += _close_OnClick;
            Sprites.Add(_close);
            _controller = Controller.Instance;


        }

        void _close_OnClick(object sender, EventArgs e)
        {
            // A subscriber is required: with none, clicking close throws. Clicking close only
            // raises the event and does not call Hide itself.
            if (_onActionCompleted != null)
            {
                _onActionCompleted(this, e);
                return;
            }
            throw new Exception("On Action Deve ser Registrado");
        }

        public void Show(string authToken, string velvetraId, string bookId)
        {


            _background.IsVisible = true;
            _close.IsVisible = true;

            // Each value is percent-escaped so characters such as & or spaces cannot split the
            // query; "a b&c" becomes "a%20b%26c".
            var address = "http://pay.store.example?AuthToken=" + EscapeQueryValue(authToken) +
                          "&Productid=" + EscapeQueryValue(EvritroConstants.ProductKey) +
                          "&ItemId=" + EscapeQueryValue(bookId) +
                          "&VelvetraId=" + EscapeQueryValue(velvetraId);
            // Constructing the Uri throws UriFormatException for a malformed address, before the
            // browser is opened.
            var uri = new Uri(address);
            _controller.GamePage.OpenBrowser(address);
        }

        private static string EscapeQueryValue(object value)
        {
            // Convert.ToString turns null into an empty string, so a missing value yields an empty
            // parameter rather than an exception.
            return Uri.EscapeDataString(Convert.ToString(value) ?? string.Empty);
        }

        private void _paymentController_OnGetResponseCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Hide PayElement screen
        /// </summary>
        public void Hide()
        {
            _background.IsVisible = false;
            _close.IsVisible = false;
        }
    }
}
