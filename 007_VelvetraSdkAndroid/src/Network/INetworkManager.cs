/*
 * Declares the network layer used by the services: string requests and downloads are
 * fire-and-forget calls whose results come back through events, alongside ping probes, activity
 * timing and connection quality. Every caller of one INetworkManager shares OnGetStringCompleted
 * and OnGetStringError, so a handler also sees responses to other requests and must tell them
 * apart; the score manager does this by checking the URL. IBufferManager and IComunicationNetwork
 * declare a keyed text buffer and a message channel in the same event-driven style.
 */
using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Network
{
    public interface INetworkManager
    {
        bool HasConnection { get; }
        double CurrentDownloadProgress { get; }
        /// <summary>
        /// Typed as object, so callers cast it to whatever they downloaded.
        /// </summary>
        object TypedDownloadedResource { get; }
        int TotalFilesForDownload { get; set; }
        int Ping(string host);
        int Ping();
        /// <summary>
        /// method is an HTTP verb string. The score manager passes "POST" with a dictionary of
        /// named parameters.
        /// </summary>
        void GetStringAsync(string url, string method, Dictionary<string, string> parameters);
        void GetStringAsync(string url, string method, bool useGZipPack, Dictionary<string, string> parameters);
        void GetCachedStringAsync(string url, string method, Dictionary<string, string> parameters);
        void DownloadFileAsync(string url, string fileName);
        /// <summary>
        /// Takes only a URL, unlike DownloadFileAsync, which also names the target file.
        /// </summary>
        void DonwloadGameBundle(string url);
        INetworkManager Clone();
        event GetStringCompleted OnGetStringCompleted;
        event GetStringError OnGetStringError;
        event OnDownloadProgress OnDownloadProgress;
        event DownloadCompleted OnDownloadCompleted;
        event DownloadError OnDownloadError;
        void RemoveEventsHandlers();
        void Update(double elapsedtime);
        DateTime LastActivityDate { get; }
        int LastActivityResponseTime { get; }
        ConnectionQuality ConnectionQuality { get; }
    }

    public interface IBufferManager
    {
        event ReadFileCompleted OnGetBufferCompleted;
        void AddToBuffer(string data, string identifier);
        void GetBuffer(string identifier);
        void ClearBuffer(string identifier);
        string Separator { get; set; }
    }

    public interface IComunicationNetwork
    {
        event SendMessageCompleted OnSendMessageCompleted;
        event SendMessageError OnSendMessageError;
        event ReceiveMessage OnReceiveMessage;
        event ReceiveMessageError OnReceiveMessageError;
        event RequestedMessagesCompleted OnRequestedMessagesCompleted;
        event RequestedMessagesError OnRequestedMessagesError;
        string Message { get; set; }
        void SendMessage(string message);
        void ReceiveMessage();
    }
    /// <summary>
    /// Represents an event that will be triggered when a string is received
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public delegate void ReadFileCompleted(object sender, GetStringArgs e);
}
