/*
 * Shows one 280 by 53 turn message sprite and, on each Update, moves it to one of two fixed screen
 * spots chosen by CurrentPlayer before the base element updates. IsVisible passes straight through
 * to the sprite, so callers show or hide the message while the scene keeps CurrentPlayer current.
 */
using System;
using Velvetra.Game.ButtonSoccer.Logic.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.ButtonSoccer.Logic.Elements.Game
{
   public class PositionMessage : UpdateableElement
   {
       private readonly Sprite _sprite;
       private Vector2D _positionMessageP1;
       private Vector2D _positionMessageP2;
       public Player CurrentPlayer { get; set; }

       public PositionMessage()
       {
           _positionMessageP1 = new Vector2D(50, 500, 5);
           _positionMessageP2 = new Vector2D(630, 500, 5);
           this._sprite = new Sprite("03-002-03-006", this) { Width = 280, Height = 53 };
           Sprites.Add(this._sprite);
       }

       public override void Update(TimeSpan elapsed)
       {
           // Any other Player value leaves the sprite where it last was; Update builds the new
           // position from X and Y only, so the Z of 5 stored in the fields is not passed on.
           switch (CurrentPlayer)
           {
               case Player.Player1:
                   this._sprite.CurrentPosition = new Vector2D(this._positionMessageP1.X, this._positionMessageP1.Y);
                   break;
               case Player.Player2:
                   this._sprite.CurrentPosition = new Vector2D(this._positionMessageP2.X, this._positionMessageP2.Y);
                   break;
           }
           base.Update(elapsed);

       }

       public bool IsVisible
       {
           get { return _sprite.IsVisible; }
           set { _sprite.IsVisible = value; }
       }
   }
}
