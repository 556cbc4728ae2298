/*
 * Shows a text label over a box image, with a button below them. Clicking the button sets Visible
 * to false. Update copies Visible onto all three sprites, so showing or hiding takes effect on the
 * next Update. Text and ChangeText both write the label sprite directly.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared.Gestures;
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

        /// <summary>
        /// The text and button sit at Z 12, above the box at Z 11. The button and box X values
        /// centre them on DefaultGameWidth by subtracting half their own width. The label X is
        /// instead offset from half of FIELD_WIDTH.
        /// </summary>
        public MessageBox()
        {
            _text = new Sprite("", this);
            // The sprite is built from an empty resource, and that resource is cleared before the
            // sprite becomes a text sprite.
            _text.Resources.Clear();
            _text.Type = SpriteType.Text;
            _text.Width = 585;
            _text.Height = 200;
            _textPosition = new Vector2D(ButtonSoccerConstants.FIELD_WIDTH / 2d - 265 , 114);
            _text.CurrentPosition = new Vector2D(_textPosition.X , _textPosition.Y , 12);
            _text.TextAlignment = TextAligment.Center;
            _text.IsVisible = true;
            _text.Text = Text;
            _text.FontSize = 20;
            _text.FontType = "Helvetica.ttf";
            _text.Name += "labelHowToPlay";
            _text.FontColor = "#FFFFFF";
            base.Sprites.Add(_text);


            _button = new Sprite("03-002-03-173", this);
            _button.Width = 136;
            _button.Height = 48;

            _buttonPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - _button.Width / 2, 237);
            _button.CurrentPosition = new Vector2D(_buttonPosition.X, _buttonPosition.Y, 12);
            _button.OnClick += button_OnClick;
            base.Sprites.Add(_button);

            _box = new Sprite("03-002-03-172", this);
            _box.Width = 612;
            _box.Height = 123;

            _boxPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - _box.Width / 2, 110);
            _box.CurrentPosition = new Vector2D(_boxPosition.X, _boxPosition.Y, 11);
            base.Sprites.Add(_box);

            // The label starts empty and shown, and is filled later through Text or ChangeText.
            Text = "";
            Visible = true;

        }

        public void button_OnClick(object sender, EventArgs e)
        {
            this.Visible = false;
        }

        public override void Click(Vector2D position)
        {
            base.Click(position);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            this._box.IsVisible = this.Visible;
            this._button.IsVisible = this.Visible;
            this._text.IsVisible = this.Visible;
        }

        public void ChangeText(string text)
        {
            _text.Text = text;
        }

    }
}
