/*
 * Holds a sprite that can slide horizontally no further than one game width left of where it first
 * was, and can keep a hint marker centred on it. Move clamps the sprite and copies its position
 * and size into the element, while Update moves the hint each frame.
 */
using System;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class MoveableElement : SimpleAnimationElement
	{
		private TipToMove _tipToMove;

		protected Tip _tip;
		protected bool _hasTipMove;
		private double? _startX;

		public MoveableElement()
		{
			_hasTip = true;
			_hasTipMove = false;
		}

		/// <summary>
		/// hasTip decides whether Update tracks a moving hint; both constructors turn _hasTip on.
		/// </summary>
		public MoveableElement(string sound, double volume, int repeatTimes, bool hasTip)
		{
			CreateSound(sound, volume, repeatTimes);
			_hasTipMove = hasTip;
			_hasTip = true;
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);
			if (_hasTipMove)
			{
				_tipPosition.X = _animationSprite.CurrentPosition.X + _animationSprite.Width / 2;
				_tipPosition.Y = _animationSprite.CurrentPosition.Y + _animationSprite.Height / 2;
				_tipPosition.Z = 12;
				// Registration is retried every frame until the active scene returns a tip; the
				// cast requires the active scene to be a PageContainerScene.
				if (_tip == null)
				{
					_tip = ((PageContainerScene)Controller.Instance.ActiveScene).RegisterForTips(_tipPosition);
				}

				if (_tip != null)
				{
					_tip.CurrentPosition = _tipPosition;
				}
			}
		}

		public override void Click(Vector2D position)
		{
			base.Click(position);
		}

		/// <summary>
		/// The first call fixes the right-hand limit. For example, with start X 300, a difference
		/// of -50 gives 250, and any later total move to the right past 300 is clamped back to 300.
		/// </summary>
		public void Move(double difference)
		{
			if (!_startX.HasValue)
			{
				_startX = _animationSprite.CurrentPosition.X;
			}

			_animationSprite.CurrentPosition.X += difference;
			if (_animationSprite.CurrentPosition.X < _startX.Value - GameConstants.DefaultGameWidth)
			{
				_animationSprite.CurrentPosition.X = _startX.Value - GameConstants.DefaultGameWidth;
			}
			if (_animationSprite.CurrentPosition.X > _startX.Value)
			{
				_animationSprite.CurrentPosition.X = _startX.Value;
			}
			CurrentPosition = _animationSprite.CurrentPosition;
			Width = _animationSprite.Width;
			Height = _animationSprite.Height;
		}
	}
}
