// Stand-in for UnityEngine.WWW: fetches http(s) (HttpClient; a POST when postData is given) and file URLs for real;
// the host may wait for the fetches in flight (WaitForPending) so that runs repeat.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private static readonly List<Task> Pending = new List<Task>();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly Task _fetch;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            _fetch = Fetch(postData);
            lock (Pending)
                Pending.Add(_fetch);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached; Unity keeps downloaded bundles in its
            // cache by version.
            return new WWW(url);
        }

        /// <summary>Waits up to the timeout for the fetches started so far to finish.</summary>
        public static void WaitForPending(TimeSpan timeout)
        {
            Task[] tasks;
            lock (Pending)
                tasks = Pending.ToArray();
            Task.WhenAll(tasks).Wait(timeout);
            lock (Pending)
                Pending.RemoveAll(t => t.IsCompleted);
        }

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return _fetch.IsCompleted; }
        }

        /// <summary>The image fetched, named by its URL; 8x8 when the body is no image (as Unity's error texture).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D texture = new Texture2D(8, 8, TextureFormat.RGBA32, false) { name = url };
                texture.LoadImage(bytes);
                return texture;
            }
        }

        public AudioClip audioClip
        {
            get { return AudioClip.FromWav(Path.GetFileNameWithoutExtension(url), bytes); }
        }

        public AssetBundle assetBundle
        {
            get { return AssetBundle.CreateFromMemory(bytes).assetBundle; }
        }

        private async Task Fetch(byte[] postData)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    bytes = await File.ReadAllBytesAsync(url.Substring(7), _cancel.Token);
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = await Client.SendAsync(request, _cancel.Token))
                {
                    bytes = await response.Content.ReadAsByteArrayAsync(_cancel.Token);
                    if (!response.IsSuccessStatusCode)
                        error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public void Dispose()
        {
            _cancel.Cancel();
        }
    }
}
