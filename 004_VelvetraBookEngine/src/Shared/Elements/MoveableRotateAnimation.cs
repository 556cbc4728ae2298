/*
 * Adds a back-and-forth rotation to a MoveableAnimation, and both wait for a click. A click on the
 * element, or the sprite's OnClick, starts a swing from the start angle down to the end angle and
 * back. The swing repeats according to the sprite's AnimationRepeatCount, while the base class
 * handles the straight-line move. Update advances the base movement first, then the rotation,
 * using only the current frame's milliseconds.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class MoveableRotateAnimation : MoveableAnimation
	{
		private const double VARIATION = 0.05;

		private double _variation;
		private readonly double _start;
		private readonly double _end;
		private int _time;
		private int _countRepate;

		private RotationState _rotationState;

		/// <summary>
		/// The base constructor has already set up the sound, sprite and tip. The element then
		/// starts idle in both movement and rotation, and the direction is forced to FOWARD
		/// whatever the base chose from the X coordinates.
		/// </summary>
		public MoveableRotateAnimation(Sprite sprite, Vector2D tipPosition, Vector2D startPosition, Vector2D endPosition, bool returnToStartPostion, bool IsReversible, Vector2D rotationCenter, double start, double end, double animationSpeed, double movimentSpeed, string sound, double volume, int repeatTimes, double Variation, double animationDuration = 0.035)
			: base(
				sprite, tipPosition, startPosition, endPosition, returnToStartPostion, animationSpeed, movimentSpeed,
				IsReversible, sound, volume, repeatTimes, animationDuration)
		{
			CreateSound(sound, volume, repeatTimes);

			_animationSprite = sprite;
			_animationSprite.AnimationDuration = animationDuration;
			_tipPosition = tipPosition;
			_start = start;
			_end = end;
			_animationSprite.RotationCenter = rotationCenter;
			// On devices whose type code is not 2, the given centre is replaced by the sprite's
			// middle at construction time.
			if (EvritroConstants.DeviceTypeCode != 2)
			{
				_animationSprite.RotationCenter = new Vector2D(_animationSprite.CurrentPosition.X + sprite.Width / 2, _animationSprite.CurrentPosition.Y + sprite.Height / 2, sprite.CurrentPosition.Z);
			}
			_rotationState = RotationState.WAIT;
			// Clicks delivered straight to the sprite also start a rotation, but not the movement.
			_animationSprite.OnClick += _animationSprite_OnClick;
			_time = 0;
			_countRepate = 0;
			_variation = Variation;
			_moveStates = MoveStates.WAIT;
			_directionMovement = DirectionMovement.FOWARD;
		}

		public MoveableRotateAnimation(Sprite sprite, Vector2D tipPosition, Vector2D startPosition, Vector2D endPosition, bool returnToStartPostion, Vector2D rotationCenter, double start, double end, double animationSpeed, double movimentSpeed, string sound, double volume, int repeatTimes, double Variation, double animationDuration = 0.035)
			: this(sprite, tipPosition, startPosition, endPosition, returnToStartPostion, false, rotationCenter, start, end, animationSpeed, movimentSpeed, sound, volume, repeatTimes, Variation, animationDuration)
		{ }

		#region enum

		private enum RotationState
		{
			GOING,
			BACK,
			WAIT
		}

		#endregion

		private void _animationSprite_OnClick(object sender, EventArgs e)
		{
			if (_rotationState == RotationState.WAIT)
			{
				_rotationState = RotationState.GOING;
			}
		}

		public override void Update(TimeSpan elapsed)
		{
			base.Update(elapsed);
			// _time holds only this frame's milliseconds, truncated to int, because it is reset to
			// zero after use.
			_time += (int)elapsed.TotalMilliseconds;
			switch (_rotationState)
			{
				case RotationState.GOING:
					Going(_time);
					break;
				case RotationState.BACK:
					Back(_time);
					break;
				case RotationState.WAIT:
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
			_time = 0;
		}

		public override void Click(Vector2D position)
		{
			base.Click(position);
			if (_rotationState == RotationState.WAIT)
			{
				_rotationState = RotationState.GOING;
			}
		}

		/// <summary>
		/// Lowers the angle by the elapsed milliseconds times _variation, truncated. With
		/// _variation 0.5, a 16 ms frame turns 8 degrees, while 0.05 gives 0 and no turn. The angle
		/// is clamped at _end, and BACK starts on the next frame once the angle is at or below
		/// _end.
		/// </summary>
		public void Going(int elapsed)
		{
			int variation = (int)(elapsed * _variation);
			if (_animationSprite.RotationAngle > _end)
			{
				if (_animationSprite.RotationAngle - variation < _end)
				{
					_animationSprite.RotationAngle = (int)_end;
				}
				else
				{
					_animationSprite.RotationAngle -= variation;
				}
			}
			else
			{
				_rotationState = RotationState.BACK;
			}
		}

		public void Back(double elapsed)
		{
			int variation = (int)(elapsed * _variation);
			if (_animationSprite.RotationAngle < _start)
			{
				if (_animationSprite.RotationAngle + variation > _start)
				{
					_animationSprite.RotationAngle = (int)_start;
				}
				else
				{
					_animationSprite.RotationAngle += variation;
				}
			}
			else
			{
				// Gives AnimationRepeatCount swings in all. With a count of 3, the counter goes 0,
				// 1, 2, and the third return to the start ends in WAIT; a count of 1 or less gives
				// a single swing.
				if (_countRepate < _animationSprite.AnimationRepeatCount - 1)
				{
					_rotationState = RotationState.GOING;
					// The next swing starts in the same frame and uses this frame's _time, which
					// Update has not reset yet.
					Going(_time);
					_countRepate++;
				}
				else
				{
					_rotationState = RotationState.WAIT;
					_countRepate = 0;
				}
			}
		}
	}
}
