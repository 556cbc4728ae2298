// Stand-in for the Velvetra services: ID, Facebook, friends, score, ad, pay, pre-auth, pulse and book endpoints,
// kept in memory. Requests are form fields; replies are JSON. The method is the last segment of the path.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace VelvetraServices
{
    public class ServicesServer : IDisposable
    {
        #region Model

        class User
        {
            public string Key, Token, Email, Password, UserName, FacebookId;
        }

        class Order
        {
            public string UserKey, Item;
            public bool Paid;
        }

        record Book(string Id, int Volume, string Title, double Price, string Currency, int Packages);

        // Auth: 0 none, 1 velvetraIdKey + authToken required, 2 checked when velvetraIdKey is given (anonymous otherwise)
        record Route(string CodeKey, bool NeedsProduct, int Auth, Func<Req, Dictionary<string, object>> Run);

        /// <summary>One request: its form fields, the reply-code key of its area and the signed-in user.</summary>
        class Req
        {
            public NameValueCollection Form;
            public string CodeKey;
            public User User;

            public string this[string name] { get { return Form[name] ?? string.Empty; } }

            /// <summary>A reply with the code, the message and every key the area's clients read even on error.</summary>
            public Dictionary<string, object> Reply(int code, string message)
            {
                var r = new Dictionary<string, object> { [CodeKey] = code, ["Message"] = message, ["ServicesVersion"] = "1" };
                if (CodeKey == "IdReturnCode")
                {
                    r["VelvetraIdKey"] = null;
                    r["AuthToken"] = null;
                    r["ProductRequirePassword"] = true;
                    r["PreAuthToken"] = null;
                    r["URL"] = null;
                }
                else if (CodeKey == "ScoreReturnCode")
                    r["ScoreItems"] = new List<object>();
                else if (CodeKey == "ReturnCode")
                    r["EvritroPayOrderKey"] = null;
                else if (CodeKey == "BookReturnCode")
                {
                    r["PackageUrl"] = null;
                    r["NumberOfPackages"] = 0;
                }
                return r;
            }
        }

        /// <summary>The area's codes for: invalid product key, unknown Velvetra ID, wrong auth token.</summary>
        static int[] Codes(string codeKey)
        {
            return codeKey == "FriendReturnCode" ? new[] { 2, 6, 7 } : codeKey == "BookReturnCode" ? new[] { 2, 9, 9 } : new[] { 2, 7, 10 };
        }

        static readonly Book[] Catalogue =
        {
            new Book("1", 1, "The Magic Farm", 0, "USD", 16), // 000 + cover, 12 story pages, end page, credits (Book/Pages.xml)
            new Book("2", 2, "The Magic Farm 2", 1.99, "USD", 1),
        };

        #endregion

        #region Variables

        readonly object _lock = new object();
        readonly Dictionary<string, Route> _routes;
        readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        readonly Dictionary<string, User> _brokerUsers = new Dictionary<string, User>();
        readonly Dictionary<string, (int Score, string DeviceTypeCode)> _scores = new Dictionary<string, (int, string)>();
        readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
        readonly HashSet<(string UserKey, string Item)> _purchases = new HashSet<(string, string)>();
        readonly Dictionary<string, string> _preAuth = new Dictionary<string, string>();
        readonly byte[] _blankPng = Png.Blank(4, 4);
        SampleBook _sampleBook;
        HttpListener _listener;

        /// <summary>Feedback texts received ("name &lt;email&gt; [type]: text").</summary>
        public readonly List<string> Feedback = new List<string>();

        #endregion

        public ServicesServer()
        {
            const string id = "IdReturnCode", rc = "ReturnCode", fr = "FriendReturnCode", sc = "ScoreReturnCode", bk = "BookReturnCode";
            _routes = new Dictionary<string, Route>
            {
                ["CreateSimpleVelvetraID"] = new Route(id, true, 0, CreateSimple),
                ["Authenticate"] = new Route(id, true, 0, Authenticate),
                ["ReAuthenticate"] = new Route(id, true, 1, q => SignedIn(q, q.User)),
                ["AuthenticateBroker"] = new Route(id, true, 0, Broker),
                ["AuthenticateFacebook"] = new Route(id, true, 0, Broker),
                ["UpdateUsername"] = new Route(id, false, 0, UpdateUsername),
                ["ResetPassword"] = new Route(id, false, 0, q => ByEmail(q["email"]) == null ? q.Reply(6, "E-mail not found") : q.Reply(0, "Password reset sent")),
                ["SubmitFeedback"] = new Route(id, true, 1, SubmitFeedback),
                ["ReportProductUsage"] = new Route(rc, true, 0, ReportProductUsage),
                ["GetPreAuthToken"] = new Route(id, true, 0, GetPreAuthToken),
                ["GetPreAuthStatus"] = new Route(id, true, 0, GetPreAuthStatus),
                ["Pair"] = new Route(id, false, 0, Pair),
                ["GetFriendList"] = new Route(fr, true, 1, q => Friends(q, false)),
                ["GetCombinedFriendList"] = new Route(fr, true, 1, q => Friends(q, true)),
                ["SubmitScore"] = new Route(sc, true, 1, SubmitScore),
                ["RetrieveScore"] = new Route(sc, true, 0, q => Ranking(q.Reply(0, string.Empty))),
                ["RetrieveAd"] = new Route("AdReturnCode", true, 0, RetrieveAd),
                ["CreateOrder"] = new Route(rc, true, 1, CreateOrder),
                ["ConfirmOrder"] = new Route(rc, true, 1, ConfirmOrder),
                ["SavePulses"] = new Route(rc, false, 0, q => q.Reply(0, string.Empty)),
                ["GetShelf"] = new Route(bk, true, 2, GetShelf),
                ["GetBook"] = new Route(bk, false, 2, GetBook),
            };
        }

        #region Server

        /// <summary>Address of the server, e.g. http://127.0.0.1:5080 (no trailing slash).</summary>
        public string BaseAddress { get; private set; }

        public TextWriter Log { get; set; }

        /// <summary>Listens on 127.0.0.1:port; port 0 picks a free one.</summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = "http://127.0.0.1:" + port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseAddress + "/");
            _listener.Start();
            new Thread(Loop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            if (_listener != null)
                _listener.Close();
        }

        void Loop()
        {
            while (true)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch { return; }
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    // A client that went away (a call given up, a test ended) must not end the process.
                    try { Serve(context); }
                    catch (Exception) { context.Response.Abort(); }
                });
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] bytes;
                string contentType;
                lock (_lock)
                    bytes = Answer(path, body, context.Request.Url.Query, out contentType);
                response.ContentType = contentType;
                if (Log != null)
                    Log.WriteLine(context.Request.HttpMethod + " " + path + " -> " + (bytes == null ? "404" : "200"));
                if (bytes == null)
                    response.StatusCode = 404;
                else
                    response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                response.StatusCode = 500;
                if (Log != null)
                    Log.WriteLine(ex);
            }
            response.Close();
        }

        byte[] Answer(string path, string body, string query, out string contentType)
        {
            contentType = "application/json; charset=utf-8";
            string method = path.Substring(path.LastIndexOf('/') + 1);
            if (!_routes.TryGetValue(method, out Route route))
            {
                contentType = "application/octet-stream";
                if (path.StartsWith("/Content/Book"))
                {
                    string[] parts = path.Substring("/Content/Book".Length).Split('/', 2);
                    return parts.Length == 2 ? BookContent(parts[0], parts[1]) : null;
                }
                contentType = "image/png";
                return path.EndsWith(".png") ? _blankPng : null;
            }

            NameValueCollection form = HttpUtility.ParseQueryString(body);
            form.Add(HttpUtility.ParseQueryString(query));
            var q = new Req { Form = form, CodeKey = route.CodeKey };
            Dictionary<string, object> reply = null;
            if (route.NeedsProduct && q["productKey"] == string.Empty)
                reply = q.Reply(Codes(route.CodeKey)[0], "Invalid product key");
            else if (route.Auth == 1 || (route.Auth == 2 && q["velvetraIdKey"] != string.Empty))
                reply = Check(q);
            reply = reply ?? route.Run(q);
            byte[] json = JsonSerializer.SerializeToUtf8Bytes(reply);
            if (method != "GetCombinedFriendList" || string.Equals(q["disableGzipPack"], "True", StringComparison.OrdinalIgnoreCase))
                return json;
            contentType = "application/x-gzip";
            var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionLevel.Optimal))
                gzip.Write(json, 0, json.Length);
            return packed.ToArray();
        }

        /// <summary>
        /// The files of a book under its PackageUrl (Texts.zip, NNN.unity3d): book 1 is the sample of the Book folder; null answers 404.
        /// </summary>
        protected virtual byte[] BookContent(string bookId, string file)
        {
            if (bookId != "1")
                return null;
            _sampleBook = _sampleBook ?? new SampleBook(Path.Combine(AppContext.BaseDirectory, "Book"));
            return _sampleBook.File(file);
        }

        #endregion

        #region Test calls

        /// <summary>Marks an order as paid, as the store would. For tests only: no HTTP endpoint reaches it.</summary>
        public bool MarkOrderPaid(string orderKey)
        {
            lock (_lock)
            {
                if (!_orders.TryGetValue(orderKey ?? string.Empty, out Order order))
                    return false;
                order.Paid = true;
                return true;
            }
        }

        #endregion

        #region ID

        User NewUser(string email, string password, string userName, string facebookId)
        {
            var u = new User { Key = Guid.NewGuid().ToString(), Token = Guid.NewGuid().ToString("N"), Email = email, Password = password, UserName = userName, FacebookId = facebookId };
            _users[u.Key] = u;
            return u;
        }

        User ByEmail(string email)
        {
            return _users.Values.FirstOrDefault(u => u.Email != string.Empty && string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        bool NameTaken(string userName, User self)
        {
            return _users.Values.Any(u => u != self && string.Equals(u.UserName, userName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Sets q.User when velvetraIdKey and authToken match a user; otherwise answers the area's refusal.</summary>
        Dictionary<string, object> Check(Req q)
        {
            if (!_users.TryGetValue(q["velvetraIdKey"], out q.User))
                return q.Reply(Codes(q.CodeKey)[1], "Velvetra ID not found");
            return q.User.Token == q["authToken"] ? null : q.Reply(Codes(q.CodeKey)[2], "Authentication expired");
        }

        /// <summary>The success reply of an authentication, with the whole VelvetraIdInfo.</summary>
        Dictionary<string, object> SignedIn(Req q, User u)
        {
            var info = new Dictionary<string, object>
            {
                ["Email"] = u.Email,
                ["Name"] = u.UserName,
                ["UserName"] = u.UserName,
                ["FacebookId"] = u.FacebookId,
                ["AuthToken"] = u.Token,
                ["Picture"] = BaseAddress + "/ID/Picture/" + u.Key + ".png",
            };
            foreach (string key in new[] { "BirthDate", "Gender", "Phone", "ZipCode", "Address", "AddressNumber", "Neighborhood", "State", "City" })
                info[key] = null;
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["VelvetraIdKey"] = u.Key;
            r["AuthToken"] = u.Token;
            r["VelvetraIdInfo"] = info;
            return r;
        }

        Dictionary<string, object> CreateSimple(Req q)
        {
            if (q["email"] == string.Empty || q["password"] == string.Empty || q["userName"] == string.Empty)
                return q.Reply(1, "E-mail, password and user name are required");
            if (ByEmail(q["email"]) != null)
                return q.Reply(9, "E-mail already exists");
            if (NameTaken(q["userName"], null))
                return q.Reply(8, "User name already exists");
            return SignedIn(q, NewUser(q["email"], q["password"], q["userName"], string.Empty));
        }

        Dictionary<string, object> Authenticate(Req q)
        {
            User u = ByEmail(q["email"]);
            if (u == null)
                return q.Reply(6, "E-mail not found");
            if (u.Password != q["password"])
                return q.Reply(5, "Wrong password");
            return SignedIn(q, u);
        }

        /// <summary>Broker (Facebook) sign-in: one user per access token.</summary>
        Dictionary<string, object> Broker(Req q)
        {
            string token = q["accessToken"];
            if (token == string.Empty)
                return q.Reply(1, "Access token required");
            if (!_brokerUsers.TryGetValue(token, out User u))
            {
                string n = (_brokerUsers.Count + 1).ToString();
                u = _brokerUsers[token] = NewUser(string.Empty, null, "Facebook user " + n, "fb" + n);
            }
            return SignedIn(q, u);
        }

        Dictionary<string, object> UpdateUsername(Req q)
        {
            if (!_users.TryGetValue(q["velvetraIdKey"], out User u))
                return q.Reply(7, "Velvetra ID not found");
            if (q["userName"] == string.Empty)
                return q.Reply(1, "User name required");
            if (NameTaken(q["userName"], u))
                return q.Reply(8, "User name already exists");
            u.UserName = q["userName"];
            return q.Reply(0, string.Empty);
        }

        Dictionary<string, object> SubmitFeedback(Req q)
        {
            Feedback.Add(q["name"] + " <" + q["email"] + "> [" + q["feedbackTypeCode"] + "]: " + q["text"]);
            return q.Reply(0, string.Empty);
        }

        Dictionary<string, object> ReportProductUsage(Req q)
        {
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["Providers"] = new List<Dictionary<string, object>>
            {
                new Dictionary<string, object>
                {
                    ["ProviderURL"] = BaseAddress + "/Facebook/Login",
                    ["IsNative"] = true,
                    ["AuthProviderTypeCode"] = 1,
                    ["ButtonImageURL"] = BaseAddress + "/ID/Provider/Facebook.png",
                    ["ClientKey"] = "velvetra-services-stand-in",
                    ["ReturnURL"] = BaseAddress + "/Facebook/Return",
                    ["Scope"] = "email",
                    ["SecretKey"] = string.Empty,
                },
            };
            return r;
        }

        #endregion

        #region Pre-auth (device pairing)

        Dictionary<string, object> PreAuthReply(Dictionary<string, object> r, string token)
        {
            r["PreAuthToken"] = token;
            r["URL"] = BaseAddress + "/PreAuth/Pair";
            return r;
        }

        Dictionary<string, object> GetPreAuthToken(Req q)
        {
            string token = Guid.NewGuid().ToString("N");
            _preAuth[token] = null;
            return PreAuthReply(q.Reply(0, string.Empty), token);
        }

        Dictionary<string, object> GetPreAuthStatus(Req q)
        {
            string token = q["preAuthToken"];
            if (!_preAuth.TryGetValue(token, out string userKey))
                return PreAuthReply(q.Reply(1, "Unknown pre-auth token"), token);
            return PreAuthReply(userKey == null ? q.Reply(14, "Waiting") : SignedIn(q, _users[userKey]), token);
        }

        /// <summary>The stand-in's own pairing page: confirms a pre-auth token with e-mail and password.</summary>
        Dictionary<string, object> Pair(Req q)
        {
            if (!_preAuth.ContainsKey(q["preAuthToken"]))
                return q.Reply(1, "Unknown pre-auth token");
            Dictionary<string, object> r = Authenticate(q);
            if ((int)r["IdReturnCode"] == 0)
                _preAuth[q["preAuthToken"]] = (string)r["VelvetraIdKey"];
            return r;
        }

        #endregion

        #region Friends, score, ad

        Dictionary<string, object> Friends(Req q, bool combined)
        {
            List<User> found = _users.Values.Where(u => u != q.User && u.UserName.Contains(q["nameToFind"], StringComparison.OrdinalIgnoreCase)).ToList();
            int.TryParse(q["displayStart"], out int start);
            int.TryParse(q["displayLenght"], out int length);
            List<Dictionary<string, object>> page = found.Skip(start).Take(length > 0 ? length : found.Count)
                .Select(u => new Dictionary<string, object>
                {
                    ["VelvetraIdKey"] = u.Key,
                    ["Username"] = u.UserName,
                    ["Picture"] = BaseAddress + "/ID/Picture/" + u.Key + ".png",
                    ["FacebookId"] = u.FacebookId,
                }).ToList();
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["TotalFriends"] = found.Count;
            if (combined)
                r["Friends"] = page;
            else
            {
                r["EvritroFriends"] = page;
                r["FacebookFriends"] = page.Where(f => (string)f["FacebookId"] != string.Empty).ToList();
            }
            return r;
        }

        Dictionary<string, object> SubmitScore(Req q)
        {
            if (!int.TryParse(q["score"], out int score))
                return q.Reply(1, "Invalid score");
            if (!_scores.TryGetValue(q.User.Key, out var best) || score > best.Score)
                _scores[q.User.Key] = (score, q["deviceTypeCode"]);
            return Ranking(q.Reply(0, string.Empty));
        }

        /// <summary>Adds the ranking (best score per user, highest first) to a reply.</summary>
        Dictionary<string, object> Ranking(Dictionary<string, object> r)
        {
            r["ScoreItems"] = _scores.OrderByDescending(s => s.Value.Score).Select((s, i) => new Dictionary<string, object>
            {
                ["Position"] = i + 1,
                ["VelvetraIdKey"] = s.Key,
                ["Username"] = _users[s.Key].UserName,
                ["Score"] = s.Value.Score,
                ["DeviceTypeCode"] = int.TryParse(s.Value.DeviceTypeCode, out int d) ? d : 0,
                ["CountryCode"] = string.Empty,
            }).ToList();
            return r;
        }

        Dictionary<string, object> RetrieveAd(Req q)
        {
            if (!int.TryParse(q["adIndex"], out int index) || index < 0)
                return q.Reply(1, "Invalid ad index");
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["AdSource"] = 0;
            r["PubId"] = string.Empty;
            r["ImageUrl"] = BaseAddress + "/Ad/Image/" + index + ".png";
            r["AdTargetType"] = 0;
            r["TargetKey"] = BaseAddress + "/Ad/Target/" + index;
            return r;
        }

        #endregion

        #region Pay

        Dictionary<string, object> CreateOrder(Req q)
        {
            if (!int.TryParse(q["amount"], out int _) || q["productItem"] == string.Empty)
                return q.Reply(1, "Invalid order");
            string key = Guid.NewGuid().ToString();
            _orders[key] = new Order { UserKey = q.User.Key, Item = q["productItem"] };
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["EvritroPayOrderKey"] = key;
            return r;
        }

        Dictionary<string, object> ConfirmOrder(Req q)
        {
            if (!_orders.TryGetValue(q["orderKey"], out Order order) || order.UserKey != q.User.Key)
                return q.Reply(1, "Order not found");
            if (!order.Paid)
                return q.Reply(1, "Order not paid");
            _purchases.Add((q.User.Key, order.Item));
            return q.Reply(0, string.Empty);
        }

        #endregion

        #region Books

        bool Owns(User u, Book b)
        {
            return b.Price == 0 || (u != null && _purchases.Contains((u.Key, b.Id)));
        }

        Dictionary<string, object> GetShelf(Req q)
        {
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["Books"] = Catalogue.Select(b => new Dictionary<string, object>
            {
                ["Volume"] = b.Volume,
                ["BookId"] = b.Id,
                ["Title"] = b.Title,
                ["AvailabilityCode"] = Owns(q.User, b) ? 0 : 1,
                ["Price"] = b.Price,
                ["Currency"] = b.Currency,
                ["CoverImageUrl"] = BaseAddress + "/Content/Cover" + b.Id + ".png",
                ["Version"] = "1",
            }).ToList();
            return r;
        }

        Dictionary<string, object> GetBook(Req q)
        {
            Book book = Catalogue.FirstOrDefault(b => b.Id == q["bookId"]);
            if (book == null)
                return q.Reply(10, "Invalid book");
            if (!Owns(q.User, book))
                return q.Reply(8, "Verify books: this book is not paid");
            Dictionary<string, object> r = q.Reply(0, string.Empty);
            r["PackageUrl"] = BaseAddress + "/Content/Book" + book.Id;
            r["NumberOfPackages"] = book.Packages;
            return r;
        }

        #endregion
    }
}
