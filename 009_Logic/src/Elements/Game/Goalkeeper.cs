/*
 * Lets the player whose turn it is drag their goalkeeper into place within an area in front of
 * their goal. Update allows dragging only while CurrentPlayer matches this keeper's player, and a
 * click on the sprite then starts a drag. Drag centers the sprite on the pointer. Release keeps
 * the new spot if the area check passes, or otherwise snaps the keeper back to its default
 * position. Release also sets HasMoved. Reset stops dragging, and ResetPosition restores the
 * default spot.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Player = Velvetra.Game.ButtonSoccer.Logic.Scenes.Player;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class Goalkeeper : UpdateableElement
    {
        private Player _player;
        private bool _isDragging;

        private Sprite _sprite;

        private Sound _goalKeeper;

        private Vector2D _initialPosition;
        private Vector2D _goalKeeperP1Position;
        private Vector2D _goalKeeperP2Position;        
        
        /// <summary>
        /// Returns true in every case.
        /// </summary>
        public bool IsPositioned
        {
            get 
            {
                return true;
            }
        }

        public Goalkeeper(Vector2D startPositon, string resource, Player player)
        {
            this._sprite = new Sprite(resource, this);
            this._sprite.Width = 35;
            this._sprite.Height = 91;
            this._sprite.OnClick += new Sprite.ClickEvent(this._sprite_OnClick);
            // For Player1 and Player2, ResetPosition replaces this start position later in the
            // constructor, so the fixed default spots apply.
            this._sprite.CurrentPosition = startPositon;
            base.Sprites.Add(this._sprite);

            this._goalKeeperP1Position = new Vector2D(55, 354);
            this._goalKeeperP2Position = new Vector2D(1200, 354);

            this._player = player;
            // Uses the same defaults as ResetPosition. Any player value other than Player1 or
            // Player2 leaves _initialPosition unset.
            switch (this._player)
            {
                case Player.Player1:
                    this._initialPosition = new Vector2D(this._goalKeeperP1Position.X,this._goalKeeperP1Position.Y);
                    break;
                case Player.Player2:
                    this._initialPosition = new Vector2D(this._goalKeeperP2Position.X, this._goalKeeperP2Position.Y);
                    break;
            }
            base.CanDrag = true;
            this._isDragging = false;

            this.ResetPosition();

            this._goalKeeper = new Sound("03-002-05-007");
            this._goalKeeper.IsAutoLoop = false;
            this._goalKeeper.IsMusic = false;

            base.SoundEffects.Add(this._goalKeeper.Resource);
        }

        public Player CurrentPlayer
        {
            get;
            set;
        }
        

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            // CanDrag is reassigned every frame. A false set by Release or Reset therefore lasts
            // only until the next Update while this keeper's player still holds the turn.
            base.CanDrag = this.CurrentPlayer == this._player;
        }

        private void _sprite_OnClick(object sender, EventArgs e)
        {
            // A drag begins only on a click that lands on the sprite while dragging is allowed.
            // Drag and Release ignore input otherwise.
            if (base.CanDrag)
            {
                this._isDragging = true;
            }
        }

        public override void Drag(Vector2D newPosition)
        {
            base.Drag(newPosition);
            if (this._isDragging)
            {
                // Subtracting half the size puts the sprite's center under the pointer. A pointer
                // at (100, 300) puts the top-left corner about half of 35 to the left and half of
                // 91 above it.
                this._sprite.CurrentPosition.X = newPosition.X - (this._sprite.Width/2);
                this._sprite.CurrentPosition.Y = newPosition.Y - (this._sprite.Height/2);
            }
        }

        public bool HasMoved { get; set; }

        public override void Release(Vector2D position)
        {
            base.Release(position);
            if (this._isDragging)
            {
                switch (_player)
                {
                    case Player.Player1:
                        // Player 1's area starts at x 50 and is 100 wide. Vertically it starts at
                        // y 300 minus half the keeper's height and is 200 plus that half tall. The
                        // check receives the sprite position together with half its width and
                        // height.
                        if (!Statics.RectangleCompleteInRetangle(this._sprite.CurrentPosition,this._sprite.Width/2,this._sprite.Height/2, new Vector2D(50, 300 - (this._sprite.Height/2)), 100, 200 + (this._sprite.Height/2)))
                        {
                            this._sprite.CurrentPosition =new Vector2D(this._goalKeeperP1Position.X,this._goalKeeperP1Position.Y);                            
                        }
                        break;
                    case Player.Player2:
                        // Player 2's area starts at x 1165 and is 150 wide, with the same vertical
                        // bounds as player 1's.
                        if (!Statics.RectangleCompleteInRetangle(this._sprite.CurrentPosition,this._sprite.Width/2,this._sprite.Height/2, new Vector2D(1165, 300 - (this._sprite.Height/2)), 150, 200 + (this._sprite.Height/2)))
                        {
                            this._sprite.CurrentPosition = new Vector2D(this._goalKeeperP2Position.X,this._goalKeeperP2Position.Y);                            
                        }
                        break;
                    default:
                        break;
                }
                // HasMoved is set even when the keeper snapped back, and nothing in this class
                // clears it.
                this.HasMoved = true;
                base.CanDrag = false;
                this._isDragging = false;
            }
        }

        public void Reset()
        {
            // Leaves the sprite where it is and leaves HasMoved set; ResetPosition is what moves
            // the sprite.
            base.CanDrag = false;
            this._isDragging = false;
        }

        public void ResetPosition()
        {
            switch (this._player)
            {
                case Player.Player1:                    
                    this._sprite.CurrentPosition = new Vector2D(this._goalKeeperP1Position.X, this._goalKeeperP1Position.Y);
                    break;
                case Player.Player2:
                    this._sprite.CurrentPosition = new Vector2D(this._goalKeeperP2Position.X, this._goalKeeperP2Position.Y);
                    break;
                default:                   
                    break;
            }
        }

        public void PlaySound()
        {
            ManagerHelper.Audio.Play(new Sound(this._goalKeeper.Resource));
        }
    }
}
