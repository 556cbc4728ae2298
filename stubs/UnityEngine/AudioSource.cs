// Stand-in for UnityEngine.AudioSource: play state and time follow Time.time as the host's frames pass.
namespace UnityEngine
{
    public class AudioSource
    {
        private float _startTime;
        private float _pausedAt = -1;
        private bool _playing;

        public AudioClip clip;
        public bool loop;
        public bool mute;
        /// <summary>
        /// volume and mute are only stored and nothing here reads them, whereas Unity applies them
        /// to the source's output.
        /// </summary>
        public float volume = 1;

        private float Elapsed
        {
            get { return Time.time - _startTime; }
        }

        public bool isPlaying
        {
            get { return _playing && clip != null && (loop || Elapsed < clip.length); }
        }

        public float time
        {
            get
            {
                if (_pausedAt >= 0)
                    return _pausedAt;
                if (!isPlaying)
                    return 0;
                return loop && clip.length > 0 ? Elapsed % clip.length : Elapsed;
            }
            set
            {
                _startTime = Time.time - value;
                if (_pausedAt >= 0)
                    _pausedAt = value;
            }
        }

        public void Play()
        {
            _startTime = Time.time;
            _pausedAt = -1;
            _playing = true;
        }

        public void Stop()
        {
            _playing = false;
            _pausedAt = -1;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                _pausedAt = time;
                _playing = false;
            }
        }

        public void UnPause()
        {
            if (_pausedAt >= 0)
            {
                _startTime = Time.time - _pausedAt;
                _pausedAt = -1;
                _playing = true;
            }
        }
    }
}
