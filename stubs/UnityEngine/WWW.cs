// Stand-in for UnityEngine.WWW: fetches http(s) (HttpClient; a POST when postData is given) and file URLs for real.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private readonly Task _fetch;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            _fetch = Fetch(postData);
        }

        public string url { get; private set; }
        public byte[] bytes { get; private set; }
        public string error { get; private set; }

        public bool isDone
        {
            get { return _fetch.IsCompleted; }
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
