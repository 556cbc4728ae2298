/*
 * Wraps Unity WWW requests in a list of pending calls that Update polls; nothing completes unless
 * Update is called regularly. A call that is done or has waited too long is removed, its result is
 * turned into events and its WWW is disposed. Text replies are decoded as UTF-8, after a gunzip if
 * requested, while file downloads are saved through the file manager and counted toward the
 * download progress. Each finished call records when it ended and how long it waited, and these
 * values drive ConnectionQuality. String calls and file downloads share the list and are told
 * apart by whether a file name was given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using UnityEngine;
using Velvetra.Device.Engine.Network;

namespace Velvetra.Device.Engine.Unity.Network
{
    /// <summary>
    /// Network manager over WWW: each call is polled from Update, which the game loop calls every frame.
    /// </summary>
    public class NetworkManager : INetworkManager
    {
        private class Call : NetworkCall
        {
            /// <summary>
            /// Set for string calls whose reply must be gunzipped before it is decoded.
            /// </summary>
            public bool GZip { get; set; }
            /// <summary>
            /// Non-null marks a file download; Finish uses it to choose between the download events
            /// and the string events.
            /// </summary>
            public string FileName { get; set; }
        }

        private readonly List<Call> _calls = new List<Call>();
        private bool _hasConnection = true;
        private int _totalFiles;
        private int _downloadedFiles;

        public event GetStringCompleted OnGetStringCompleted;
        public event GetStringError OnGetStringError;
        public event OnDownloadProgress OnDownloadProgress;
        public event DownloadCompleted OnDownloadCompleted;
        public event DownloadError OnDownloadError;

        #region Properties

        /// <summary>
        /// False after a call that got no reply (refused or timed out), true again after any reply.
        /// </summary>
        public bool HasConnection
        {
            get { return _hasConnection; }
        }

        public double CurrentDownloadProgress
        {
            // Max keeps the divisor at least 1, avoiding a division by zero when no total is set;
            // for example, 3 of 4 files gives 75.
            get { return 100.0 * _downloadedFiles / Math.Max(_totalFiles, 1); }
        }

        public object TypedDownloadedResource { get; private set; }

        public int TotalFilesForDownload
        {
            get { return _totalFiles; }
            set
            {
                // Setting a new total restarts the count, so progress starts again from 0.
                _totalFiles = value;
                _downloadedFiles = 0;
            }
        }

        public DateTime LastActivityDate { get; private set; }
        public int LastActivityResponseTime { get; private set; }

        public ConnectionQuality ConnectionQuality
        {
            get
            {
                // No call has finished yet, so there is no timing to judge.
                if (LastActivityDate == DateTime.MinValue)
                    return ConnectionQuality.Unknown;
                // Only the latest finished call counts: its waiting time in milliseconds is
                // compared with the threshold.
                return LastActivityResponseTime > EvritroConstants.BadQualityResponseThreshold ? ConnectionQuality.Bad : ConnectionQuality.Good;
            }
        }

        #endregion

        #region Methods

        public int Ping(string host)
        {
            try
            {
                PingReply reply = new System.Net.NetworkInformation.Ping().Send(host);
                // Any status other than success, and any PingException, gives -1 instead of a
                // time.
                return reply.Status == IPStatus.Success ? (int)reply.RoundtripTime : -1;
            }
            catch (PingException)
            {
                return -1;
            }
        }

        public int Ping()
        {
            // Needs the services base to be an absolute URI, because new Uri throws on an empty or
            // relative string.
            return Ping(new Uri(Constants.ServicesAddress).Host);
        }

        public void GetStringAsync(string url, string method, Dictionary<string, string> parameters)
        {
            GetStringAsync(url, method, false, parameters);
        }

        /// <summary>
        /// POST sends the parameters as form fields; other methods put them in the query.
        /// </summary>
        public void GetStringAsync(string url, string method, bool useGZipPack, Dictionary<string, string> parameters)
        {
            // Keys and values are escaped and a null value is sent as empty; for example, a = "x
            // y" and b = null give "a=x%20y&b=".
            string form = string.Join("&", parameters.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            WWW caller = method == "POST" ? new WWW(url, Encoding.UTF8.GetBytes(form)) : new WWW(form.Length == 0 ? url : url + (url.Contains("?") ? "&" : "?") + form);
            _calls.Add(new Call { Url = url, Caller = caller, GZip = useGZipPack });
        }

        public void GetCachedStringAsync(string url, string method, Dictionary<string, string> parameters)
        {
            // Nothing is cached here; this is an ordinary string call.
            GetStringAsync(url, method, parameters);
        }

        public void DownloadFileAsync(string url, string fileName)
        {
            _calls.Add(new Call { Url = url, Caller = new WWW(url), FileName = fileName });
        }

        public void DonwloadGameBundle(string url)
        {
            // Every bundle is downloaded under the same fixed file name.
            DownloadFileAsync(url, "BundleResource.unity3d");
        }

        public INetworkManager Clone()
        {
            // The clone is a new manager; no pending calls, handlers or counters carry over.
            return new NetworkManager();
        }

        public void RemoveEventsHandlers()
        {
            // Setting each event to null drops all of its subscribers at once.
            OnGetStringCompleted = null;
            OnGetStringError = null;
            OnDownloadProgress = null;
            OnDownloadCompleted = null;
            OnDownloadError = null;
        }

        /// <summary>
        /// Advances the calls: finished ones raise their events, those waiting past EvritroConstants.DefaultNetworkTimeout (seconds, 0 = none) fail.
        /// </summary>
        public void Update(double elapsedtime)
        {
            // Iterates over a copy because finished calls are removed from the list inside the
            // loop.
            foreach (Call call in _calls.ToArray())
            {
                call.WaitingTime += elapsedtime;
                // A call that is done is never treated as timed out, even if it waited longer than
                // the limit.
                bool timedOut = !call.Caller.isDone && EvritroConstants.DefaultNetworkTimeout > 0 && call.WaitingTime > EvritroConstants.DefaultNetworkTimeout;
                if (call.Caller.isDone || timedOut)
                {
                    _calls.Remove(call);
                    // A timed-out call reports the text "Timeout" as its error; a finished call
                    // passes WWW's error, which is null on success.
                    Finish(call, timedOut ? "Timeout" : call.Caller.error);
                    // Disposed only after Finish, because Finish reads the caller's bytes.
                    call.Caller.Dispose();
                }
            }
        }

        private void Finish(Call call, string error)
        {
            LastActivityDate = DateTime.Now;
            LastActivityResponseTime = (int)(call.WaitingTime * 1000);
            _hasConnection = call.Caller.bytes != null;
            if (error != null)
            {
                // Whether the error goes to the download event or the string event depends on
                // whether the call has a file name; with no handler attached, it is dropped.
                if (call.FileName != null && OnDownloadError != null)
                    OnDownloadError(this, new GetStringArgs { Url = call.Url, Value = error });
                else if (call.FileName == null && OnGetStringError != null)
                    OnGetStringError(this, new GetStringArgs { Url = call.Url, Value = error });
                return;
            }
            byte[] bytes = call.Caller.bytes;
            if (call.FileName == null)
            {
                // Only string replies requested with useGZipPack are unpacked.
                if (call.GZip)
                    bytes = Unpack(bytes);
                if (OnGetStringCompleted != null)
                    OnGetStringCompleted(this, new GetStringArgs { Url = call.Url, Value = Encoding.UTF8.GetString(bytes) });
                return;
            }
            // Progress and completion are raised as soon as the save call returns.
            ManagerHelper.File.SaveAsync(call.FileName, bytes);
            TypedDownloadedResource = bytes;
            // Counts toward CurrentDownloadProgress; for example, with TotalFilesForDownload at 4,
            // the second file reports 50.
            _downloadedFiles++;
            if (OnDownloadProgress != null)
                OnDownloadProgress(this, new DownloadProgressArgs { Percentage = CurrentDownloadProgress });
            if (OnDownloadCompleted != null)
                OnDownloadCompleted(this, new DownloadCompletedArgs { Url = call.Url, FileName = call.FileName, File = bytes, TypedFile = bytes });
        }

        private static byte[] Unpack(byte[] packed)
        {
            // Reads the whole gzip stream into memory and returns the unpacked bytes.
            MemoryStream unpacked = new MemoryStream();
            using (GZipStream zip = new GZipStream(new MemoryStream(packed), CompressionMode.Decompress))
                zip.CopyTo(unpacked);
            return unpacked.ToArray();
        }

        #endregion
    }
}
