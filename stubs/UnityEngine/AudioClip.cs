// Stand-in for UnityEngine.AudioClip: a named clip whose length comes from its WAV header; its samples are silence.
using System;
using System.Text;

namespace UnityEngine
{
    public class AudioClip
    {
        public string name;
        public int samples;
        public int channels = 1;
        public int frequency = 44100;

        public float length
        {
            get { return (float)samples / frequency; }
        }

        /// <summary>
        /// offsetSamples is ignored and the whole buffer is cleared, whereas Unity copies the
        /// clip's samples from that offset.
        /// </summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            Array.Clear(data, 0, data.Length);
            return true;
        }

        public static AudioClip FromWav(string name, byte[] wav)
        {
            AudioClip clip = new AudioClip { name = name };
            int blockAlign = 2;
            for (int i = 12; i + 8 <= wav.Length; i += 8 + BitConverter.ToInt32(wav, i + 4))
            {
                string chunk = Encoding.ASCII.GetString(wav, i, 4);
                if (chunk == "fmt ")
                {
                    clip.channels = BitConverter.ToInt16(wav, i + 10);
                    clip.frequency = BitConverter.ToInt32(wav, i + 12);
                    blockAlign = BitConverter.ToInt16(wav, i + 20);
                }
                else if (chunk == "data")
                {
                    clip.samples = BitConverter.ToInt32(wav, i + 4) / blockAlign;
                    break;
                }
            }
            return clip;
        }
    }
}
