/*
 * Declares the network layer's callback signatures. String success and error share GetStringArgs,
 * so handlers read the URL and body the same way in both cases. All message-channel callbacks
 * share MessageArgs, and DownloadError carries plain EventArgs with no detail.
 */
namespace Velvetra.Device.Engine.Network
{
    public delegate void GetStringCompleted(object sender, GetStringArgs e);
    public delegate void GetStringError(object sender, GetStringArgs e);
    public delegate void DownloadError(object sender, System.EventArgs e);
    public delegate void OnDownloadProgress(object sender, DownloadProgressArgs e);
    public delegate void DownloadCompleted(object sender, DownloadCompletedArgs e);
    public delegate void SendMessageCompleted(object sender, MessageArgs e);
    public delegate void SendMessageError(object sender, MessageArgs e);
    public delegate void ReceiveMessage(object sender, MessageArgs e);
    public delegate void ReceiveMessageError(object sender, MessageArgs e);
    public delegate void RequestedMessagesCompleted(object sender, MessageArgs e);
    public delegate void RequestedMessagesError(object sender, MessageArgs e);
}
