/*
 * Lets the player whose turn it is drag their goalkeeper to a new spot in front of their own goal.
 * Update allows dragging only when CurrentPlayer matches the keeper's owner. A click on the sprite
 * starts a drag, and Drag keeps the sprite centered under the pointer. Release either accepts the
 * spot or snaps the keeper back to its default place, then sets HasMoved. Player 1's keeper sits
 * 20 px from the left edge and player 2's 20 px from the right.
 */
#region

using System;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Input;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Sprite = Velvetra.Game.Engine.Shared.Sprite;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Goalkeeper : UpdateableElement
    {
        private bool _isDragging;
        private Sprite _sprite;
        private Vector2D _initialPosition;
        private Player _player;
        public bool IsPositioned
        {
            get
            {
                return true;
            }
        }
     
       private Sound _goalKeeper;
       private Vector2D _goalKeeperP1Position;
       private Vector2D _goalKeeperP2Position;
       public Goalkeeper(Vector2D startPositon, string resource, Player player)
        {
            _sprite = new Sprite(resource, this);
            _sprite.Width = 35;
            _sprite.Height = 91;
          
            _sprite.OnClick +=new Sprite.ClickEvent(_sprite_OnClick);
            _sprite.CurrentPosition = startPositon;
            Sprites.Add(_sprite);
            // The final 50 by 76 px size is the one the default positions and the drag math use;
            // the earlier 35 by 91 px does not last.
            _sprite.Width = 50;
            _sprite.Height = 76;
           
           // Both default spots are vertically centered and then moved 10 px down, giving y =
           // DefaultGameHeight / 2 - 38 + 10.
           _goalKeeperP1Position = new Vector2D(20, (GameConstants.DefaultGameHeight/2 - _sprite.Height/2) + 10);
           _goalKeeperP2Position = new Vector2D(GameConstants.DefaultGameWidth-_sprite.Width-20, (GameConstants.DefaultGameHeight/2 - _sprite.Height/2) + 10);
           
            _player = player;
            switch (_player)
            {
                case Player.Player1:
                    _initialPosition = new Vector2D(_goalKeeperP1Position.X, _goalKeeperP1Position.Y);
                    break;
                case Player.Player2:
                    _initialPosition = new Vector2D(_goalKeeperP2Position.X, _goalKeeperP2Position.Y);
                    break;
            }
           
            CanDrag = true;
            _isDragging = false;
            // Moves the sprite to the owner's default spot, so the startPosition given to the
            // constructor is replaced right away.
            ResetPosition();
            _goalKeeper = new Sound("03-002-05-007");
            _goalKeeper.IsAutoLoop = false;
            _goalKeeper.IsMusic = false;
            SoundEffects.Add(_goalKeeper.Resource);
        }

        public Player CurrentPlayer { get; set; }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // Recomputed every frame, so the false set by Release or Reset lasts only until the
            // next Update while this player still has the turn.
            CanDrag = (CurrentPlayer == _player);

        }
 
        private void _sprite_OnClick(object sender, EventArgs e)
        {
            if (CanDrag)
            {
                _isDragging = true;
            }
        }

        public override void Drag(Vector2D newPosition)
        {
            base.Drag(newPosition);
            if (_isDragging)
            {
                // Subtracting half the size centers the 50 by 76 px sprite on the pointer.
                _sprite.CurrentPosition.X = newPosition.X - _sprite.Width / 2;
                _sprite.CurrentPosition.Y = newPosition.Y - (_sprite.Height / 2);
            }
        }

        public bool HasMoved { get; set; }

        public override void Release(Vector2D position)
        {
            base.Release(position);
            if (_isDragging)
            {
                switch (_player)
                {
                    case Player.Player1:
                        // Player 1's allowed box starts at x 20 and spans 60 px; player 2's starts
                        // at x 860. Its top is 230 minus half the height (192) and its height is
                        // 220 plus half the height (258). Any drop that fails the check snaps back
                        // to the default spot.
                        if (!Statics.RectangleCompleteInRetangle(_sprite.CurrentPosition, _sprite.Width / 2, _sprite.Height / 2, new Vector2D(20, 230 - _sprite.Height / 2), 60, 220 + _sprite.Height / 2))
                        {
                            _sprite.CurrentPosition = new Vector2D(_goalKeeperP1Position.X, _goalKeeperP1Position.Y);
                        }

                        break;
                    case Player.Player2:
                        if (!Statics.RectangleCompleteInRetangle(_sprite.CurrentPosition, _sprite.Width / 2, _sprite.Height / 2, new Vector2D(860, 230 - _sprite.Height / 2), 60,220 + _sprite.Height / 2))
                        {
                            _sprite.CurrentPosition = new Vector2D(_goalKeeperP2Position.X, _goalKeeperP2Position.Y);
                        }
                        break;
                }
                HasMoved = true;
                CanDrag = false;
                _isDragging = false;
            }
        } 

        /// <summary>
        /// Stops any drag without moving the sprite or clearing HasMoved.
        /// </summary>
        public void Reset()
        {
            CanDrag = false;
            _isDragging = false;
        }
        
        public void ResetPosition()
        {
            switch (_player)
            {
                case Player.Player1:
                    _sprite.CurrentPosition = new Vector2D(_goalKeeperP1Position.X, _goalKeeperP1Position.Y);
                    break;
                case Player.Player2:
                    _sprite.CurrentPosition = new Vector2D(_goalKeeperP2Position.X, _goalKeeperP2Position.Y);
                    break;
            }
        }

        public void PlaySound()
        {
            Velvetra.Device.Engine.ManagerHelper.Audio.Play(new Sound(_goalKeeper.Resource));
        }
    }

}
