/*
 * Declares the engine's audio contract: playing and preloading Sound objects, with separate mute,
 * stop, pause and resume controls for music, speech and sounds, plus seeking and reading the
 * playback position.
 */
namespace Velvetra.Device.Engine.Audio
{
    public interface IAudioManager
    {
        int RepeatingTimes { get; set; }
        double CurrentPosition { get; }
        bool IsPlaying { get; }
        /// <summary>
        /// Takes a string resource key, unlike Play and Load, which take a Sound object.
        /// </summary>
        bool IsPlayingSound(string resourceKey);
        bool IsMultiSound { get; set; }
        bool IsMuted { get; set; }
        bool IsSpeechMuted { get; set; }      
        Sound CurrentMusic { get; set; }
        bool IsSoundMuted { get; set; }
        void Play(Sound sound);
        void Load(Sound sound);
        void MuteSounds();
        void UnmuteSounds();
        void MuteMusic();
        void MuteSpeech();
        void UnmuteMusic();
        void UnmuteSpeech();
        void StopMusic();
        void StopAllSounds();
        void StopSpeech();
        void PauseMusic();
        void PauseSpeech();
        void ResumeMusic();
        void ResumeSpeech();
        void Seek(System.TimeSpan time);
    }

    
}
