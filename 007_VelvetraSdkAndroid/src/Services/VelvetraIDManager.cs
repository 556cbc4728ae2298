/*
 * Wraps a remote account service for sign-in, account creation, username update, password reset,
 * feedback and usage reporting. Each public request method attaches a private completion and error
 * handler pair to the shared ManagerHelper.Network events, builds a form dictionary and POSTs it
 * to a URL constant whose "{0}" is replaced by the services version. Because those network events
 * are shared by every request, each handler first checks the reply URL for a fragment naming its
 * own operation and ignores any other reply. On a match it detaches both handlers of its pair,
 * then raises the matching public event. A successful sign-in reply is encrypted and saved to
 * "auth.evritro"; LoadAuthFile reads that file back into CurrentUser and, off Windows, re-checks
 * it with ReAuthenticate.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Velvetra.Device.Engine.IO;
using Velvetra.Device.Engine.Network;

namespace Velvetra.Device.Engine.Services
    {
    //Esta classe contém métodos que interagem com o Velvetra ID.
    //Os métodos são:
    //CreateSimpleVelvetraIDAsync 
    //AuthenticateAsync
    //SubmitFeedbackAsync 
    //LoadAuthFile
    //ReportProductUsage
    //UpdateUsernameAsync
    //ResetPasswordAsync
    public class VelvetraIDManager
        {
        /// <summary>
        /// Each operation has a completed and an error delegate that share one args type; the error
        /// side only fills Message, while the completed side also carries IdReturnCode and any
        /// reply fields.
        /// </summary>
        public delegate void AuthenticateEmailCompleted(object sender, AuthenticateEmailResponseArgs e);
        public delegate void AuthenticateError(object sender, AuthenticateEmailResponseArgs e);
        public delegate void CreateVelvetraIdCompleted(object sender, CreateVelvetraIDArgs e);
        public delegate void CreateVelvetraIdError(object sender, CreateVelvetraIDArgs e);
        public delegate void UpdateUserNameCompleted(object sender, UpdateUsernameArgs e);
        public delegate void UpdateUserNameError(object sender, UpdateUsernameArgs e);
        public delegate void ResetPasswordCompleted(object sender, ResetPasswordArgs e);
        public delegate void ResetPasswordError(object sender, ResetPasswordArgs e);
        public delegate void SubmitFeedbackCompleted(object sender, SubmitFeedbackArgs e);
        public delegate void SubmitFeedbackError(object sender, SubmitFeedbackArgs e);
        //Eventos
        private AuthenticateEmailCompleted _authenticateEmailCompleted;
        private AuthenticateError _authenticateError;
        private CreateVelvetraIdCompleted _createVelvetraIdCompleted;
        private CreateVelvetraIdError _createVelvetraIdError;
        private UpdateUserNameCompleted _updateUserNameCompleted;
        private UpdateUserNameError _updateUserNameError;
        private ResetPasswordCompleted _resetPasswordCompleted;
        private ResetPasswordError _resetPasswordError;
        private SubmitFeedbackCompleted _submitFeedbackCompleted;
        private SubmitFeedbackError _submitFeedbackError;
        /// <summary>
        /// Holds the manager passed to ReportProductUsage so that its completion handler can detach
        /// from that same instance; it is assigned after GetStringAsync returns.
        /// </summary>
        INetworkManager _manager;

        /// <summary>
        /// Static, so it is shared by every instance of this class. It turns true once a non-empty
        /// usage reply arrives, and from then on ReportProductUsage does nothing.
        /// </summary>
        public static bool HasReportedUsage;

        /// <summary>
        /// Filled only by the usage reply handler, which appends to it and never clears it, so the
        /// list stays empty until a usage report succeeds.
        /// </summary>
        public List<VelvetraIDProvider> Providers = new List<VelvetraIDProvider>();

        /// <summary>
        /// A new instance starts with an empty Providers list and a null CurrentUser. No user is
        /// known until LoadAuthFile or an authentication reply fills CurrentUser.
        /// </summary>
        public VelvetraIDManager()
            {
            Providers = new List<VelvetraIDProvider>();
            }

        /// <summary>
        /// Filled from the saved file by LoadAuthFile and replaced by each successful
        /// authentication reply. It is set to null at the start of every matching authentication
        /// reply and by Logout, so a rejected sign-in leaves no user.
        /// </summary>
        public VelvetraIDInfo CurrentUser { get; set; }

        /// <summary>
        /// Set to true only before the ReAuthenticate call made from a loaded file. Both
        /// authentication handlers set it back to false, but AuthenticateAsync and
        /// AuthenticateBroker never set it to true.
        /// </summary>
        public bool IsAuthenticating { get; set; }

        /// <summary>
        /// The explicit accessors only combine or remove delegates on the private fields, and the
        /// handlers invoke those fields directly. Subscribing the same handler twice makes it run
        /// twice per raise.
        /// </summary>
        public event AuthenticateEmailCompleted OnAuthenticateEmailCompleted
            {
            add
                {
                _authenticateEmailCompleted += value;
                }
            remove
                {
                _authenticateEmailCompleted -= value;
                }
            }
        public event AuthenticateError OnAuthenticateError
        {
            add
            {
                _authenticateError += value;
            }
            remove
            {
                _authenticateError -= value;
            }
        }
        public event CreateVelvetraIdCompleted OnCreateVelvetraIdCompleted
            {
            add
                {
                _createVelvetraIdCompleted += value;
                }
            remove
                {
                _createVelvetraIdCompleted -= value;
                }
            }
        public event CreateVelvetraIdError OnCreateVelvetraIdError
            {
            add
                {
                _createVelvetraIdError += value;
                }
            remove
                {
                _createVelvetraIdError -= value;
                }
            }
        /// <summary>
        /// Raised when a username update reply arrives, despite the shorter event name.
        /// </summary>
        public event UpdateUserNameCompleted OnUpdateCompleted
            {
            add
                {
                _updateUserNameCompleted += value;
                }
            remove
                {
                _updateUserNameCompleted -= value;
                }
            }
        public event UpdateUserNameError OnUpdateUsernameError
        {
            add
            {
                _updateUserNameError += value;
            }
            remove
            {
                _updateUserNameError -= value;
            }
        }
        public event ResetPasswordCompleted OnResetPasswordCompleted
            {
            add
                {
                _resetPasswordCompleted += value;
                }
            remove
                {
                _resetPasswordCompleted -= value;
                }
            }
        public event ResetPasswordError OnResetPasswordError
        {
            add
            {
                _resetPasswordError += value;
            }
            remove
            {
                _resetPasswordError -= value;
            }
        }
        public event SubmitFeedbackCompleted OnSubmitFeedbackCompleted
            {
            add
                {
                _submitFeedbackCompleted += value;
                }
            remove
                {
                _submitFeedbackCompleted -= value;
                }
            }
        public event SubmitFeedbackError OnSubmitFeedbackError
        {
            add
            {
                _submitFeedbackError += value;
            }
            remove
            {
                _submitFeedbackError -= value;
            }
        }

        //Método que autentica o usuário no Velvetra ID, utilizando o e-mail como correspondência.
        public void AuthenticateAsync(AuthenticateRequest request)
            {
            // Uses the authentication handler pair that ReAuthenticate and AuthenticateBroker also
            // use. The handlers are attached before the request is sent so that its reply cannot
            // arrive unobserved, and they are detached by whichever matching reply or error comes
            // first.
            ManagerHelper.Network.OnGetStringCompleted += _networkManager_Authenticate_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += _networkManager_OnGetStringError; ;

            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("productKey", EvritroConstants.ProductKey);
            postData.Add("email", request.Email);
            postData.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            postData.Add("deviceString", ManagerHelper.Hardware.ID);
            // Coordinates are formatted with the invariant culture, so the decimal separator is
            // always a dot whatever the device locale: a latitude of -23.5 is sent as "-23.5",
            // never "-23,5".
            postData.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture));
            postData.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            postData.Add("clientVersion", EvritroConstants.ClientVersion);
            
            // An empty or null password leaves the field out, which makes this an email-only
            // request. The reply's ProductRequirePassword flag then reaches the caller as
            // IsProductRequiredPassword.
            if (!string.IsNullOrEmpty(request.Password))
                postData.Add("password", request.Password);
            // String.Replace substitutes every "{0}" in the URL constant with the services
            // version's string form. The method returns at once, and the result arrives later
            // through the handlers attached above.
            ManagerHelper.Network.GetStringAsync(Constants.URI_ID_AUTHENTICATE.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
            }


        //Método que envia comentários, relatos de problemas ou qualquer mensagem do usuáro para a Velvetra.
        public void SubmitFeedbackAsync(SubmitFeedbackRequest request)
            {
            // The try wraps both the handler subscription and the request start. An exception
            // thrown here, for example while reading hardware or location data, is reported
            // through the feedback error event with the exception's message rather than thrown to
            // the caller.
            try
                {
                ManagerHelper.Network.OnGetStringCompleted += _networkManager_SubmitFeedback_OnGetStringCompleted;
                ManagerHelper.Network.OnGetStringError += _networkManager_SubmitFeedback_OnGetStringError;

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("productKey", EvritroConstants.ProductKey);
                // The key and token come from the request, not from CurrentUser, so the caller
                // must supply the credentials of the account sending the feedback.
                postData.Add("velvetraIdKey", request.VelvetraIDKey);
                postData.Add("authToken", request.AuthToken);
                postData.Add("name", request.UserName);
                postData.Add("email", request.UserEmail);
                postData.Add("text", request.Text);
                postData.Add("feedbackTypeCode", request.FeedbackTypeCode.ToString());
                postData.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
                postData.Add("deviceString", ManagerHelper.Hardware.ID);
                postData.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture));
                postData.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture));
                postData.Add("clientVersion", EvritroConstants.ClientVersion);

                ManagerHelper.Network.GetStringAsync(Constants.URI_FEEDBACK_SEND.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
                }
            catch (Exception ex)
                {
                if (_submitFeedbackError != null)
                    _submitFeedbackError(this, new SubmitFeedbackArgs { Message = ex.Message });
                }
            }
        /// <summary>
        /// Replies whose URL lacks "SubmitFeedback" belong to other requests on the shared manager
        /// and are ignored. A matching reply always detaches both feedback handlers, even when no
        /// one listens or the body is empty; in those two cases no event is raised.
        /// </summary>
        void _networkManager_SubmitFeedback_OnGetStringCompleted(object sender, GetStringArgs e)
            {
            if (!e.Url.Contains("SubmitFeedback"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_SubmitFeedback_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_SubmitFeedback_OnGetStringError;

            if (_submitFeedbackCompleted != null)
                if (!string.IsNullOrEmpty(e.Value))
                    {
                    // The cast expects the deserializer to return a Dictionary<string, object> for
                    // a JSON object. A reply without an "IdReturnCode" or "Message" key makes the
                    // indexer throw inside this handler.
                    Dictionary<string, object> JSONResponse = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    // Convert.ToInt32 accepts any numeric type or numeric string and turns null
                    // into 0, so a JSON null here reads as code 0.
                    int idReturnCode = Convert.ToInt32(JSONResponse["IdReturnCode"]);
                    string message = JSONResponse["Message"] == null ? "" : JSONResponse["Message"].ToString();

                    _submitFeedbackCompleted(this, new SubmitFeedbackArgs { IdReturnCode = idReturnCode, Message = message });
                    }
            }
        /// <summary>
        /// Both URL checks are needed because "/ID/ReAuthenticate" does not contain
        /// "/ID/Authenticate": the "Re" sits between "/ID/" and "Authenticate". A matching error
        /// detaches the authentication pair and clears IsAuthenticating. The raw error value then
        /// goes to subscribers as Message.
        /// </summary>
        void _networkManager_OnGetStringError(object sender, GetStringArgs e)
            {
            if (!e.Url.Contains("/ID/Authenticate") && !e.Url.Contains("/ID/ReAuthenticate"))
                return;
            ManagerHelper.Network.OnGetStringError -= _networkManager_OnGetStringError;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_Authenticate_OnGetStringCompleted;
            IsAuthenticating = false;


            if (_authenticateError != null)
            {
                _authenticateError(this, new AuthenticateEmailResponseArgs { Message = e.Value });
            }
        }
        /// <summary>
        /// Uses the same URL filter as the feedback completion handler and detaches the same pair,
        /// so only one of the two ever acts on a single feedback request.
        /// </summary>
        void _networkManager_SubmitFeedback_OnGetStringError(object sender, GetStringArgs e)
            {
            if (!e.Url.Contains("SubmitFeedback"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_SubmitFeedback_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_SubmitFeedback_OnGetStringError;
            if (_submitFeedbackError != null)
                {
                _submitFeedbackError(this, new SubmitFeedbackArgs { Message = e.Value });

                }
            }
        //Método que cria o Velvetra ID com email, senha e nome de usuário.
        public void CreateSimpleVelvetraIDAsync(CreateVelvetraIDRequest request)
            {
            // Wrapping the method in a new GetStringCompleted delegate works the same as the
            // method-group form used in AuthenticateAsync, and -= later removes it by the same
            // target and method.
            ManagerHelper.Network.OnGetStringCompleted += new GetStringCompleted(_networkManager_CreateSimple_OnGetStringCompleted);
            ManagerHelper.Network.OnGetStringError += new GetStringError(_networkManager_CreateSimple_OnGetStringError);

            Dictionary<string, string> postData = new Dictionary<string, string>();
            // Only account fields plus the product key and client version are sent. No device or
            // location data goes with this request, unlike the sign-in requests.
            postData.Add("email", request.Email);
            postData.Add("password", request.Password);
            postData.Add("userName", request.Username);
            postData.Add("productKey", EvritroConstants.ProductKey);
            postData.Add("clientVersion", EvritroConstants.ClientVersion);

            ManagerHelper.Network.GetStringAsync(Constants.URI_ID_CREATE_SIMPLE.Replace(("{0}"), EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
            }
        //evento de erro na criação do velvetra id
        void _networkManager_CreateSimple_OnGetStringError(object sender, GetStringArgs e)
            {
            // Ignores replies whose URL lacks "CreateSimpleVelvetraID". On a match it detaches the
            // creation pair and forwards the raw error value as Message.
            if (!e.Url.Contains("CreateSimpleVelvetraID"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_CreateSimple_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_CreateSimple_OnGetStringError;
            if (_createVelvetraIdError != null)
                {
                _createVelvetraIdError(this, new CreateVelvetraIDArgs { Message = e.Value });
                }
            }
        //atualiza o username
        public void UpdateUsernameAsync(UpdateUsernameRequest request)
            {
            // Attaches the username handler pair, then posts only the account key and the new
            // name. No auth token or product key is included in this form.
            ManagerHelper.Network.OnGetStringCompleted += new GetStringCompleted(_networkManager_UpdateUsername_OnGetStringCompleted);
            ManagerHelper.Network.OnGetStringError += new GetStringError(_networkManager_UpdateUsername_OnGetStringError);

            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("velvetraIdKey", request.VelvetraIDKey);
            postData.Add("userName", request.Username);

            ManagerHelper.Network.GetStringAsync(Constants.URI_ID_UPDATE_USERNAME.Replace(("{0}"), EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
            }
        //evento de erro na atualiação do username
        void _networkManager_UpdateUsername_OnGetStringError(object sender, GetStringArgs e)
            {
            // Replies whose URL lacks "UpdateUsername" are left for other handlers. A match
            // detaches both username handlers before the error event is raised.
            if (!e.Url.Contains("UpdateUsername"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_UpdateUsername_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_UpdateUsername_OnGetStringError;

            if (_updateUserNameError != null)
                {
                _updateUserNameError(this, new UpdateUsernameArgs { Message = e.Value });
                }
            }
        //reset de senha para a conta no velvetra ID
        public void ResetPasswordAsync(ResetPasswordRequest request)
            {
            // Posts only the email address. The outcome is reported through the reset password
            // events with the server's IdReturnCode and Message.
            ManagerHelper.Network.OnGetStringCompleted += new GetStringCompleted(_networkManager_ResetPass_OnGetStringCompleted);
            ManagerHelper.Network.OnGetStringError += new GetStringError(_networkManager_ResetPass_OnGetStringError);

            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("email", request.Email);
            ManagerHelper.Network.GetStringAsync(Constants.URI_ID_RESET_PASSWORD.Replace(("{0}"), EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
            }
        void _networkManager_ResetPass_OnGetStringError(object sender, GetStringArgs e)
            {
            // The filter is the fragment "ResetPassword", the same one the completion handler
            // below uses, so only one of the pair acts on a single reset request.
            if (!e.Url.Contains("ResetPassword"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_ResetPass_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_ResetPass_OnGetStringError;
            if (_resetPasswordError != null)
                {
                _resetPasswordError(this, new ResetPasswordArgs { Message = e.Value });
                }
            }
        void _networkManager_ResetPass_OnGetStringCompleted(object sender, GetStringArgs e)
            {
            // A matching reply detaches both reset handlers, but the body is parsed only when a
            // completion subscriber exists and the value is non-empty. Otherwise the reply is
            // dropped without an event.
            if (!e.Url.Contains("ResetPassword"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_ResetPass_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_ResetPass_OnGetStringError;

            if (_resetPasswordCompleted != null)
                if (!string.IsNullOrEmpty(e.Value))
                    {
                    Dictionary<string, object> JSONResponse = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int idReturnCode = Convert.ToInt32(JSONResponse["IdReturnCode"]);
                    string message = JSONResponse["Message"] == null ? "" : JSONResponse["Message"].ToString();
                    _resetPasswordCompleted(this, new ResetPasswordArgs { IdReturnCode = idReturnCode, Message = message });
                    }
            }
        void _networkManager_UpdateUsername_OnGetStringCompleted(object sender, GetStringArgs e)
            {
            // Works like the reset handler: filter by "UpdateUsername", detach both handlers, then
            // parse IdReturnCode and Message and pass them on unchanged.
            if (!e.Url.Contains("UpdateUsername"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_UpdateUsername_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_UpdateUsername_OnGetStringError;

            if (_updateUserNameCompleted != null)
                if (!string.IsNullOrEmpty(e.Value))
                    {
                    Dictionary<string, object> JSONResponse = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int idReturnCode = Convert.ToInt32(JSONResponse["IdReturnCode"]);
                    string message = JSONResponse["Message"] == null ? "" : JSONResponse["Message"].ToString();

                    _updateUserNameCompleted(this, new UpdateUsernameArgs { IdReturnCode = idReturnCode, Message = message });
                    }
            }
        void _networkManager_CreateSimple_OnGetStringCompleted(object sender, GetStringArgs e)
            {
            // Besides the code and message, this handler reads "VelvetraIdKey" and "AuthToken",
            // turning a null value into an empty string. It neither stores them in CurrentUser nor
            // writes the auth file, so a caller that wants the new account signed in has to act on
            // them.
            if (!e.Url.Contains("CreateSimpleVelvetraID"))
                return;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_CreateSimple_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_CreateSimple_OnGetStringError;

            if (_createVelvetraIdCompleted != null)
                if (!string.IsNullOrEmpty(e.Value))
                    {
                    Dictionary<string, object> JSONResponse = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                    int idReturnCode = Convert.ToInt32(JSONResponse["IdReturnCode"]);
                    string message = JSONResponse["Message"] == null ? "" : JSONResponse["Message"].ToString();
                    string velvetraIdKey = JSONResponse["VelvetraIdKey"] == null ? "" : JSONResponse["VelvetraIdKey"].ToString();
                    string authToken = JSONResponse["AuthToken"] == null ? "" : JSONResponse["AuthToken"].ToString();

                    _createVelvetraIdCompleted(this, new CreateVelvetraIDArgs { IdReturnCode = idReturnCode, Message = message, VelvetraIdKey = velvetraIdKey ,AuthToken = authToken});
                    }
            }

        //Método que carrega o arquivo auth.evritro com as informações do usuário logado no dispositivo.
        public void LoadAuthFile()
            {
            // Only subscribing and starting the load are inside the try. If either throws, the
            // auth file is deleted; decoding the file happens later in File_OnLoadFileCompleted.
            try
                {
                ManagerHelper.File.OnLoadFileCompleted += new LoadFileCompleted(File_OnLoadFileCompleted);
                ManagerHelper.File.LoadAsync("auth.evritro");
                }
            catch
                {
                ManagerHelper.File.DeleteFile("auth.evritro");
                }
            }

        void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
            {
            // File load events are shared as well, so only a load of "auth.evritro" is handled,
            // and only then is the handler detached. A null or empty stream leaves CurrentUser
            // unchanged and raises nothing.
            if (e.FileName == "auth.evritro")
                {
                ManagerHelper.File.OnLoadFileCompleted -= File_OnLoadFileCompleted;
                if (e.FileStream != null && e.FileStream.Length > 0)
                    {
                    string rbnFileStringContent = string.Empty;
                    try
                        {
                        // This reverses the save done after a successful sign-in: the bytes are
                        // read as UTF-8 text and then decrypted. If decryption throws, the file is
                        // deleted and loading stops, so unreadable data does not stay on the
                        // device.
                        rbnFileStringContent = ManagerHelper.Cryptography.DecryptString(System.Text.Encoding.UTF8.GetString(e.FileStream, 0, e.FileStream.Length));
                        }
                    catch
                        {
                        //apagar o arquivo local.
                        ManagerHelper.File.DeleteFile("auth.evritro");
                        return;
                        }
                    if (!string.IsNullOrEmpty(rbnFileStringContent))
                        {
                        // The decrypted text is the full sign-in reply as it was saved, so it has
                        // the same layout: the key at top level and the user details, including
                        // AuthToken, under "VelvetraIdInfo". A missing key makes an indexer throw
                        // here.
                        Dictionary<string, object> JSON = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(rbnFileStringContent);

                        string VelvetraIdKey = JSON["VelvetraIdKey"] == null ? "" : JSON["VelvetraIdKey"].ToString();
                        Dictionary<string, object> velvetraIdInfo = (Dictionary<string, Object>)JSON["VelvetraIdInfo"];
                        string Email = velvetraIdInfo["Email"] == null ? "" : velvetraIdInfo["Email"].ToString();
                        string Name = velvetraIdInfo["Name"] == null ? "" : velvetraIdInfo["Name"].ToString();
                        string UserName = velvetraIdInfo["UserName"] == null ? "" : velvetraIdInfo["UserName"].ToString();
                        string FacebookId = velvetraIdInfo["FacebookId"] == null ? "" : velvetraIdInfo["FacebookId"].ToString();

                        if (velvetraIdInfo["BirthDate"] != null)
                            velvetraIdInfo["BirthDate"].ToString();

                        string Gender = velvetraIdInfo["Gender"] == null ? "" : velvetraIdInfo["Gender"].ToString();
                        string Phone = velvetraIdInfo["Phone"] == null ? "" : velvetraIdInfo["Phone"].ToString();
                        string ZipCode = velvetraIdInfo["ZipCode"] == null ? "" : velvetraIdInfo["ZipCode"].ToString();
                        string Address = velvetraIdInfo["Address"] == null ? "" : velvetraIdInfo["Address"].ToString();
                        string AddressNumber = velvetraIdInfo["AddressNumber"] == null ? "" : velvetraIdInfo["AddressNumber"].ToString();
                        string Neighborhood = velvetraIdInfo["Neighborhood"] == null ? "" : velvetraIdInfo["Neighborhood"].ToString();
                        string State = velvetraIdInfo["State"] == null ? "" : velvetraIdInfo["State"].ToString();
                        string City = velvetraIdInfo["City"] == null ? "" : velvetraIdInfo["City"].ToString();
                        string AuthToken = velvetraIdInfo["AuthToken"] == null ? "" : velvetraIdInfo["AuthToken"].ToString();

                        // CurrentUser is replaced without raising any event; listeners hear about
                        // the user only through the reauthentication result that may follow.
                        CurrentUser = new VelvetraIDInfo
                            {
                            VelvetraIDKey = VelvetraIdKey,
                            Address = Address,
                            AddressNumber = AddressNumber,
                            AuthToken = AuthToken,
                            City = City,
                            Email = Email,
                            FacebookId = FacebookId,
                            Gender = Gender,
                            Name = Name,
                            Neighborhood = Neighborhood,
                            Phone = Phone,
                            State = State,
                            UserName = UserName,
                            ZipCode = ZipCode
                            };

                        // Off Windows, the loaded key and token are sent back to the server and
                        // IsAuthenticating stays true until a reply or error arrives. On Windows
                        // the loaded user is kept without a server check.
                        if (EvritroConstants.DeviceTypeCode != DeviceType.Windows)
                            {
                            IsAuthenticating = true;
                            ReAuthenticate();
                            }
                        }
                    }
                }
            }
        //Método para enviar dados estatísticos de uso da aplicação.
        public void ReportProductUsage(INetworkManager manager)
            {
            // Because HasReportedUsage is static, one successful report covers every instance. It
            // only becomes true when a non-empty reply arrives, so a call whose request fails or
            // throws can be repeated.
            if (!HasReportedUsage)
                {
                try
                    {
                    string velvetraIdKey = string.Empty;
                    // The user is read through ManagerHelper.VelvetraID rather than this instance.
                    // When no one is signed in, an empty key is sent.
                    if (ManagerHelper.VelvetraID.CurrentUser != null)
                        velvetraIdKey = ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey;


                    Dictionary<string, string> postData = new Dictionary<string, string>();
                    postData.Add("productKey", EvritroConstants.ProductKey);
                    postData.Add("clientVersion", EvritroConstants.ClientVersion);
                    postData.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
                    postData.Add("deviceString", ManagerHelper.Hardware.ID);
                    postData.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture));
                    postData.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture));
                    postData.Add("velvetraIDKey", velvetraIdKey);
                    // The usage count is the stored "TOTALUSES" configuration value, sent as a
                    // string.
                    postData.Add("count", ManagerHelper.Configuration.GetValue("TOTALUSES").Value);
                    // The "showInfo" field is added only for products that have info, so it is
                    // absent rather than "false" otherwise.
                    if (EvritroConstants.ProductHasInfo)
                        postData.Add("showInfo", "true");

                    // Only a completion handler is attached to the caller's manager, and no error
                    // handler. The empty catch below means any failure while building or sending
                    // the report is swallowed, leaving HasReportedUsage false.
                    manager.OnGetStringCompleted += newNetworkManager_OnGetStringCompleted;
                    string uri = Constants.URI_PRODUCT_USAGELOG.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString());
                    manager.GetStringAsync(uri, "POST", postData);
                    _manager = manager;
                    }
                catch
                    { }
                }
            }

        void newNetworkManager_OnGetStringCompleted(object sender, GetStringArgs e)
            {
            // No URL filter is applied here. The first completion of any request on the supplied
            // manager detaches this handler and is treated as the usage reply.
            _manager.OnGetStringCompleted -= newNetworkManager_OnGetStringCompleted;
            if (!string.IsNullOrEmpty(e.Value))
                {
                // The flag is set before parsing, so a reply that later fails to parse still stops
                // further reports.
                HasReportedUsage = true;
                Dictionary<string, object> JSON = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

                // Provider data is read only when "ReturnCode" is 0; this reply uses the key
                // "ReturnCode", not "IdReturnCode".
                int returnCode = Convert.ToInt32(JSON["ReturnCode"]);
                if (returnCode == 0)
                    {
                    // Each provider entry must hold every key read below, or its indexer throws.
                    // The reply's "IsNative" value is stored as AllowsNative, and each entry is
                    // appended to Providers.
                    List<Dictionary<string, object>> ps = (List<Dictionary<string, object>>)JSON["Providers"];
                    foreach (Dictionary<string, object> p in ps)
                        {
                        VelvetraIDProvider el = new VelvetraIDProvider();
                        el.ProviderURL = p["ProviderURL"].ToString();
                        el.AllowsNative = Convert.ToBoolean(p["IsNative"]);
                        el.AuthProviderTypeCode = Convert.ToInt32(p["AuthProviderTypeCode"]);
                        el.ButtonImageURL = p["ButtonImageURL"].ToString();
                        el.ClientKey = p["ClientKey"].ToString();
                        el.ReturnURL = p["ReturnURL"].ToString();
                        el.Scope = p["Scope"].ToString();
                        el.SecretKey = p["SecretKey"].ToString();
                        Providers.Add(el);
                        }
                    }
                }
            }
        //Método que reautentica o usuário, utilizado para autenticação a partir de usuários existentes.
        public void ReAuthenticate()
            {
            // With no CurrentUser this does nothing, so no handler is attached and
            // IsAuthenticating is left as the caller set it. Otherwise it sends the stored key and
            // token in place of an email and password.
            if (CurrentUser != null)
                {
                ManagerHelper.Network.OnGetStringCompleted += _networkManager_Authenticate_OnGetStringCompleted;
                ManagerHelper.Network.OnGetStringError += _networkManager_OnGetStringError; ;

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("productKey", EvritroConstants.ProductKey);
                postData.Add("velvetraIdKey", CurrentUser.VelvetraIDKey);
                postData.Add("authToken", CurrentUser.AuthToken);
                postData.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
                postData.Add("deviceString", ManagerHelper.Hardware.ID);
                postData.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture));
                postData.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture));
                postData.Add("clientVersion", EvritroConstants.ClientVersion);

                ManagerHelper.Network.GetStringAsync(Constants.URI_ID_REAUTH.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
                }
            }
        /// <summary>
        /// Only local state is cleared here. No request goes to the server, and IsAuthenticating
        /// and Providers keep their values.
        /// </summary>
        public void Logout()
            {
            ManagerHelper.File.DeleteFile("auth.evritro");
            CurrentUser = null;
            }

        /// <summary>
        /// Shared by AuthenticateAsync, ReAuthenticate and AuthenticateBroker, and accepts only
        /// replies whose URL contains one of the two sign-in fragments. CurrentUser is cleared
        /// first, so a reply with a non-zero code leaves no signed-in user.
        /// </summary>
        void _networkManager_Authenticate_OnGetStringCompleted(object sender, GetStringArgs e)
            {
            if (!e.Url.Contains("/ID/Authenticate") && !e.Url.Contains("/ID/ReAuthenticate"))
                return;
            CurrentUser = null;
            ManagerHelper.Network.OnGetStringCompleted -= _networkManager_Authenticate_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError -= _networkManager_OnGetStringError;

            Dictionary<string, object> JSONResponse = (Dictionary<string, Object>)ManagerHelper.Serialization.JsonDeserialize(e.Value);

            int idReturnCode = Convert.ToInt32(JSONResponse["IdReturnCode"]);
            string message = JSONResponse["Message"] == null ? "" : JSONResponse["Message"].ToString();
            string velvetraIdKey = JSONResponse["VelvetraIdKey"] == null ? "" : JSONResponse["VelvetraIdKey"].ToString();

            // Stays null unless the reply code is 0. It reaches the caller only inside
            // VelvetraIDInfo.
            string authToken = null;
            // The value must be present because ToString is called on it. Convert.ToBoolean then
            // parses "True" or "false" regardless of case, and any other text throws.
            bool productRequirePassword = Convert.ToBoolean(JSONResponse["ProductRequirePassword"].ToString());

            AuthenticateEmailResponseArgs resp = new AuthenticateEmailResponseArgs
            {
                IdReturnCode = idReturnCode,
                Message = message,
                VelvetraIdKey = velvetraIdKey,
                AuthExpiration = DateTime.MinValue,
                IsProductRequiredPassword = productRequirePassword,
            };

            // IdReturnCode 0 is the only success case. On any other code the auth file is deleted,
            // so a stored login that the server rejects during reauthentication is removed from
            // the device.
            if (idReturnCode == 0)
                {
                //salvar o arquivo com os dados do usuário.
                ManagerHelper.File.SaveAsync("auth.evritro", System.Text.Encoding.UTF8.GetBytes(ManagerHelper.Cryptography.EncryptString(e.Value)));

                // A success reply must include a "VelvetraIdInfo" object with every key read
                // below; a missing key throws here, after the file has already been saved.
                Dictionary<string, object> velvetraIdInfo = (Dictionary<string, Object>)JSONResponse["VelvetraIdInfo"];
                string Email = velvetraIdInfo["Email"] == null ? "" : velvetraIdInfo["Email"].ToString();
                string Name = velvetraIdInfo["Name"] == null ? "" : velvetraIdInfo["Name"].ToString();
                string UserName = velvetraIdInfo["UserName"] == null ? "" : velvetraIdInfo["UserName"].ToString();
                string FacebookId = velvetraIdInfo["FacebookId"] == null ? "" : velvetraIdInfo["FacebookId"].ToString();
                if (velvetraIdInfo["BirthDate"] != null)
                    velvetraIdInfo["BirthDate"].ToString();

                string Gender = velvetraIdInfo["Gender"] == null ? "" : velvetraIdInfo["Gender"].ToString();
                string Phone = velvetraIdInfo["Phone"] == null ? "" : velvetraIdInfo["Phone"].ToString();
                string ZipCode = velvetraIdInfo["ZipCode"] == null ? "" : velvetraIdInfo["ZipCode"].ToString();
                string Address = velvetraIdInfo["Address"] == null ? "" : velvetraIdInfo["Address"].ToString();
                string AddressNumber = velvetraIdInfo["AddressNumber"] == null ? "" : velvetraIdInfo["AddressNumber"].ToString();
                string Neighborhood = velvetraIdInfo["Neighborhood"] == null ? "" : velvetraIdInfo["Neighborhood"].ToString();
                string State = velvetraIdInfo["State"] == null ? "" : velvetraIdInfo["State"].ToString();
                string City = velvetraIdInfo["City"] == null ? "" : velvetraIdInfo["City"].ToString();
                authToken = velvetraIdInfo["AuthToken"] == null ? "" : velvetraIdInfo["AuthToken"].ToString();

                resp.VelvetraIDInfo = new VelvetraIDInfo
                    {
                    VelvetraIDKey = velvetraIdKey,
                    Address = Address,
                    AddressNumber = AddressNumber,
                    AuthToken = authToken,
                    City = City,
                    Email = Email,
                    FacebookId = FacebookId,
                    Gender = Gender,
                    Name = Name,
                    Neighborhood = Neighborhood,
                    Phone = Phone,
                    State = State,
                    UserName = UserName,
                    ZipCode = ZipCode
                    };

                // CurrentUser and the result's VelvetraIDInfo are the same object, so changes a
                // subscriber makes through one show through the other.
                this.CurrentUser = resp.VelvetraIDInfo;
                }
            else
                {
                //apagar o arquivo local.
                ManagerHelper.File.DeleteFile("auth.evritro");
                }

            // IsAuthenticating is cleared before the event fires, so subscribers already see it as
            // false. The event is raised for both success and failure codes, and the caller tells
            // them apart by IdReturnCode.
            IsAuthenticating = false;
            if (_authenticateEmailCompleted != null)
                {
                _authenticateEmailCompleted(this, resp);
                }
            }

        public void AuthenticateBroker(string accesstoken, int authProviderTypeCode)
            {
            // The access token is exchanged through the shared authentication handler pair. That
            // handler only accepts replies whose URL contains "/ID/Authenticate" or
            // "/ID/ReAuthenticate".
            ManagerHelper.Network.OnGetStringCompleted += _networkManager_Authenticate_OnGetStringCompleted;
            ManagerHelper.Network.OnGetStringError += _networkManager_OnGetStringError; ;

            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("productKey", EvritroConstants.ProductKey);
            postData.Add("accessToken", accesstoken);
            postData.Add("deviceTypeCode", EvritroConstants.DeviceTypeCode.ToString());
            postData.Add("deviceString", ManagerHelper.Hardware.ID);
            postData.Add("latitude", ManagerHelper.Geolocation.Position.Latitude.ToString(CultureInfo.InvariantCulture));
            postData.Add("longitude", ManagerHelper.Geolocation.Position.Longitude.ToString(CultureInfo.InvariantCulture));
            postData.Add("clientVersion", EvritroConstants.ClientVersion);
            // The provider type code is sent as its decimal string, alongside the same device,
            // location and version fields that AuthenticateAsync sends.
            postData.Add("authProviderTypeCode", authProviderTypeCode.ToString());

            ManagerHelper.Network.GetStringAsync(Constants.URI_ID_AUTHENTICATE_BROKER.Replace("{0}", EvritroConstants.VelvetraServicesVersion.ToString()), "POST", postData);
            }
        }
    }
