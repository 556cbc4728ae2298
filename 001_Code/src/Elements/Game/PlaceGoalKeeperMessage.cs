/*
 * Holds a hidden instruction banner telling the player to place the goalkeeper. It is centred
 * horizontally near the top of the screen and shown or hidden through Visible.
 */
#region Using Directives

using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    class PlaceGoalKeeperMessage : Element
    {
        #region [ Fields ]
        private Sprite _sprite;
        #endregion

        #region [ Public properties ]

        public bool Visible
        {
            get
            {
                return _sprite.IsVisible;
            }
            set
            {
                _sprite.IsVisible = value;
            }
        }
        #endregion

        public PlaceGoalKeeperMessage()
            : base()
        {
            // Half of the 562 px sprite width is 281, so subtracting it from the screen centre
            // centres the banner. It sits at Y 100 and depth 4.
            CurrentPosition = new Vector2D(GameConstants.DefaultGameWidth / 2 - 281, 100, 4);
            _sprite = new Sprite("03-002-03-003", this);
            _sprite.Width = 562;
            _sprite.Height = 60;
            _sprite.IsVisible = false;
            Sprites.Add(_sprite);
        }
    }
}
