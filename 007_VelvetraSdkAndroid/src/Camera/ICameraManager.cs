/*
 * Declares camera capture. CaptureImageAsync returns nothing, and the image arrives through the
 * OnCaptureImage event.
 */
namespace Velvetra.Device.Engine.Camera
{
    public delegate void CaptureImage(object sender, CaptureImageArgs e);

    public interface ICameraManager
    {
        bool IsAvaiable { get; }
        event CaptureImage OnCaptureImage;
        void CaptureImageAsync();
    }
}
