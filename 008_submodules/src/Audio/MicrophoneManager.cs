/*
 * Records from the default microphone into a clip of up to MaxSeconds at 44100 Hz. On stop it
 * copies out only the samples recorded so far and wraps them in a WAV header. StartRecord must
 * come before StopAsync, because stopping reads the clip that StartRecord created. With no
 * microphone present, StartRecord raises the disabled event and records nothing.
 */
using System;
using System.IO;
using UnityEngine;
using Velvetra.Device.Engine.Audio;

namespace Velvetra.Device.Engine.Unity.Audio
{
    /// <summary>
    /// Records from the device microphone; stopping gives the recording as a 16-bit mono WAV (and saves it when a file is named).
    /// </summary>
    public class MicrophoneManager : IMicrophoneManager
    {
        private const int Frequency = 44100;
        private const int MaxSeconds = 300;
        private AudioClip _clip;

        public bool IsRecording { get; set; }

        public event StopMicrophone OnStopCompleted;
        public event MicrophoneDisableError OnMicrophoneDisabledError;

        public void StartRecord()
        {
            if (Microphone.devices.Length == 0)
            {
                if (OnMicrophoneDisabledError != null)
                    OnMicrophoneDisabledError(this, EventArgs.Empty);
                return;
            }
            // Null picks the default device; the clip does not loop, so recording ends by itself
            // at 300 seconds.
            _clip = Microphone.Start(null, false, MaxSeconds, Frequency);
            IsRecording = true;
        }

        public void StopAsync()
        {
            StopAsync(null, null);
        }

        public void StopAsync(string path, string fileName)
        {
            // The buffer is sized by the write position, read before End stops the device; for
            // example, 2 seconds of recording gives 88200 samples.
            float[] samples = new float[Microphone.GetPosition(null)];
            Microphone.End(null);
            IsRecording = false;
            _clip.GetData(samples, 0);
            byte[] wav = Wav(samples);
            if (fileName != null)
                ManagerHelper.File.SaveAsync(path + "/" + fileName, wav);
            if (OnStopCompleted != null)
                OnStopCompleted(this, new StopMicrophoneArgs { Result = wav });
        }

        private static byte[] Wav(float[] samples)
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream);
            writer.Write("RIFF".ToCharArray());
            // The RIFF size is the 36 header bytes after this field plus 2 data bytes per sample;
            // for example, 88200 samples gives 36 + 176400.
            writer.Write(36 + samples.Length * 2);
            writer.Write("WAVEfmt ".ToCharArray());
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            // The byte rate is the frequency × 2 bytes for 16-bit mono, and the block align
            // written next is 2.
            writer.Write(Frequency);
            writer.Write(Frequency * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write("data".ToCharArray());
            writer.Write(samples.Length * 2);
            foreach (float sample in samples)
                writer.Write((short)(sample * short.MaxValue));
            writer.Flush();
            return stream.ToArray();
        }
    }
}
