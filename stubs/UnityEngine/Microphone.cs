// Stand-in for UnityEngine.Microphone: one device that records silence for the time that passes (Time.time).
namespace UnityEngine
{
    public static class Microphone
    {
        private static AudioClip _clip;
        private static float _startTime;

        public static string[] devices
        {
            get { return new[] { "Microphone" }; }
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            _startTime = Time.time;
            _clip = new AudioClip { name = "Microphone", frequency = frequency, samples = lengthSec * frequency };
            return _clip;
        }

        public static int GetPosition(string deviceName)
        {
            // Stops at the clip's end even when loop was asked; Unity wraps back to 0.
            return _clip == null ? 0 : System.Math.Min(_clip.samples, (int)((Time.time - _startTime) * _clip.frequency));
        }

        public static void End(string deviceName)
        {
            _clip = null;
        }
    }
}
