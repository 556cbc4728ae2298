/*
 * Fetches a user's book shelf and the package details of a single book from the Velvetra services,
 * then reports the outcome through the OnGetShelf* and OnGetBook* events. Each request posts
 * account and device parameters through the shared ManagerHelper.Network object and attaches its
 * own completed and error handlers to that object's events, detaching them once a final answer
 * arrives. A response flagged as cached is held in a string field instead of being reported, so
 * the manager waits for the fresh response. If the network reports an error after that, the held
 * JSON is parsed and reported as a success. Parsed JSON dictionaries are copied into GetShelfArgs
 * or GetBookArgs, and a second class holds account and profile strings.
 */
using System;
using System.Collections.Generic;

namespace Velvetra.Device.Engine.Services
{
    #region Book Manager

    public class VelvetraBookManager
    {
        #region Variables
        /// <summary>
        /// Last cached shelf response, set by the completed handler when e.IsCached. A non-empty
        /// value makes the error handler report this JSON as a success instead of raising the error
        /// event.
        /// </summary>
        string _shelfString;
        /// <summary>
        /// Cached book response, playing the same role as _shelfString for the book request. The
        /// error handler clears it after parsing, so each cached copy is reported at most once.
        /// </summary>
        string _bookString;
        int _downloadedImages;
        /// <summary>
        /// Result of the most recent shelf parse. It is replaced by a new instance on every parse,
        /// so a subscriber that kept an earlier instance keeps its own list of books.
        /// </summary>
        GetShelfArgs _args;
        #endregion

        #region Interface
        #region Shelf

        /// <summary>
        /// Handlers are attached before the request is sent, so they are in place when the network
        /// raises completed or error. Nothing is returned: the result arrives through
        /// OnGetShelfCompleted or OnGetShelfError. Every parameter is sent as a string, and the
        /// position is the one current at call time.
        /// </summary>
        public void GetShelfAsync(GetShelfRequest request)
        {
            ManagerHelper.Network.OnGetStringCompleted += Network_GetShelf_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += Network_GetShelf_OnGetStringError;

            var parameters = new Dictionary<string, string>();
            parameters.Add("productKey", EvritroConstants.ProductKey);
            parameters.Add("velvetraIdKey", request.VelvetraIDKey);
            parameters.Add("authToken", request.AuthToken);
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            parameters.Add("deviceWidth", ManagerHelper.Screen.Width.ToString());
            parameters.Add("deviceHeight", ManagerHelper.Screen.Height.ToString());
            parameters.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString());
            parameters.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString());

