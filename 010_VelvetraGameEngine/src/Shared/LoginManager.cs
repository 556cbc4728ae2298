/*
 * Runs the Velvetra ID login form and reports how it closed. The constructor builds every sprite
 * hidden. Show makes the form visible and, until usage has been reported, reports it on a cloned
 * network that Update pumps each frame. Update also adds a provider button as each provider
 * appears. Every action goes through Begin, which sets _busy, and then subscribes to the service's
 * completion and error events. End or Close removes all of those subscriptions through
 * StopListening and clears _busy. A successful authentication closes the form and raises
 * OnLoginClosed.
 */
using System;
using System.Collections.Generic;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Hardware;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// Says whether a user is logged in when the login form closes.
    /// </summary>
    public class LoginClosedEventArgs : EventArgs
    {
        /// <summary>
        /// Close sets this from whether ManagerHelper.VelvetraID.CurrentUser is non-null, so it can
        /// be true even when a user was already logged in before the form opened.
        /// </summary>
        public bool LoginOK { get; set; }
    }

    /// <summary>
    /// The Velvetra ID login form (1280x800 layout): e-mail and password, log in, create an ID, forgot password and a
    /// button for each login provider of the usage report. One service call at a time; the server's message is shown.
    /// </summary>
    public class LoginManager : UpdateableElement
    {
        public delegate void LoginClosed(object sender, LoginClosedEventArgs e);

        public event LoginClosed OnLoginClosed;

        /// <summary>
        /// When this is false, WarnBackButtonPressed does nothing.
        /// </summary>
        private readonly bool _canClickBack;
        private readonly Sprite _email;
        private readonly Sprite _password;
        private readonly Sprite _message;
        /// <summary>
        /// These providers already have a button, so the Count of this list is the index of the
        /// next entry in ManagerHelper.VelvetraID.Providers that still needs one.
        /// </summary>
        private readonly List<VelvetraIDProvider> _providers = new List<VelvetraIDProvider>();
        /// <summary>
        /// This stays null until Show reports usage, and Update pumps it only after that.
        /// </summary>
        private INetworkManager _usageNetwork;
        /// <summary>
        /// This is the provider of the running broker login; its AuthProviderTypeCode is read when
        /// the broker completes.
        /// </summary>
        private VelvetraIDProvider _provider;
        /// <summary>
        /// This is true from Begin until End or Close, and while it is true Begin refuses any new
        /// action.
        /// </summary>
        private bool _busy;

        public LoginManager() : this(true)
        {
        }

        /// <param name="canClickBack">Whether the back key closes the form (scenes that handle it themselves pass false).</param>
        public LoginManager(bool canClickBack)
        {
            _canClickBack = canClickBack;
            Name = "LoginManager";
            IsVisible = false;
            // All coordinates are in the 1280x800 layout.
            AddSprite(this, "LoginBackground", SpriteType.Image, "03-999-03-001", null, 0, 0, 1280, 800);
            AddSprite(this, "LoginTitle", SpriteType.Label, null, "Velvetra ID", 340, 100, 600, 60);
            AddSprite(this, "LoginEmailLabel", SpriteType.Label, null, "E-mail", 340, 180, 600, 40);
            _email = AddSprite(this, "LoginEmail", SpriteType.TextBox, null, string.Empty, 340, 220, 600, 60);
            AddSprite(this, "LoginPasswordLabel", SpriteType.Label, null, "Password", 340, 290, 600, 40);
            _password = AddSprite(this, "LoginPassword", SpriteType.Password, null, string.Empty, 340, 330, 600, 60);
            // Both the login button and the Enter key go through LogIn.
            AddSprite(this, "LoginButton", SpriteType.Label, null, "Log in", 340, 420, 290, 70).OnClick += (s, e) => LogIn();
            AddSprite(this, "CreateButton", SpriteType.Label, null, "Create ID", 650, 420, 290, 70).OnClick += CreateButton_OnClick;
            AddSprite(this, "ForgotButton", SpriteType.Label, null, "Forgot password", 340, 510, 600, 60).OnClick += ForgotButton_OnClick;
            // Its text stays null until an action writes a status or a server message.
            _message = AddSprite(this, "LoginMessage", SpriteType.Label, null, null, 240, 580, 800, 50);
            AddSprite(this, "CloseButton", SpriteType.Label, null, "Close", 1100, 40, 140, 60).OnClick += (s, e) => Close();
        }

        /// <summary>
        /// A sprite of the engine's forms, drawn above the game (images at BackgroundNoScrollPriority + 1, the rest + 3).
        /// </summary>
        internal static Sprite AddSprite(Element parent, string name, SpriteType type, string resource, string text, double x, double y, double width, double height)
        {
            // Images get z 31 and every other type gets z 33, so labels and buttons draw above the
            // form's background image.
            var sprite = new Sprite(resource, parent)
            {
                Name = name,
                Type = type,
                Text = text,
                TextAlignment = TextAligment.Center,
                FontType = "Segoe UI.ttf",
                FontSize = 32,
                FontColor = "#ffffff",
                Width = width,
                Height = height,
                CurrentPosition = new Vector2D(x, y, PriorityHelper.BackgroundNoScrollPriority + (type == SpriteType.Image ? 1 : 3))
            };
            // The sprite is added to the parent so it is drawn and hit-tested with it, and it is
            // returned so callers can wire OnClick or keep a reference.
            parent.Sprites.Add(sprite);
            return sprite;
        }

        /// <summary>
        /// Hides the form, takes it out of the active scene and frees the scene's input.
        /// </summary>
        internal static void Leave(Element element)
        {
            element.IsVisible = false;
            var scene = Controller.Instance.ActiveScene;
            scene.Elements.Remove(element);
            // The modal is cleared only when this element holds it, so input stays with any other
            // element that is modal.
            if (scene.ModalElement == element)
            {
                scene.ModalElement = null;
            }
        }

        /// <summary>
        /// Shows the form and asks for the login providers once (on a network of its own, pumped by Update).
        /// </summary>
        public void Show()
        {
            IsVisible = true;
            if (!VelvetraIDManager.HasReportedUsage)
            {
                // The cloned network is pumped by Update, which only happens while this element is
                // being updated.
                _usageNetwork = ManagerHelper.Network.Clone();
                ManagerHelper.VelvetraID.ReportProductUsage(_usageNetwork);
            }
        }

        public void ShowModal()
        {
            Show();
            // This is set after Show so that Scene.InputTargets routes all of the scene's input to
            // this form alone.
            Controller.Instance.ActiveScene.ModalElement = this;
        }

        /// <summary>
        /// Adds a button for each provider that arrived (its image is the provider's ButtonImageURL).
        /// </summary>
        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);
            if (_usageNetwork != null)
            {
                _usageNetwork.Update(elapsed.TotalSeconds);
            }
            var providers = ManagerHelper.VelvetraID.Providers;
            // For example, if two buttons exist and Providers now holds three entries, the loop
            // runs once with i = 2 and puts the third button at x = 340 + 2 * 310 = 960.
            for (var i = _providers.Count; i < providers.Count; i++)
            {
                var provider = providers[i];
                _providers.Add(provider);
                // The lambda captures the loop-local provider, so each button logs in with its own
                // provider rather than the last one.
                AddSprite(this, "Provider" + (i + 1), SpriteType.Button, provider.ButtonImageURL, null, 340 + i * 310, 650, 290, 70).OnClick += (s, e) => LogInWith(provider);
            }
        }

        public override void WarnEnterPressed()
        {
            LogIn();
        }

        public override void WarnBackButtonPressed()
        {
            if (_canClickBack)
            {
                Close();
            }
        }

        #region Actions

        /// <summary>
        /// Starts a call unless one runs; an empty e-mail is refused before any call.
        /// </summary>
        private bool Begin(bool needsEmail)
        {
            // A click while a call is running is ignored and leaves the message unchanged.
            if (_busy)
            {
                return false;
            }
            // Only provider logins pass false here, because they need no e-mail.
            if (needsEmail && string.IsNullOrEmpty(_email.Text))
            {
                _message.Text = "Please enter your e-mail";
                return false;
            }
            _busy = true;
            _message.Text = "Please wait...";
            return true;
        }

        private void LogIn()
        {
            if (Begin(true))
            {
                Authenticate();
            }
        }

        private void Authenticate()
        {
            // The handlers are subscribed before the call starts, and they stay in place until
            // StopListening runs.
            ManagerHelper.VelvetraID.OnAuthenticateEmailCompleted += VelvetraID_OnAuthenticateEmailCompleted;
            ManagerHelper.VelvetraID.OnAuthenticateError += VelvetraID_OnError;
            ManagerHelper.VelvetraID.AuthenticateAsync(new AuthenticateRequest { Email = _email.Text, Password = _password.Text });
        }

        /// <summary>
        /// Creates the ID with the e-mail's name as user name, then logs in with it.
        /// </summary>
        private void CreateButton_OnClick(object sender, EventArgs e)
        {
            if (Begin(true))
            {
                ManagerHelper.VelvetraID.OnCreateVelvetraIdCompleted += VelvetraID_OnCreateVelvetraIdCompleted;
                ManagerHelper.VelvetraID.OnCreateVelvetraIdError += VelvetraID_OnError;
                // The username is the part before the first '@'; if there is no '@', it is the
                // whole text.
                ManagerHelper.VelvetraID.CreateSimpleVelvetraIDAsync(new CreateVelvetraIDRequest { Email = _email.Text, Password = _password.Text, Username = _email.Text.Split('@')[0] });
            }
        }

        private void ForgotButton_OnClick(object sender, EventArgs e)
        {
            if (Begin(true))
            {
                ManagerHelper.VelvetraID.OnResetPasswordCompleted += VelvetraID_OnResetPasswordCompleted;
                ManagerHelper.VelvetraID.OnResetPasswordError += VelvetraID_OnError;
                // A reset needs only the e-mail, so the password field is not sent.
                ManagerHelper.VelvetraID.ResetPasswordAsync(new ResetPasswordRequest { Email = _email.Text });
            }
        }

        /// <summary>
        /// Logs in through the provider (the device's broker), then on the Velvetra ID with its access token.
        /// </summary>
        private void LogInWith(VelvetraIDProvider provider)
        {
            if (Begin(false))
            {
                _provider = provider;
                // Only the broker's completion is listened to, since this call has no error event
                // to subscribe.
                ManagerHelper.Hardware.OnLoginWithBrokerCompleted += Hardware_OnLoginWithBrokerCompleted;
                ManagerHelper.Hardware.LoginWithBroker(provider);
            }
        }

        private void Close()
        {
            // Listeners are removed and _busy is cleared first, so a late reply is not handled and
            // the form takes a new action if it is shown again.
            StopListening();
            _busy = false;
            Leave(this);
            if (OnLoginClosed != null)
            {
                OnLoginClosed(this, new LoginClosedEventArgs { LoginOK = ManagerHelper.VelvetraID.CurrentUser != null });
            }
        }

        #endregion

        #region Events

        private void StopListening()
        {
            // This removes every handler that any action might have added, so each path can call
            // it whichever action ran.
            var id = ManagerHelper.VelvetraID;
            id.OnAuthenticateEmailCompleted -= VelvetraID_OnAuthenticateEmailCompleted;
            id.OnAuthenticateError -= VelvetraID_OnError;
            id.OnCreateVelvetraIdCompleted -= VelvetraID_OnCreateVelvetraIdCompleted;
            id.OnCreateVelvetraIdError -= VelvetraID_OnError;
            id.OnResetPasswordCompleted -= VelvetraID_OnResetPasswordCompleted;
            id.OnResetPasswordError -= VelvetraID_OnError;
            ManagerHelper.Hardware.OnLoginWithBrokerCompleted -= Hardware_OnLoginWithBrokerCompleted;
        }

        /// <summary>
        /// The call is over: shows its message and takes clicks again.
        /// </summary>
        private void End(string message)
        {
            StopListening();
            _busy = false;
            _message.Text = message;
        }

        private void VelvetraID_OnAuthenticateEmailCompleted(object sender, AuthenticateEmailResponseArgs e)
        {
            // End runs first, writing the server message and clearing _busy. Then a return code of
            // 0 closes the form, while any other code keeps the form open and shows the message.
            End(e.Message);
            if (e.IdReturnCode == 0)
            {
                Close();
            }
        }

        private void VelvetraID_OnCreateVelvetraIdCompleted(object sender, CreateVelvetraIDArgs e)
        {
            // _busy stays true through the chained login, because Authenticate subscribes again
            // without going through Begin. A failure ends the call with the server's message.
            StopListening();
            if (e.IdReturnCode == 0)
            {
                Authenticate();
                return;
            }
            End(e.Message);
        }

        private void VelvetraID_OnResetPasswordCompleted(object sender, ResetPasswordArgs e)
        {
            End(e.Message);
        }

        private void VelvetraID_OnError(object sender, EventArgs e)
        {
            // This single handler serves the error event of every service call and always shows
            // GameConstants.DefaultErrorMessage.
            End(GameConstants.DefaultErrorMessage);
        }

        private void Hardware_OnLoginWithBrokerCompleted(object sender, NativeLoginCompletedArgs e)
        {
            // The broker handler is removed first. The login counts as failed when LoginOK is
            // false or no access token came back.
            StopListening();
            if (!e.LoginOK || string.IsNullOrEmpty(e.AccessToken))
            {
                End("The login was not completed");
                return;
            }
            // These are the same handlers as the e-mail login, so a successful broker
            // authentication also closes the form.
            ManagerHelper.VelvetraID.OnAuthenticateEmailCompleted += VelvetraID_OnAuthenticateEmailCompleted;
            ManagerHelper.VelvetraID.OnAuthenticateError += VelvetraID_OnError;
            ManagerHelper.VelvetraID.AuthenticateBroker(e.AccessToken, _provider.AuthProviderTypeCode);
        }

        #endregion
    }
}
