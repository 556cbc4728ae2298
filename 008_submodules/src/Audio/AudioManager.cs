/*
 * Routes each Sound to an AudioSource. Speech and music each reuse one source made with the
 * manager, so a new speech or music clip replaces the one playing, while every other sound gets a
 * new source on its own GameObject. Clips come from the content manager, so SetContentManager must
 * be called before Play or Load. Mute flags are kept beside the sources, and a new sound source
 * copies the sound mute when it is created. Position and seeking act on the speech source only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Velvetra.Device.Engine.Audio;
using Velvetra.Device.Engine.Content;

namespace Velvetra.Device.Engine.Unity.Audio
{
    /// <summary>
    /// Plays the clips of Sound resources got from the content manager: one source for music, one for speech, one or more for sounds.
    /// </summary>
    public class AudioManager : IAudioManager
    {
        private IContentManager _content;
        private readonly AudioSource _music = new GameObject().AddComponent<AudioSource>();
        private readonly AudioSource _speech = new GameObject().AddComponent<AudioSource>();
        /// <summary>
        /// Sources made for sounds; finished ones stay listed until the next Play that is neither
        /// speech nor music removes them.
        /// </summary>
        private readonly List<AudioSource> _sounds = new List<AudioSource>();
        private bool _isMuted;
        private bool _isSpeechMuted;
        private bool _isSoundMuted;

        public void SetContentManager(IContentManager contentManager)
        {
            _content = contentManager;
        }

        #region IAudioManager

        public int RepeatingTimes { get; set; }
        public bool IsMultiSound { get; set; }
        public Sound CurrentMusic { get; set; }

        /// <summary>
        /// Position of the speech in seconds (the subtitles follow it).
        /// </summary>
        public double CurrentPosition
        {
            get { return _speech.time; }
        }

        public bool IsPlaying
        {
            // True if music, speech or any sound source is playing.
            get { return _music.isPlaying || _speech.isPlaying || _sounds.Any(s => s.isPlaying); }
        }

        public bool IsMuted
        {
            get { return _isMuted; }
            set { _isMuted = _music.mute = value; }
        }

        public bool IsSpeechMuted
        {
            get { return _isSpeechMuted; }
            set { _isSpeechMuted = _speech.mute = value; }
        }

        public bool IsSoundMuted
        {
            get { return _isSoundMuted; }
            set
            {
                _isSoundMuted = value;
                _sounds.ForEach(s => s.mute = value);
            }
        }

        public bool IsPlayingSound(string resourceKey)
        {
            // Checks every source, speech and music included, and compares each clip's name with
            // the key.
            return new[] { _music, _speech }.Concat(_sounds).Any(s => s.isPlaying && s.clip.name == resourceKey);
        }

        public void Play(Sound sound)
        {
            AudioClip clip = Clip(sound);
            if (clip == null)
                return;
            AudioSource source;
            if (sound.IsSpeech)
                source = _speech;
            else if (sound.IsMusic)
            {
                source = _music;
                CurrentMusic = sound;
            }
            else
            {
                // Drops finished sources first, so the list does not grow with every sound played.
                _sounds.RemoveAll(s => !s.isPlaying);
                // With IsMultiSound false, a new sound stops those still playing, so only one
                // sound plays at a time.
                if (!IsMultiSound)
                    StopAllSounds();
                source = new GameObject().AddComponent<AudioSource>();
                // A new source must copy the current sound mute, because setting IsSoundMuted
                // reaches only the sources already in the list.
                source.mute = _isSoundMuted;
                _sounds.Add(source);
            }
            source.clip = clip;
            // Loop and volume are applied before Play; a Sound left at its default volume of 1
            // plays at full level.
            source.loop = sound.IsAutoLoop;
            source.volume = (float)sound.Volume;
            source.Play();
        }

        public void Load(Sound sound)
        {
            // The clip is fetched and not kept; any loading ahead of time is left to the content
            // manager.
            Clip(sound);
        }

        /// <summary>
        /// The clip of a sound; a book's speech id "{chapter}\{id}" is found by its id.
        /// </summary>
        private AudioClip Clip(Sound sound)
        {
            // Keeps the text after the last backslash or slash: "3\intro" gives "intro" and
            // "a/b/c" gives "c". A name with neither is kept whole, because LastIndexOfAny returns
            // -1 and -1 + 1 is 0.
            string id = sound.Resource.Substring(sound.Resource.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            return _content.GetResource(id, ContentType.Sound) as AudioClip;
        }

        public void MuteSounds()
        {
            IsSoundMuted = true;
        }

        public void UnmuteSounds()
        {
            IsSoundMuted = false;
        }

        public void MuteMusic()
        {
            IsMuted = true;
        }

        public void MuteSpeech()
        {
            IsSpeechMuted = true;
        }

        public void UnmuteMusic()
        {
            IsMuted = false;
        }

        public void UnmuteSpeech()
        {
            IsSpeechMuted = false;
        }

        public void StopMusic()
        {
            _music.Stop();
        }

        public void StopAllSounds()
        {
            _sounds.ForEach(s => s.Stop());
        }

        public void StopSpeech()
        {
            _speech.Stop();
        }

        public void PauseMusic()
        {
            _music.Pause();
        }

        public void PauseSpeech()
        {
            _speech.Pause();
        }

        /// <summary>
        /// Resumes paused music, or plays the current music again after a stop.
        /// </summary>
        public void ResumeMusic()
        {
            _music.UnPause();
            // UnPause does not start a stopped source, so if the music is still silent the last
            // music is played again from the start.
            if (!_music.isPlaying && CurrentMusic != null)
                Play(CurrentMusic);
        }

        public void ResumeSpeech()
        {
            _speech.UnPause();
        }

        public void Seek(TimeSpan time)
        {
            // Moves only the speech source; music and sounds keep their positions.
            _speech.time = (float)time.TotalSeconds;
        }

        #endregion
    }
}
