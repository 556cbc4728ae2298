/*
 * Holds one sprite that starts hidden, at a fixed spot on the Layer4 depth. Callers show or hide
 * it through IsVisible.
 */
using Velvetra.Game.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    internal class TurnMessage : Element
    {
        #region Attributes

        private Sprite _sprite;
        /// <summary>
        /// No backing field: the sprite's own flag is the only state.
        /// </summary>
        public bool IsVisible
        {
            get { return this._sprite.IsVisible; }
            set { this._sprite.IsVisible = value; }
        }

        #endregion

        public TurnMessage(string resource)
        {
            this._sprite = new Sprite(resource, this);
            this.CurrentPosition = new Vector2D(590, 755+20, (int)PriorityDepth.Layer4);
            this._sprite.Width = 53; 
            this._sprite.Height = 14;
            _sprite.IsVisible = false;
            this.Sprites.Add(_sprite);
        }
    }
}
