/*
 * Shows a modal message. Show builds the box, adds it to the active scene's elements and makes it
 * the ModalElement, so it alone receives input. Clicking OK removes the box, clears the modal and
 * calls the handler with Close and Ok both set to true.
 */
using System;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// A modal message with an OK button over the active scene; OK closes it and calls the handler.
    /// </summary>
    public class MessageBox : Element
    {
        private readonly EventHandler<MessageBoxArgs> _onClose;

        private MessageBox(string message, EventHandler<MessageBoxArgs> onClose)
        {
            _onClose = onClose;
            Name = "MessageBox";
            var z = PriorityHelper.BackgroundNoScrollPriority;
            // This full-screen image sits at z 32, below the message label at z 39 and the OK
            // button at z 40.
            Sprites.Add(new Sprite("03-999-03-001", this)
            {
                Width = GameConstants.DefaultGameWidth,
                Height = GameConstants.DefaultGameHeight,
                CurrentPosition = new Vector2D(0, 0, z + 2)
            });
            // The message label spans the full width and is 200 high, with its top 160 above the
            // vertical centre.
            Sprites.Add(Label(message, 0, GameConstants.DefaultGameHeight / 2 - 160, GameConstants.DefaultGameWidth, 200, z + 9));
            // The 326x93 OK button is centred horizontally (x = width / 2 - 163), with its top 60
            // below the centre.
            var ok = Label("OK", GameConstants.DefaultGameWidth / 2 - 163, GameConstants.DefaultGameHeight / 2 + 60, 326, 93, z + 10);
            ok.OnClick += Ok_OnClick;
            Sprites.Add(ok);
        }

        private Sprite Label(string text, double x, double y, double width, double height, double z)
        {
            return new Sprite(null, this)
            {
                Type = SpriteType.Label,
                Text = text,
                TextAlignment = TextAligment.Center,
                FontType = "Segoe UI.ttf",
                FontSize = 38,
                FontColor = "#ffffff",
                Width = width,
                Height = height,
                CurrentPosition = new Vector2D(x, y, z)
            };
        }

        public static void Show(string message, EventHandler<MessageBoxArgs> onClose)
        {
            var messageBox = new MessageBox(message, onClose);
            Controller.Instance.ActiveScene.Elements.Add(messageBox);
            Controller.Instance.ActiveScene.ModalElement = messageBox;
        }

        private void Ok_OnClick(object sender, EventArgs e)
        {
            // The box is removed and the modal cleared before the handler runs, so the handler can
            // show another box that then becomes modal.
            Controller.Instance.ActiveScene.Elements.Remove(this);
            Controller.Instance.ActiveScene.ModalElement = null;
            if (_onClose != null)
            {
                _onClose(this, new MessageBoxArgs { Close = true, Ok = true });
            }
        }
    }
}
