/*
 * Holds one hidden 458x61 image chosen by the player string. Once something sets Visible, Update
 * counts seconds, and after more than 4 it switches to a new GameScene built from the static
 * ISSINGLEPLAYER flag.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.HeadsOrTails
{
    public class WinnerMessage : UpdateableElement
    {
        private Sprite _sprite;
        private double _time;
        
        public bool Visible
        {
            get { return _sprite.IsVisible; }
            set { _sprite.IsVisible = value; }
        }

        public WinnerMessage(string player)
        {
            // Only the exact string "player1" picks the first image; any other non-null string
            // picks the second.
            if (player.Equals("player1"))
            {
                _sprite = new Sprite("03-002-03-160", this);
            }
            else
            {
                _sprite = new Sprite("03-002-03-161", this);

            }
            _sprite.Width = 458;
            _sprite.Height = 61;
            _sprite.IsVisible = false;
            // Centred horizontally at x = (DefaultGameWidth - 458) / 2, at a fixed y of 620.
            _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - _sprite.Width) / 2, 620);
            
            Sprites.Add(_sprite);
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // The timer runs only while the sprite is shown, so hiding it pauses the count without
            // resetting it.
            if (_sprite.IsVisible)
            {
                _time += elapsed.TotalSeconds;

                if (_time > 4)
                {
                    Controller.Instance.ChangeScene(new Scenes.GameScene(ButtonSoccerConstants.ISSINGLEPLAYER));
                }
            }
        }
    }
}
