/*
 * Moves an animated sprite between two points and then stops it, using a small state machine.
 * Update runs Move while in MOVE, runs End while in END and does nothing in WAIT. Move walks the
 * sprite toward the end point and End walks it back toward the start; whichever finishes the trip
 * leaves the element in WAIT with frame animation off. Click restarts a waiting element, so each
 * click plays the trip again.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class MoveableAnimation : SimpleAnimationElement
	{
		#region enum

		/// <summary>
		/// MOVE heads toward the end point, END heads back to the start (reversible elements only),
		/// and WAIT stays idle until Click.
		/// </summary>
		public enum MoveStates
		{
			MOVE,
			END,
			WAIT
		}

		/// <summary>
		/// FOWARD raises X and lowers Y; BACKWARD lowers X and raises Y.
		/// </summary>
		protected enum DirectionMovement
		{
			FOWARD,
			BACKWARD
		}

		#endregion

		protected DirectionMovement _directionMovement;
		protected MoveStates _moveStates;
		/// <summary>
		/// When true, reaching the end point switches to END so the sprite travels back; when
		/// false, it stops at the end or jumps to the start.
		/// </summary>
		private readonly bool _isReversible;
		private Vector2D _startPosition;
		private Vector2D _endPosition;
		private readonly bool _returnToStartPosition;

		/// <summary>
		/// Distance per second on each axis, the same for both: with 200 and a 0.016 s frame, each
		/// axis still moving advances 3.2 units.
		/// </summary>
		private readonly double _movimentSpeed;

		/// <summary>
		/// Starts in MOVE, so the trip begins on the first Update without a click; the sprite loops
		/// its frames while it moves.
		/// </summary>
		public MoveableAnimation(Sprite sprite, Vector2D tipPosition, Vector2D startPosition, Vector2D endPosition, bool returnToStartPosition, double animationSpeed, double movimentSpeed, string sound, double volume, int repeatTimes, double animationDuration = 0.035)
		{
			CreateSound(sound, volume, repeatTimes);

			_animationSprite = sprite;
			_animationSprite.AnimationDuration = animationDuration;
			_tipPosition = tipPosition;
			_animationSprite.AnimationDuration = animationSpeed;
			_movimentSpeed = movimentSpeed;
            _startPosition = startPosition;
            _endPosition = endPosition;
			_moveStates = MoveStates.MOVE;
			_animationSprite.IsAnimationAutoLoop = true;
			_isReversible = false;
			_returnToStartPosition = returnToStartPosition;
			// Direction comes from X alone and also fixes the Y direction: start (0,100) to end
			// (50,20) stays FOWARD, raising X and lowering Y. On a FOWARD trip whose end Y is
			// greater than the start Y, Y never moves.
			if (startPosition.X > endPosition.X)
			{
				_directionMovement = DirectionMovement.BACKWARD;
			}
		}

		/// <summary>
		/// Same as the other constructor, but lets the caller set reversibility, which that
		/// constructor leaves false.
		/// </summary>
		public MoveableAnimation(Sprite sprite, Vector2D tipPosition, Vector2D startPosition, Vector2D endPosition, bool returnToStartPosition, double animationSpeed, double movimentSpeed, bool isReversible, string sound, double volume, int repeatTimes, double animationDuration = 0.035)
			: this(sprite, tipPosition, startPosition, endPosition, returnToStartPosition, animationSpeed, movimentSpeed, sound, volume, repeatTimes, animationDuration)
		{
			_isReversible = isReversible;
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);
			switch (_moveStates)
			{
				case MoveStates.MOVE:
					Move(elapsed.TotalSeconds);
					break;
				case MoveStates.END:
					End(elapsed.TotalSeconds);
					break;
				case MoveStates.WAIT:
					return;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public override void Click(Vector2D position)
		{
			base.Click(position);

			// Only an idle element restarts; clicks during MOVE or END do nothing beyond the base
			// handling.
			if (_moveStates != MoveStates.WAIT) return;
			// A non-reversible element may be resting at the end point, so it is put back at the
			// start before it moves again; a reversible one is already there after End.
			if (!_isReversible)
			{
				_animationSprite.CurrentPosition.X = _startPosition.X;
				_animationSprite.CurrentPosition.Y = _startPosition.Y;
			}
			_moveStates = MoveStates.MOVE;
		}

		protected void Move(double elapsed)
		{
			switch (_directionMovement)
			{
				case DirectionMovement.FOWARD:
					// Each axis steps only while short of its target and is not clamped, so the
					// last step can overshoot by up to one step. The trip ends once both axes are
					// at or past the end.
					if (_animationSprite.CurrentPosition.X < _endPosition.X || _animationSprite.CurrentPosition.Y > _endPosition.Y)
					{
						if (_animationSprite.CurrentPosition.X < _endPosition.X)
						{
							_animationSprite.CurrentPosition.X += elapsed * _movimentSpeed;
						}
						if (_animationSprite.CurrentPosition.Y > _endPosition.Y)
						{
							_animationSprite.CurrentPosition.Y -= elapsed * _movimentSpeed;
						}
						// Turned back on here because reaching WAIT turned it off, so a restarted
						// trip animates again.
						if (!_animationSprite.CanAnimate)
						{
							_animationSprite.CanAnimate = true;
						}
					}
					else
					{
						if (_isReversible)
						{
							_moveStates = MoveStates.END;
						}
						else
						{
							// Without this flag the sprite stays where it stopped, which may be
							// slightly past the end point.
							if (_returnToStartPosition)
							{
								_animationSprite.CurrentPosition.X = _startPosition.X;
								_animationSprite.CurrentPosition.Y = _startPosition.Y;
							}
							_animationSprite.CanAnimate = false;
							_moveStates = MoveStates.WAIT;
						}
					}
					break;
				case DirectionMovement.BACKWARD:
				default:
					// Mirror of the FOWARD case: X falls and Y rises toward the end point.
					if (_animationSprite.CurrentPosition.X > _endPosition.X || _animationSprite.CurrentPosition.Y < _endPosition.Y)
					{
						if (_animationSprite.CurrentPosition.X > _endPosition.X)
						{
							_animationSprite.CurrentPosition.X -= elapsed * _movimentSpeed;
						}
						if (_animationSprite.CurrentPosition.Y < _endPosition.Y)
						{
							_animationSprite.CurrentPosition.Y += elapsed * _movimentSpeed;
						}
						if (!_animationSprite.CanAnimate)
						{
							_animationSprite.CanAnimate = true;
						}
					}
					else
					{
						if (_isReversible)
						{
							_moveStates = MoveStates.END;
						}
						else
						{
							if (_returnToStartPosition)
							{
								_animationSprite.CurrentPosition.X = _startPosition.X;
								_animationSprite.CurrentPosition.Y = _startPosition.Y;
							}
							_animationSprite.CanAnimate = false;
							_moveStates = MoveStates.WAIT;
						}
					}
					break;
			}
		}

		/// <summary>
		/// Walks back toward the start with the opposite signs of Move. Unlike Move, it snaps
		/// exactly onto the start when done, so the next Click begins from the exact start point.
		/// </summary>
		protected void End(double elapsed)
		{
			switch (_directionMovement)
			{
				case DirectionMovement.FOWARD:
					if (_animationSprite.CurrentPosition.X > _startPosition.X || _animationSprite.CurrentPosition.Y < _startPosition.Y)
					{
						if (_animationSprite.CurrentPosition.X > _startPosition.X)
						{
							_animationSprite.CurrentPosition.X -= elapsed * _movimentSpeed;
						}
						if (_animationSprite.CurrentPosition.Y < _startPosition.Y)
						{
							_animationSprite.CurrentPosition.Y += elapsed * _movimentSpeed;
						}
					}
					else
					{
						_animationSprite.CurrentPosition.X = _startPosition.X;
						_animationSprite.CurrentPosition.Y = _startPosition.Y;

						_moveStates = MoveStates.WAIT;
						_animationSprite.CanAnimate = false;
					}
					break;
				case DirectionMovement.BACKWARD:
				default:
					if (_animationSprite.CurrentPosition.X < _startPosition.X || _animationSprite.CurrentPosition.Y > _startPosition.Y)
					{
						if (_animationSprite.CurrentPosition.X < _startPosition.X)
						{
							_animationSprite.CurrentPosition.X += elapsed * _movimentSpeed;
						}
						if (_animationSprite.CurrentPosition.Y > _startPosition.Y)
						{
							_animationSprite.CurrentPosition.Y -= elapsed * _movimentSpeed;
						}
					}
					else
					{
						_animationSprite.CurrentPosition.X = _startPosition.X;
						_animationSprite.CurrentPosition.Y = _startPosition.Y;

						_moveStates = MoveStates.WAIT;
						_animationSprite.CanAnimate = false;
					}
					break;
			}
		}
	}
}
