/*
 * Shows a full-width horizontal bar from a caller-supplied image at a caller-supplied height. Its
 * visibility can be toggled through Visible.
 */
#region Using Directives

using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

#endregion

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class GrayBar : Element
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

        /// <summary>
        /// The caller's X is ignored. X is forced to 0 so the bar always starts at the left edge,
        /// and the width is set to the full game width with a fixed height of 78.
        /// </summary>
        public GrayBar(Vector2D startPosition, string resource)
        {
            _sprite = new Sprite(resource, this);
            _sprite.Width = 640;
            startPosition.X = 0;
            _sprite.Width = GameConstants.DefaultGameWidth;
            _sprite.Height = 78;
            CurrentPosition = startPosition;
            Sprites.Add(_sprite);
        }
    }
}
