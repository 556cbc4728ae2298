/*
 * Animates a sprite's opacity, built on SimpleAnimationElement. It stays in WAIT until a click or
 * an optional start delay moves it to FADE_IN, then raises opacity toward the end value. After
 * that it either fades back to the start value (fadeOut true) or holds the end value until the
 * next click. Update does not call the base Update, so it registers the tip itself.
 */
using System;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
	public class FadeAnimation : SimpleAnimationElement
	{
		private FadeState _fadeState;
		
		private readonly double _startOpacity;
		private readonly double _endOpacity;
		private readonly bool _fadeOut;

		private double _time;
		private double _defaultTime;

		/// <summary>
		/// Opacity change per second, so going from 0 to 1 takes 2 seconds.
		/// </summary>
		private const double FADE_SPEED = .5;
		private enum FadeState
		{
			FADE_IN,
			FADE_OUT,
			WAIT,
			
		}
		
		public FadeAnimation(Sprite sprite, Vector2D tipPosition, double startOpacity, double endOpacity, double defaultTime,
			string sound, double volume,  int repeatTimes, double animationDuration = 0.035): base()
		{
			CreateSound(sound, volume, repeatTimes);

			_animationSprite = sprite;
			_animationSprite.AnimationDuration = animationDuration;
			
			_tipPosition = tipPosition;
			
			_startOpacity = startOpacity;
			_animationSprite.Opacity = _startOpacity;
			_endOpacity = endOpacity;
			_fadeState = FadeState.WAIT;
			
			_animationSprite.OnClick += _animationSprite_OnClick;


			_fadeOut = true;
			// Delay in milliseconds before the fade starts on its own; a value of 0 or less
			// disables it.
			_defaultTime = defaultTime;
			
			_time = 0;
		}

		/// <summary>
		/// Same as the constructor above but with a chosen fadeOut value, which is set after the
		/// chained constructor has set it to true.
		/// </summary>
		public FadeAnimation(Sprite sprite, Vector2D tipPosition, double startOpacity, double endOpacity, double defaultTime, bool fadeOut,
			string sound, double volume,  int repeatTimes, double animationDuration = 0.035) :
			this(sprite, tipPosition, startOpacity, endOpacity, defaultTime, sound, volume, repeatTimes, animationDuration)
		{
			_fadeOut = fadeOut;
		}

		/// <summary>
		/// Sprite click handler with the same rule as Click: only a fade in WAIT is started, so
		/// clicks during a fade have no effect on the state.
		/// </summary>
		private void _animationSprite_OnClick(object sender, EventArgs e)
		{
			if (_fadeState == FadeState.WAIT)
			{
				if (!_fadeOut)
				{
					_animationSprite.Opacity = _startOpacity;
				}
				_fadeState = FadeState.FADE_IN;
			}
		}

		public override void Update(TimeSpan elapsed)
		{
			if (_defaultTime > 0)
			{
				_time += elapsed.TotalMilliseconds;
				if (_time > _defaultTime)
				{
					_animationSprite.IsVisible = true;
					_fadeState = FadeState.FADE_IN;
					_animationSprite.Opacity = _startOpacity;
					// Clearing the delay makes the automatic start happen only once.
					_defaultTime = 0;
				}
			}
			
			switch (_fadeState)
			{
				case FadeState.FADE_IN:
					FadeIn(elapsed.TotalSeconds);
					break;
				
				case FadeState.FADE_OUT:
					FadeOut(elapsed.TotalSeconds);
					break;
				
				case FadeState.WAIT:
					break;
				
				default:
					throw new ArgumentOutOfRangeException();
			}

			if (!_hasTip)
			{
				_hasTip = true;
				((PageContainerScene)Controller.Instance.ActiveScene).RegisterForTips(_tipPosition);
			}
		}

		public override void Click(Vector2D position)
		{
			base.Click(position);
			if (!_animationSprite.IsVisible)
			{
				_animationSprite.IsVisible = true;
			}
			
			if (_fadeState == FadeState.WAIT)
			{
				if (!_fadeOut)
				{
					// With fadeOut false the sprite stays at the end opacity, so it is reset to
					// the start value before fading in again.
					_animationSprite.Opacity = _startOpacity;
				}
				_fadeState = FadeState.FADE_IN;
			}
		}

		private void FadeIn(double elapsed)
		{
			if (_animationSprite.Opacity < _endOpacity)
			{
				_animationSprite.Opacity += elapsed * FADE_SPEED;
				if (_animationSprite.Opacity > _endOpacity)
				{
					_animationSprite.Opacity = _endOpacity;
				}
			}
			else
			{
				// The end value counts as reached only on the Update after the clamp, so the state
				// switch happens one frame later.
				if (_fadeOut)
				{
					_fadeState = FadeState.FADE_OUT;
				}
				else
				{
					_fadeState = FadeState.WAIT;
				}
			}
		}
		
		private void FadeOut(double elapsed)
		{
			if (_animationSprite.Opacity > _startOpacity)
			{
				_animationSprite.Opacity -= elapsed * FADE_SPEED;
				if (_animationSprite.Opacity < _startOpacity)
				{
					_animationSprite.Opacity = _startOpacity;
				}
			}
			else
			{
				_animationSprite.Opacity = _startOpacity;
				_fadeState = FadeState.WAIT;
			}
		}
	}
}
