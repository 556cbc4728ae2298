/*
 * Places a team shield and its shadow in a bottom corner of the screen, partly off the edge. The
 * corner depends on whether side is exactly "Left"; any other string counts as right. While
 * IsSelected is true, Update hides the shadow and pulls the shield further into view. While it is
 * false, the shield returns to its constructor position and the shadow shows again.
 */
using System;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
    public class ShieldTeam : UpdateableElement
    {
        public bool IsSelected { get; set; }
        public bool Select { get; set; }

        private Sprite _sprite;
        private Sprite _shadow;
        private Vector2D _InitialPos;

        private string _side;
        private double shieldPositionLeftX;
        private double shieldPositionLeftY;
        private double shieldPositionRightX;
        private double shieldPositionRightY;



        public ShieldTeam(string resource, string side)
        {
            this._side = side;
            _sprite = new Sprite(resource, this);
            _shadow = new Sprite("03-002-03-120", this);
            Width = 160;
            Height = 160;



           // With the 160 pixel size, the top-left is at X -80 on the left or DefaultGameWidth -
           // 80 on the right, and at Y DefaultGameHeight - 80, so only a quarter of the shield is
           // on screen.
           shieldPositionLeftX = -Width / 2;
           shieldPositionLeftY = GameConstants.DefaultGameHeight - (Height / 2);
           shieldPositionRightX = GameConstants.DefaultGameWidth - Width/2 ;
            shieldPositionRightY = GameConstants.DefaultGameHeight - (Height / 2);

            if (side.Equals("Left"))
            {
                _sprite.CurrentPosition = new Vector2D(shieldPositionLeftX ,
                                                       shieldPositionLeftY , 3);
                // The shadow shares the shield's X and Y; Z 4 against the shield's 3 fixes their
                // drawing order.
                _shadow.CurrentPosition = new Vector2D(shieldPositionLeftX, shieldPositionLeftY , 4);
            }
            else
            {
                _sprite.CurrentPosition = new Vector2D(shieldPositionRightX, shieldPositionRightY, 3);
                _shadow.CurrentPosition = new Vector2D(shieldPositionRightX , shieldPositionRightY, 4);
            }
            _InitialPos = _sprite.CurrentPosition;
            Sprites.Add(_sprite);
            Sprites.Add(_shadow);

        }


        public override void Update(TimeSpan elapsed)
        {

            if (IsSelected)
            {
                double differenceLeft = 0;
                double differenceRight = 48;
                _shadow.IsVisible = false;
                if (_side.Equals("Left"))
                {
                    _sprite.CurrentPosition = new Vector2D((-Width / 2) + differenceLeft ,
                                                           GameConstants.DefaultGameHeight - 114 , 3);
                }
                else
                {
                    // The right-hand X works out to DefaultGameWidth - 134 + 48, i.e.
                    // DefaultGameWidth - 86; both sides rise to Y DefaultGameHeight - 114.
                    _sprite.CurrentPosition = new Vector2D((GameConstants.DefaultGameWidth - 114 - 20) + differenceRight,
                                                           GameConstants.DefaultGameHeight - 114, 3);
                }
            }
            else
            {
                _sprite.CurrentPosition = _InitialPos;
                _shadow.IsVisible = true;
            }
        }


    }
}