            // Replace swaps every "{0}" in the URI template for the services version, so a version
            // of 3 puts "3" in each of those places.
            ManagerHelper.Network.GetStringAsync(Constants.URI_BOOK_SHELF.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()), "POST", parameters);
        }

        /// <summary>
        /// An error ends the request, so both handlers are detached first. With no cached copy, the
        /// error event is raised with the network's e.Value as its Message. With a cached copy,
        /// that JSON is reported through the completed event and the error event is not raised. If
        /// nothing subscribes to the completed event, that branch raises no event at all.
        /// </summary>
        void Network_GetShelf_OnGetStringError(object sender, Network.GetStringArgs e)
        {
            ManagerHelper.Network.OnGetStringCompleted -= Network_GetShelf_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_GetShelf_OnGetStringError;

            if (String.IsNullOrEmpty(_shelfString))
            {
                if (_getShelfError != null)
                    _getShelfError(this, new GetShelfArgs { Message = e.Value });
            }
            else
            {
                if (_getShelfCompleted != null)
                {
                    Dictionary<string, object> result = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(_shelfString);

                    // Convert.ToInt32 turns a null value into 0, so a null BookReturnCode takes
                    // the books branch below. A key that is absent throws KeyNotFoundException
                    // from the dictionary indexer.
                    int bookReturnCode = Convert.ToInt32(result["BookReturnCode"]);
                    string message = (result["Message"] == null ? "" : result["Message"].ToString());
                    string servicesVersion = (result["ServicesVersion"] == null ? "" : result["ServicesVersion"].ToString());

                    _args = new GetShelfArgs();
                    _args.BookReturnCode = bookReturnCode;
                    _args.Message = message;
                    _args.ServicesVersion = servicesVersion;

                    // Books are read only when the return code is 0. Any other code yields args
                    // that carry the code, message and version, with no books added.
                    if (bookReturnCode == 0)
                    {
                        // The cast expects the serializer to turn the JSON array into a List of
                        // dictionaries. Any other shape throws InvalidCastException.
                        List<Dictionary<string, object>> books = (List<Dictionary<string, object>>)result["Books"];

                        for (int c = 0; c < books.Count; c++)
                        {
                            Dictionary<string, object> book = books[c];

                            int volume = Convert.ToInt32(book["Volume"]);
                            string bookId = (book["BookId"] == null ? "" : book["BookId"].ToString());

                            string title = (book["Title"] == null ? "" : book["Title"].ToString());
                            int availabilityCode = Convert.ToInt32(book["AvailabilityCode"]);
                            // A null price converts to 0. Null text fields become empty strings,
                            // so a Book never holds null strings.
                            double price = Convert.ToDouble(book["Price"]);
                            string currency = (book["Currency"] == null ? "" : book["Currency"].ToString());
                            string coverImageUrl = (book["CoverImageUrl"] == null ? "" : book["CoverImageUrl"].ToString());
                            string version = (book["Version"] == null ? "" : book["Version"].ToString());

                            _args.Books.Add(new Book
                            {
                                Volume = volume,
                                AvailabilityCode = availabilityCode,
                                BookId = bookId,
                                CoverImageUrl = coverImageUrl,
                                Currency = currency,
                                Price = price,
                                Title = title,
                                Version = version
                            });
                        }
                    }

                    if (_getShelfCompleted != null)
                        _getShelfCompleted(this, _args);
                }
            }
        }

        /// <summary>
        /// A cached result is only stored: the handlers stay attached and no event is raised,
        /// because a fresh response or an error is still expected. A fresh result clears the cache,
        /// detaches the handlers and is parsed. If that result is null or empty, or nobody
        /// subscribes to the completed event, the request ends without any event.
        /// </summary>
        void Network_GetShelf_OnGetStringCompleted(object sender, Network.GetStringArgs e)
        {
            if (e.IsCached)
            {
                _shelfString = e.Value;
            }
            else
            {
                // Clearing the field stops a later shelf request's error handler from falling back
                // on this response.
                _shelfString = null;
                ManagerHelper.Network.OnGetStringCompleted -= Network_GetShelf_OnGetStringCompleted;
                ManagerHelper.Network.OnGetStringError -= Network_GetShelf_OnGetStringError;

                if (_getShelfCompleted != null && !String.IsNullOrEmpty(e.Value))
                {
                    Dictionary<string, object> result = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int bookReturnCode = Convert.ToInt32(result["BookReturnCode"]);
                    string message = (result["Message"] == null ? "" : result["Message"].ToString());
                    string servicesVersion = (result["ServicesVersion"] == null ? "" : result["ServicesVersion"].ToString());

                    _args = new GetShelfArgs();
                    _args.BookReturnCode = bookReturnCode;
                    _args.Message = message;
                    _args.ServicesVersion = servicesVersion;

                    if (bookReturnCode == 0)
                    {
                        List<Dictionary<string, object>> books = (List<Dictionary<string, object>>)result["Books"];

                        for (int c = 0; c < books.Count; c++)
                        {
                            Dictionary<string, object> book = books[c];

                            int volume = Convert.ToInt32(book["Volume"]);
                            string bookId = (book["BookId"] == null ? "" : book["BookId"].ToString());

                            string title = (book["Title"] == null ? "" : book["Title"].ToString());
                            int availabilityCode = Convert.ToInt32(book["AvailabilityCode"]);
                            double price = Convert.ToDouble(book["Price"]);
                            string currency = (book["Currency"] == null ? "" : book["Currency"].ToString());
                            string coverImageUrl = (book["CoverImageUrl"] == null ? "" : book["CoverImageUrl"].ToString());
                            string version = (book["Version"] == null ? "" : book["Version"].ToString());

                            _args.Books.Add(new Book
                            {
                                Volume = volume,
                                AvailabilityCode = availabilityCode,
                                BookId = bookId,
                                CoverImageUrl = coverImageUrl,
                                Currency = currency,
                                Price = price,
                                Title = title,
                                Version = version
                            });
                        }
                    }

                    if (_getShelfCompleted != null)
                        _getShelfCompleted(this, _args);
                }
            }
        }

        public delegate void GetShelfCompleted(object sender, GetShelfArgs e);
        private GetShelfCompleted _getShelfCompleted;
        /// <summary>
        /// The custom accessors keep subscribers in the private field, so the handlers can test it
        /// for null and invoke it directly.
        /// </summary>
        public event GetShelfCompleted OnGetShelfCompleted
        {
            add { _getShelfCompleted += value; }
            remove { _getShelfCompleted -= value; }
        }

        public delegate void GetShelfError(object sender, GetShelfArgs e);
        private GetShelfError _getShelfError;
        public event GetShelfError OnGetShelfError
        {
            add { _getShelfError += value; }
            remove { _getShelfError -= value; }
        }

        #endregion

        #region Book

        /// <summary>
        /// Follows the same flow as GetShelfAsync, but it posts bookId instead of productKey and
        /// targets the book URI. Results arrive through OnGetBookCompleted or OnGetBookError.
        /// </summary>
        public void GetBookAsync(GetBookRequest request)
        {
            ManagerHelper.Network.OnGetStringCompleted += Network_GetBook_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += Network_GetBook_OnGetStringError;

            var parameters = new Dictionary<string, string>();
            parameters.Add("bookId", request.BookID);
            parameters.Add("velvetraIdKey", request.VelvetraIDKey);
            parameters.Add("authToken", request.AuthToken);
            parameters.Add("clientVersion", EvritroConstants.ClientVersion);
            parameters.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            parameters.Add("deviceString", ManagerHelper.Hardware.ID);
            parameters.Add("deviceWidth", ManagerHelper.Screen.Width.ToString());
            parameters.Add("deviceHeight", ManagerHelper.Screen.Height.ToString());
            parameters.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString());
            parameters.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString());

            ManagerHelper.Network.GetStringAsync(Constants.URI_BOOK_BOOK.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()), "POST", parameters);
        }

        /// <summary>
        /// Unlike the shelf handler, the cached JSON is parsed even when nothing subscribes to the
        /// completed event. The subscriber check comes only just before raising it.
        /// </summary>
        void Network_GetBook_OnGetStringError(object sender, Network.GetStringArgs e)
        {
            ManagerHelper.Network.OnGetStringCompleted -= Network_GetBook_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= Network_GetBook_OnGetStringError;

            if (String.IsNullOrEmpty(_bookString))
            {
                if (_getBookError != null)
                    _getBookError(this, new GetBookArgs { Message = e.Value });
            }
            else
            {
                Dictionary<string, object> result = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(_bookString);
                // Cleared right after parsing, so a later book request's error cannot report this
                // response again.
                _bookString = null;

                int bookReturnCode = Convert.ToInt32(result["BookReturnCode"]);
                string message = (result["Message"] == null ? "" : result["Message"].ToString());
                string servicesVersion = (result["ServicesVersion"] == null ? "" : result["ServicesVersion"].ToString());
                string packageUrl = (result["PackageUrl"] == null ? "" : result["PackageUrl"].ToString());
                // A null NumberOfPackages converts to 0, and a null PackageUrl becomes an empty
                // string.
                int numberOfPackages = Convert.ToInt32(result["NumberOfPackages"]);

                var args = new GetBookArgs { BookReturnCode = bookReturnCode, Message = message, ServicesVersion = servicesVersion,
                    PackageUrl = packageUrl, NumberOfPackages = numberOfPackages};

                if (_getBookCompleted != null)
                    _getBookCompleted(this, args);
            }
        }

        void Network_GetBook_OnGetStringCompleted(object sender, Network.GetStringArgs e)
        {
            // Same caching rule as the shelf handler: a cached value is stored and the request
            // stays open for the fresh response.
            if (e.IsCached)
            {
                _bookString = e.Value;
            }
            else
            {
                _bookString = null;

                ManagerHelper.Network.OnGetStringError -= Network_GetBook_OnGetStringError;
                ManagerHelper.Network.OnGetStringCompleted -= Network_GetBook_OnGetStringCompleted;

                // This guard also covers the invocation below, which runs without a second null
                // check.
                if (_getBookCompleted != null && !String.IsNullOrEmpty(e.Value))
                {
                    Dictionary<string, object> result = (Dictionary<string, object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int bookReturnCode = Convert.ToInt32(result["BookReturnCode"]);
                    string message = (result["Message"] == null ? "" : result["Message"].ToString());
                    string servicesVersion = (result["ServicesVersion"] == null ? "" : result["ServicesVersion"].ToString());
                    string packageUrl = (result["PackageUrl"] == null ? "" : result["PackageUrl"].ToString());
                    int numberOfPackages = Convert.ToInt32(result["NumberOfPackages"]);

                    var args = new GetBookArgs
                    {
                        BookReturnCode = bookReturnCode,
                        Message = message,
                        ServicesVersion = servicesVersion,
                        PackageUrl = packageUrl,
                        NumberOfPackages = numberOfPackages,
                    };

                    _getBookCompleted(this, args);
                }
            }
        }

        public delegate void GetBookCompleted(object sender, GetBookArgs e);
        private GetBookCompleted _getBookCompleted;
        /// <summary>
        /// Same accessor pattern as the shelf events, backed by _getBookCompleted.
        /// </summary>
        public event GetBookCompleted OnGetBookCompleted
        {
            add { _getBookCompleted += value; }
            remove { _getBookCompleted -= value; }
        }

        public delegate void GetBookError(object sender, GetBookArgs e);
        private GetBookError _getBookError;
        /// <summary>
        /// Backed by _getBookError, which the error handler raises only when no cached book
        /// response is held.
        /// </summary>
        public event GetBookError OnGetBookError
        {
            add { _getBookError += value; }
            remove { _getBookError -= value; }
        }

        #endregion
        #endregion
    }

    #endregion

    /// <summary>
    /// A plain holder of account and profile strings, including an auth token and a Velvetra ID
    /// key. Every property starts null, and nothing in the class validates the properties or links
    /// them to each other.
    /// </summary>
    public class VelvetraIDInfo
    {
        public VelvetraIDInfo() { }

        public string VelvetraIDKey { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string UserName { get; set; }
        public string FacebookId { get; set; }

        public string Gender { get; set; }
        public string Phone { get; set; }
        public string ZipCode { get; set; }
        public string Address { get; set; }
        public string AddressNumber { get; set; }
        public string Neighborhood { get; set; }
        public string State { get; set; }
        public string City { get; set; }
        public string AuthToken { get; set; }
        public string Picture { get; set; }
    }
}
