/*
 * Declares microphone recording. StartRecord begins capture and either StopAsync overload ends it.
 * Completion and a disabled microphone are reported through events, not return values.
 */
using System;
namespace Velvetra.Device.Engine.Audio
{
    public interface IMicrophoneManager
    {
        bool IsRecording { get; set; }
        event StopMicrophone OnStopCompleted;
        event MicrophoneDisableError OnMicrophoneDisabledError;
        void StartRecord();
        void StopAsync();
        void StopAsync(string path, string fileName);
    }

    public delegate void StopMicrophone(object sender, StopMicrophoneArgs e);
    public delegate void MicrophoneDisableError(object sender, EventArgs e);
}
