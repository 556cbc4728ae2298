/*
 * Runs a Facebook sign-in through a FacebookManager and reports the outcome through
 * OnLoginCompleted. The constructor builds the manager from the service settings it receives.
 * ShowFacebookLogin then sends the static AccessToken for authentication. The completion handler
 * turns the manager's result into LoginCompletedArgs, split into a failure or a success shape.
 */
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Serialization;
using Velvetra.Device.Engine.Facebook;
using Velvetra.Device.Engine.Location;

namespace Velvetra.Device.Engine.Unity.Facebook {
	public class FacebookLogin : IFacebookLogin {
		public event LoginCompleted OnLoginCompleted {
			add { _loginCompleted += value; }
			remove { _loginCompleted -= value; }
		}
		
		public event CloseLoginCompleted OnCloseLoginCompleted {
			add { _closeLoginCompleted += value; }
			remove { _closeLoginCompleted -= value; }
		}
		
		private LoginCompleted _loginCompleted;
		private CloseLoginCompleted _closeLoginCompleted;
		
		/// <summary>
		/// Static, so one token is shared by every instance; it must be set before
		/// ShowFacebookLogin, which sends whatever value it holds, null included.
		/// </summary>
		public static string AccessToken;
		
		private FacebookManager _manager;
		
		public FacebookLogin(IWebView webView,
                             int velvetraServicesVersion,
                             INetworkManager networkManager,
			                 ISerializationManager serializationManager,
			                 int deviceTypeCode,
			                 string productKey,
			                 string deviceString,
			                 IGeolocationManager geolocationPosition,
			                 string clientVersion) {
			// The FacebookManager created here belongs to this instance and carries out the
			// authentication request.
			_manager = new FacebookManager(velvetraServicesVersion,
                                           networkManager,
                                           serializationManager,
                                           deviceTypeCode,
                                           productKey,
                                           deviceString,
                                           geolocationPosition,
                                           clientVersion);
		}
		
		public void ShowFacebookLogin() {
			// Removing before adding keeps exactly one subscription, so repeated calls do not run
			// the handler twice per completion; removing an absent handler does nothing.
			_manager.OnAuthenticateFacebookCompleted -= OnAuthenticateFacebookCompleted;
			_manager.OnAuthenticateFacebookCompleted += OnAuthenticateFacebookCompleted;
			_manager.AuthenticateFacebook(new AuthenticateFacebookRequest() { AuthFacebook = AccessToken });
			
		}
		
		private void OnAuthenticateFacebookCompleted(object sender, OnAuthenticateFacebookCompleted e) {

			// With no subscriber, the result is dropped.
			if (_loginCompleted != null) {
				// A null result becomes IdReturnCode.Error with an empty Message; any other non-Ok
				// result keeps its code and message, and a null message becomes "".
				if (e == null || e.IdReturnCode != IdReturnCode.Ok) {
					string message = e == null ? "" : e.Message ?? "";

					_loginCompleted(null, new LoginCompletedArgs() {
						IdReturnCode = e != null ? e.IdReturnCode : IdReturnCode.Error,
						Message = message
					});
				}
				else {
					
					string email = e.Email;
					string user = e.UserName;
					string facebookId = e.FacebookID;
					string picture = e.Picture;
					string velvetraIdKey = e.VelvetraIdKey;

					// The success arguments carry identity fields and AuthToken but no
					// IdReturnCode; the sender is null in both branches, not this instance.
					_loginCompleted(null, new LoginCompletedArgs() {
						Email = email,
						AuthToken = e.AuthToken,
						User = user,
						Picture = e.Picture,
						VelvetraIDKey = velvetraIdKey
					});
				}
			}
		}

		public void CloseFacebookLogin() {
		}

		public void Logout() {
		}
	}
}
