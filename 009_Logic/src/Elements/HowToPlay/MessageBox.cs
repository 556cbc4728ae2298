/*
 * A dialog made of a box image, a centred text label and a button sprite. Clicking the button sets
 * Visible to false, and each Update copies Visible onto all three sprites, so the whole box hides
 * on the next frame.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HowToPlay
{
    public class MessageBox : UpdateableElement
    {
        private Sprite _button;
        private Sprite _box;
        private Sprite _text;

        private Vector2D _textPosition;
        private Vector2D _buttonPosition;
        private Vector2D _boxPosition;

        public string Text { get { return _text.Text; } set { _text.Text = value; } }
        public bool Visible { get; set; }

        public MessageBox()
        {
            // Layering: the box sits at Z 11, and the label and button sit above it at Z 12.
            _box = new Sprite("03-002-03-172", this);
            _box.Width = 612;
            _box.Height = 123;
            _boxPosition = new Vector2D(320, 110);
            _box.CurrentPosition = new Vector2D(_boxPosition.X, _boxPosition.Y, 11);
            Sprites.Add(_box);

            _text = new Sprite("", this);
            // The label has no image; its resource list is cleared and its type is set to Label.
            _text.Resources.Clear();
            _text.Type = SpriteType.Label;
            _text.Width = 585;
            _text.Height = 123;
            _textPosition = new Vector2D(ButtonSoccerConstants.FIELD_WIDTH / 2 - 250, 114);
            
            // The label's Y comes from the box (110 + 10 = 120), not from _textPosition's 114; its
            // X is FIELD_WIDTH / 2 - 250.
            _text.CurrentPosition = new Vector2D(_textPosition.X, _boxPosition.Y + 10, 12);            
            _text.TextAlignment = TextAligment.Center;
            _text.IsVisible = true;

            _text.Text = Text;
            _text.FontSize = 24;
            _text.FontType = "Helvetica.ttf";
            _text.Name += "labelHowToPlay";
            _text.FontColor = "#FFFFFF";
            Sprites.Add(_text);

            _button = new Sprite("03-002-03-173", this);
            _button.Width = 136;
            _button.Height = 48;

            _buttonPosition = new Vector2D(569, 237);
            _button.CurrentPosition = new Vector2D(_buttonPosition.X, _buttonPosition.Y, 12);

            // The button's own click event, not this element's Click override, is what hides the
            // box.
            _button.OnClick += new Sprite.ClickEvent(button_OnClick);
            Sprites.Add(_button);

            // The text starts empty; set Text or call ChangeText before showing the box.
            Text = "";
            Visible = true;
        }

        public void button_OnClick(object sender, EventArgs e)
        {
            Visible = false;           
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
        }
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            _box.IsVisible = Visible;
            _button.IsVisible = Visible;
            _text.IsVisible = Visible;
        }

        /// <summary>
        /// Same effect as setting Text.
        /// </summary>
        public void ChangeText(string text)
        {
            _text.Text = text;
        }
    }
}
