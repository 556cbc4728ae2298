/*
 * Draws one 280 by 53 sprite and, on each update, moves it to one of two fixed spots chosen by
 * CurrentPlayer, so the message appears on Player1's side or on Player2's side; IsVisible reads
 * and writes the sprite's own visibility.
 */
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Player = Velvetra.Game.ButtonSoccer.Logic.Scenes.Player;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using System;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class PositionMessage : UpdateableElement
    {
        private readonly Sprite _sprite;

        private Vector2D _positionMessageP1;
        private Vector2D _positionMessageP2;

        public Player CurrentPlayer { get; set; }


        public PositionMessage()
            : base()
        {
            _positionMessageP1 = new Vector2D(100, 640);
            _positionMessageP2 = new Vector2D(900, 640);

            _sprite = new Sprite("03-002-03-006", this);

            _sprite.Width = 280;
            _sprite.Height = 53;

            Sprites.Add(_sprite);

        }

        public override void Update(TimeSpan elapsed)
        {
            // Any other CurrentPlayer value leaves the sprite wherever it was last placed; a new
            // Vector2D is built each time rather than handing over the stored field.
            switch (CurrentPlayer)
            {
                case Player.Player1:
                    _sprite.CurrentPosition = new Vector2D(_positionMessageP1.X, _positionMessageP1.Y);
                    break;
                case Player.Player2:
                    _sprite.CurrentPosition = new Vector2D(_positionMessageP2.X, _positionMessageP2.Y);
                    break;

                default:
                    break;
            }
            base.Update(elapsed);
        }

        public bool IsVisible { get { return _sprite.IsVisible; } set { _sprite.IsVisible = value; } }

    }
}
