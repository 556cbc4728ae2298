/*
 * Base class for clickable animated elements that can play a sound a set number of times. A click
 * enables sprite animation and, if a sound exists and is not already cycling, starts playback.
 * Each Update registers the tip position once with the active page container and replays the sound
 * each time it finishes, until the repeat count is used up. Subclasses use the protected
 * constructor with CreateSound and set the sprite and tip fields themselves; the public
 * constructor or Init sets them directly.
 */
using System;
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Book.Engine.Shared.Elements
{
    public class SimpleAnimationElement : UpdateableElement
    {
        protected Sprite _animationSprite;
        public Sound Sound { get; set; }
        /// <summary>
        /// Set on the first Update so the tip is registered only once.
        /// </summary>
        protected bool _hasTip;
        protected Vector2D _tipPosition;
		
        private int _repeatTimes;
        private int _count;
		
        private AudioStatus _audioStatus;
        public enum AudioStatus
        {
            PLAYING,
            STOPED,
        }
		
        protected SimpleAnimationElement() : base()
        {
        }

        /// <summary>
        /// SOMENTE PARA HERANÇA!
        /// </summary>
        /// <param name="soundResource"></param>
        protected void CreateSound(string soundResource, double volume, int repeatTimes)
        {
            // With an empty resource, Sound stays unset and the repeat count is not stored.
            if (!string.IsNullOrEmpty(soundResource))
            {
                Sound = new Sound();
                Sound.IsAutoLoop = false;
                Sound.IsMusic = false;
                Sound.IsSpeech = false;
                Sound.Resource = soundResource;
                Sound.Volume = volume;
                _repeatTimes = repeatTimes;
            }
			
            _audioStatus = AudioStatus.STOPED;
            _count = 0;
        }

        public SimpleAnimationElement(Sprite sprite, Vector2D tipPosition, string soundResource,
            double volume, int repeatTimes, double animationDuration = 0.035):base()
        {
            if (!string.IsNullOrEmpty(soundResource))
            {
                CreateSound(soundResource, volume, repeatTimes);
            }
            
            // Animation is enabled right away here; with the protected constructor it is enabled
            // by Init or by the first click.
            sprite.CanAnimate = true;
            _animationSprite = sprite;
            _animationSprite.AnimationDuration = animationDuration;
			
            _tipPosition = tipPosition;
			
            _count = 0;
        }

        public void Init(Sprite sprite, Vector2D tipPosition)
        {
            _animationSprite = sprite;
            _tipPosition = tipPosition;

            sprite.CanAnimate = true;
        }
        
        public override void Click(Vector2D position)
        {
            base.Click(position);

            if (_animationSprite != null)
            {
                _animationSprite.CanAnimate = true;
            }
            if (Sound != null && !string.IsNullOrEmpty(Sound.Resource))
            {
                // A click while the sound is still cycling does not restart the count.
                if (_audioStatus != AudioStatus.PLAYING)
                {
                    _count = 0;
                    _audioStatus = AudioStatus.PLAYING;
                }
            }
        }

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
			
            if (!_hasTip)
            {
                _hasTip = true;
                if (_tipPosition != null)
                    ((PageContainerScene)Controller.Instance.ActiveScene).RegisterForTips(_tipPosition);
            }
			
            //Audio control
            if (_count < _repeatTimes && _audioStatus != AudioStatus.STOPED)
            {
                // A new play starts only after the previous one has finished. For example, with
                // repeatTimes 3 the plays raise _count to 1, 2 and then 3, and the third play also
                // sets STOPED. With repeatTimes 0 nothing plays.
                if(!ManagerHelper.Audio.IsPlayingSound(Sound.Resource))
                {
                    _count++;
                    if (_count == _repeatTimes)
                    {
                        _audioStatus = AudioStatus.STOPED;
                    }
                    PlaySound();
                }
            }
            else if (_count >= _repeatTimes && _count > 0)
            {
                // Reached on the Update after the last play; resetting the counter lets a later
                // click start a new round.
                _audioStatus = AudioStatus.STOPED;
                _count = 0;
            }
        }
		
        private void PlaySound()
        {
            if (Sound != null && !string.IsNullOrEmpty(Sound.Resource))
            {
                if (!ManagerHelper.Audio.IsPlayingSound(Sound.Resource))
                {
                    ManagerHelper.Audio.Play(Sound);
                }
            }
        }
    }
}
