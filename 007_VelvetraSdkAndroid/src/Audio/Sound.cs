/*
 * Holds what AudioManager.Play reads to play one resource: the resource name, flags that choose
 * the speech, music or looping path, and a volume. StopMicrophoneArgs carries the recorded bytes
 * when the microphone stops.
 */
using System;

namespace Velvetra.Device.Engine.Audio
{
    /// <summary>
    /// A sound resource to be played by the audio manager.
    /// </summary>
    public class Sound
    {
        public Sound()
        {
            // A sound built without setting a volume plays at full level, because Play copies this
            // value onto the source's volume.
            Volume = 1;
        }

        public Sound(string resource) : this()
        {
            Resource = resource;
        }

        public string Resource { get; set; }
        public bool IsMusic { get; set; }
        public bool IsAutoLoop { get; set; }
        public bool IsSpeech { get; set; }
        public double Volume { get; set; }
    }

    public class StopMicrophoneArgs : EventArgs
    {
        public byte[] Result { get; set; }
    }
}
