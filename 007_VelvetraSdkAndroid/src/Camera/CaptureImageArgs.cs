/*
 * Event arguments for an image capture; they carry no data of their own.
 */
using System;

namespace Velvetra.Device.Engine.Camera
{
    public class CaptureImageArgs : EventArgs
    {
    }
}
