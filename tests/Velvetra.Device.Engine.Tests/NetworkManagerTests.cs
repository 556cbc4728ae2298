/*
 * Tests NetworkManager against an HttpListener on a free loopback port. /echo returns the posted
 * body, /packed returns gzip-compressed JSON, /slow answers after 3 s, /book/000.unity3d returns
 * three bytes, and any other path gets a 404. Results come through events captured in _reply and
 * _error. Pump keeps calling Update until a condition holds, and the tests rely on those Update
 * calls to raise the events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Unity.IO;
using Velvetra.Device.Engine.Unity.Network;
using Xunit;

namespace Velvetra.Device.Engine.Tests
{
    public class NetworkManagerTests : IDisposable
    {
        private readonly string _folder = TestData.Folder();
        private readonly HttpListener _listener = new HttpListener();
        private readonly NetworkManager _network = new NetworkManager();
        /// <summary>
        /// FreePort binds port 0 to let the system pick a port, reads it, and releases it so that
        /// the listener can take it.
        /// </summary>
        private readonly string _address = "http://127.0.0.1:" + FreePort() + "/";
        private GetStringArgs _reply;
        private GetStringArgs _error;

        public NetworkManagerTests()
        {
            // A 30 s timeout keeps normal calls from timing out; the timeout test lowers it to 1.
            EvritroConstants.DefaultNetworkTimeout = 30;
            _network.OnGetStringCompleted += (s, e) => _reply = e;
            _network.OnGetStringError += (s, e) => _error = e;
            _listener.Prefixes.Add(_address);
            _listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private async Task Serve()
        {
            while (true)
            {
                HttpListenerContext context = await _listener.GetContextAsync();
                // Each request is answered on its own task, so a /slow request does not hold up
                // later ones.
                _ = Task.Run(() => Answer(context));
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            byte[] body = new byte[0];
            switch (context.Request.Url.AbsolutePath)
            {
                case "/echo":
                    body = Encoding.UTF8.GetBytes(new StreamReader(context.Request.InputStream).ReadToEnd());
                    break;
                case "/packed":
                    MemoryStream packed = new MemoryStream();
                    using (GZipStream zip = new GZipStream(packed, CompressionMode.Compress))
                        zip.Write(Encoding.UTF8.GetBytes("{\"Friends\":[]}"));
                    body = packed.ToArray();
                    break;
                case "/slow":
                    Thread.Sleep(3000);
                    break;
                case "/book/000.unity3d":
                    body = new byte[] { 1, 2, 3 };
                    break;
                default:
                    context.Response.StatusCode = 404;
                    break;
            }
            // Write errors are ignored so that a failed reply does not end the answering task with
            // an exception.
            try
            {
                context.Response.OutputStream.Write(body);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        private void Pump(Func<bool> done)
        {
            // Waits at most 500 × 10 ms, about 5 s, passing 0.01 s of elapsed time to each Update.
            for (int i = 0; i < 500 && !done(); i++)
            {
                Thread.Sleep(10);
                _network.Update(0.01);
            }
        }

        [Fact]
        public void PostSendsFormFieldsAndEchoesTheUrl()
        {
            string url = _address + "echo?queueTag=7";
            // The value "Zé & Co" holds a non-ASCII letter and an ampersand, so it checks that
            // form encoding round-trips through /echo.
            _network.GetStringAsync(url, "POST", new Dictionary<string, string> { { "email", "ana@example.com" }, { "name", "Zé & Co" } });
            Pump(() => _reply != null);
            // Url comes back exactly as requested, query string included.
            Assert.Equal(url, _reply.Url);
            Assert.Equal("Zé & Co", HttpUtility.ParseQueryString(_reply.Value)["name"]);
            Assert.Equal("ana@example.com", HttpUtility.ParseQueryString(_reply.Value)["email"]);
        }

        [Fact]
        public void PackedRepliesAreUnpackedWhenAsked()
        {
            // The true argument asks for the gzip reply to be unpacked before it is delivered.
            _network.GetStringAsync(_address + "packed", "POST", true, new Dictionary<string, string>());
            Pump(() => _reply != null);
            Assert.Equal("{\"Friends\":[]}", _reply.Value);
        }

        [Fact]
        public void DownloadsAreSavedThroughTheFileManager()
        {
            // Downloads are written through ManagerHelper.File, so it must be set before the
            // download starts.
            ManagerHelper.File = new FileManager("device", null, 4);
            DownloadCompletedArgs completed = null;
            double progress = 0;
            _network.OnDownloadCompleted += (s, e) => completed = e;
            _network.OnDownloadProgress += (s, e) => progress = e.Percentage;
            _network.TotalFilesForDownload = 2;
            _network.DownloadFileAsync(_address + "book/000.unity3d", "3\\000.unity3d");
            Pump(() => completed != null);
            Assert.Equal("3\\000.unity3d", completed.FileName);
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(_folder, "3", "000.unity3d")));
            // One completed file out of TotalFilesForDownload 2 gives 50 percent.
            Assert.Equal(50, progress);
        }

        [Fact]
        public void CallsWaitingPastTheTimeOutFail()
        {
            EvritroConstants.DefaultNetworkTimeout = 1;
            _network.GetStringAsync(_address + "slow", "POST", new Dictionary<string, string>());
            // A single Update of 2 s passes the 1 s timeout while /slow is still sleeping, so the
            // error event fires with no reply.
            _network.Update(2);
            Assert.Equal(_address + "slow", _error.Url);
            Assert.Null(_reply);
            Assert.False(_network.HasConnection);
        }

        [Fact]
        public void ErrorRepliesAndRefusedCallsReachTheErrorEvent()
        {
            _network.GetStringAsync(_address + "missing", "POST", new Dictionary<string, string>());
            Pump(() => _error != null);
            Assert.Equal(_address + "missing", _error.Url);
            // A 404 comes from a reachable server: it reaches the error event but leaves
            // HasConnection true.
            Assert.True(_network.HasConnection);

            _error = null;
            // Nothing listens on a freshly freed port, so the call is refused, and that case sets
            // HasConnection to false.
            _network.GetStringAsync("http://127.0.0.1:" + FreePort() + "/", "POST", new Dictionary<string, string>());
            Pump(() => _error != null);
            Assert.NotNull(_error);
            Assert.False(_network.HasConnection);
        }
    }
}
