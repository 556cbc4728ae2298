/*
 * Builds the bookshelf scene. It holds a fixed layout of localized sprites, a login header and a
 * grid of ShelfBook elements fetched from the book service. The header shows either a login
 * button, or the user's shortened name with a picture and a logout button. Credentials come from
 * the current VelvetraID user or, failing that, from the encrypted auth.txt loaded asynchronously.
 * The constructor, or the auth file callback when no current user exists by then, sets
 * _requestShelf, and Update then calls RequestShelf. Logout, payment completion, closing a message
 * box and deleting the auth file each rebuild the scene by passing a new Shelf to
 * Controller.Instance.ChangeScene.
 */
#region

using System;
using System.Collections.Generic;
using Velvetra.Book.Engine.Elements;
using Velvetra.Book.Engine.Shared;
using Velvetra.Book.Engine.Shared.Metro.Elements;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Device.Engine.Services;
using Velvetra.Game.Engine.Shared.Position;
using Velvetra.Device.Engine.IO;

#endregion

namespace Velvetra.Book.Engine.Scenes
{
    /// <summary>
    /// Prateleira de livros.
    /// </summary>
    public class Shelf : Scene
    {
        #region fields

        /// <summary>
        /// Key of the logged-in account. It is null or empty while nobody is logged in, and
        /// SelectedBook checks for that before offering a purchase.
        /// </summary>
        private string _velvetraID;
        /// <summary>
        /// Token sent, together with _velvetraID, with the shelf request, to the download scene and
        /// to the purchase page.
        /// </summary>
        private string _authToken;
        private string _name;
        private LoginManager _loginManager;
        private VelvetraBookManager _bookManager;
        private PayElement _paymentElement;
        private Sprite _logoID;
        private Sprite _textName;
        private Sprite _picture;
        private Sprite _loginBackground;
        /// <summary>
        /// True from RequestShelf until the shelf's completed or error handler runs. Refresh clicks
        /// are ignored meanwhile.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Deferred request flag. It is set during construction or in the auth file callback, and
        /// Update clears it and calls RequestShelf.
        /// </summary>
        private bool _requestShelf;
        /// <summary>
        /// Lets Update unload all content bundles only on its first run for this scene instance.
        /// </summary>
        private bool _bundlesUnloaded;
        private Sprite _logout;

        #endregion

        #region ctor
        
        /// <summary>
        /// Inicializa uma nova instancia.
        /// </summary>
        public Shelf()
        {
            this.Title = "Shelf";

            //Background
            this.Background = "02-999-02-002";

            //Banner
            Element banner = new Element();
            Sprite bannerAd = new Sprite(string.Empty, banner);
            bannerAd.HorizontalAlignment = HorizontalAlignment.Center;
            bannerAd.VerticalAlignment = VerticalAlignment.Bottom;
            bannerAd.Resources.Clear();
            bannerAd.AdIndex = 0;
            bannerAd.Type = SpriteType.Image;
            bannerAd.Width = 728;
            bannerAd.Height = 90;
            bannerAd.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(GameConstants.DefaultGameWidth / 2 - banner.Width / 2d, GameConstants.DefaultGameHeight - banner.Height);
            banner.Sprites.Add(bannerAd);

            //Refresh
            var refresh = new LocalizedSprite(new Dictionary<string, List<string>>()
                { 
                    {"pt-BR", new List<string>{"02-999-03-079-001"}},
                    {"en-US", new List<string>{"02-999-03-079-002"}}
                }, this);
            // Refresh requests the shelf again unless a request is already running.
            refresh.OnClick+=new Sprite.ClickEvent(refresh_OnClick);
            refresh.Width = 185; 
            refresh.Height = 227;
            // The third coordinate is the depth that is read back later as Z. Layout sprites use
            // 5, the picture and name use 6, and the logout button uses 8.
            refresh.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(0, 573, 5);
            this.Sprites.Add(refresh);

            //Text Shelf
            var textShelf = new LocalizedSprite(new Dictionary<string, List<string>> { { "pt-BR", new List<string> { "02-999-03-080-001" } }, 
                                                                         { "en-US", new List<string> { "02-999-03-080-002" } } }, this);
            textShelf.Width = 787; 
            textShelf.Height = 328;
            textShelf.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(300, 0, 5);
            this.Sprites.Add(textShelf);

            //Background user
            _loginBackground = new Sprite("02-999-03-081", this);
            _loginBackground.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(1079, 24, 5);
            _loginBackground.Width = 301;
            _loginBackground.Height = 59;
            this.Sprites.Add(_loginBackground);

            //Logout Button

            var logoutUpdateElement = new UpdateableElement();

            _logout = new Sprite("02-999-03-081-001", this);
            _logout.Width = 48;
            _logout.Height = 48;
            _logout.IsVisible = false;
            _logout.OnClick += new Sprite.ClickEvent(_logout_OnClick);
            // Right-aligns the button inside the login background with a 15 px margin. With X
            // 1079, width 301 and button width 48 this gives X 1317, and Y is 24 + 5 = 29.
            _logout.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(_loginBackground.CurrentPosition.X + _loginBackground.Width - _logout.Width - 15, _loginBackground.CurrentPosition.Y + 5, 8);
            logoutUpdateElement.Sprites.Add(_logout);
            this.Elements.Add(logoutUpdateElement);
            this.RegisterForUpdate(logoutUpdateElement);

            //Logo LoginID
            _logoID = new LocalizedSprite(new Dictionary<string, List<string>> { { "pt-BR", new List<string> { "02-999-03-082-002" } }, 
                                                                         { "en-US", new List<string> { "02-999-03-082-001" } } }, this);
            // Shares the login background's position. It is visible while nobody is logged in and
            // is hidden once a name is displayed.
            _logoID.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(1079, 24, 5);
            _logoID.Width = 201;
            _logoID.Height = 59;
            _logoID.OnClick += new Sprite.ClickEvent(_logoID_OnClick);
            this.Sprites.Add(_logoID);

            //Image profile

            _picture = new Sprite("02-999-03-085", this);
            _picture.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(1035, 31, 6);
            _picture.Width = 42;
            _picture.Height = 42;
            _picture.IsVisible = false;
            this.Sprites.Add(_picture);

            //Name user

            _textName = new Sprite(string.Empty, this);
            // With device code 2 the name label sits 5 px lower, at Y 41 instead of 36.
            if (EvritroConstants.DeviceTypeCode == 2) //Tablet
            {
                _textName.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(1087, 41, 6);
            
            }
            else
            { 
            _textName.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(1087, 36, 6);
            }
            _textName.Width = 182;
            _textName.Height = 26;
            // Resources are cleared and the type is set to Label, which turns the sprite into a
            // white, left-aligned text label. Its Text is filled in once a name is known.
            _textName.Resources.Clear();
            _textName.Type = SpriteType.Label; ;
            _textName.TextAlignment = TextAligment.Left;
            _textName.FontColor = "#FFFFFF";
            _textName.FontSize = 18;
            _textName.FontType = "Segoe UI Bold";
            this.Sprites.Add(_textName);


            // A user already signed in through VelvetraID supplies the credentials at once.
            // Otherwise the saved login is read from auth.txt and handled in
            // File_OnLoadFileCompleted.
            if (ManagerHelper.VelvetraID.CurrentUser != null)
            {
                _velvetraID = ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey;
                _authToken = ManagerHelper.VelvetraID.CurrentUser.AuthToken;
                _name = ManagerHelper.VelvetraID.CurrentUser.UserName;

                // Keeps only the first word of the name, then cuts names longer than 13 characters
                // to their first 10 plus "...". For example "Maximilianovic" (14) becomes
                // "Maximilian...", while a 13-character name stays whole. LoginCompleteElements
                // applies the same rules.
                if (_name.Contains(" "))
                    _name = _name.Split(new char[] { ' ' })[0];

                if (_name.Length > 13)
                {
                    string nameFinal = string.Empty;
                    for (int i = 0; i < 10; i++)
                    {
                        nameFinal += _name[i];
                    }

                    nameFinal += "...";
                    _name = nameFinal;
                }

                _textName.Text = _name;
                _textName.IsVisible = true;
                _logoID.IsVisible = false;
                _picture.IsVisible = true;

                // Moves the background 100 px left of its current X. The logout button is then
                // placed from the new X: 979 + 301 - 48 - 15 = 1217, at Y 24 + 3 = 27.
                _loginBackground.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(_loginBackground.CurrentPosition.X - 100, _loginBackground.CurrentPosition.Y, _loginBackground.CurrentPosition.Z);
                // No request is made here; Update issues it on its first run.
                _requestShelf = true;

                _logout.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(_loginBackground.CurrentPosition.X + _loginBackground.Width - _logout.Width - 15, _loginBackground.CurrentPosition.Y + 3, 8);
                _logout.IsVisible = true;
            }
            else
            {
                // Subscribes before starting the load so the completion event reaches this
                // instance. The handler detaches itself when it runs.
                ManagerHelper.File.OnLoadFileCompleted += new LoadFileCompleted(File_OnLoadFileCompleted);
                ManagerHelper.File.LoadAsync("auth.txt");
            }
        }

        /// <summary>
        /// Clears the user and logs out, then replaces the scene with a new Shelf. Because
        /// CurrentUser is now null, that constructor takes the auth.txt path.
        /// </summary>
        void _logout_OnClick(object sender, EventArgs e)
        {
            ManagerHelper.VelvetraID.CurrentUser = null;
            ManagerHelper.VelvetraID.Logout();
            Controller.Instance.ChangeScene(new Shelf());            
        }

        /// <summary>
        /// Removes the book elements before opening the login overlay, then adds the login manager
        /// to the scene and its update list. login_OnClose removes it again and requests the shelf.
        /// </summary>
        void _logoID_OnClick(object sender, EventArgs e)
        {
            this.RemoveBooks();
            _loginManager = new LoginManager();
            _loginManager.OnLoginClosed += new LoginManager.LoginClosed(login_OnClose);
            _loginManager.Show();
            this.Elements.Add(_loginManager);
            this.RegisterForUpdate(_loginManager);
        }

        void refresh_OnClick(object sender, EventArgs e)
        {
            if (!_isLoading)
                this.RequestShelf();
        }
        #endregion

        #region Events

        /// <summary>
        /// Evento de finalizacao do Pagamento.
        /// </summary>
        void _paymentElement_OnActionCompleted(object sender, EventArgs e)
        {
            // Detaches the handler before hiding and removing the payment element, then rebuilds
            // the shelf.
            _paymentElement.OnActionCompleted -= new PayElement.ActionCompleted(_paymentElement_OnActionCompleted);
            _paymentElement.Hide();
            this.Elements.Remove(_paymentElement);
            Controller.Instance.ChangeScene(new Shelf());
        }

        /// <summary>
        /// Runs once per load because it unsubscribes first. If a user exists by now, that user's
        /// credentials are used. Otherwise the decrypted file content supplies them, and with no
        /// file the login button is shown and the credentials stay empty.
        /// </summary>
        private void File_OnLoadFileCompleted(object sender, LoadFileArgs e)
        {
            ManagerHelper.File.OnLoadFileCompleted -= new LoadFileCompleted(File_OnLoadFileCompleted);
            if (ManagerHelper.VelvetraID.CurrentUser != null)
            {
                _velvetraID = ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey;
                _authToken = ManagerHelper.VelvetraID.CurrentUser.AuthToken;
                _name = ManagerHelper.VelvetraID.CurrentUser.Name;
                LoginCompleteElements();
            }
            else
            {
                _velvetraID = string.Empty;
                _authToken = string.Empty;

                if (e.FileStream != null)
                {
                    // The file bytes are decoded as UTF-8 and decrypted. The result must hold at
                    // least three comma-separated fields, in this order: account key, auth token
                    // and name.
                    string strings = System.Text.Encoding.UTF8.GetString(e.FileStream, 0, e.FileStream.Length);
                    string final = ManagerHelper.Cryptography.DecryptString(strings);

                    _velvetraID = final.Split(new char[] { ',' })[0];
                    _authToken = final.Split(new char[] { ',' })[1];
                    _name = final.Split(new char[] { ',' })[2];
                    LoginCompleteElements();
                }
                else
                {
                    _picture.IsVisible = false;
                    _textName.IsVisible = false;
                    _logoID.IsVisible = true;
                }
                // The shelf is requested even when no saved login was found and the credentials
                // are empty strings.
                _requestShelf = true;
            }
        }

        /// <summary>
        /// Runs after auth.txt is deleted following a permission return code, and rebuilds the
        /// scene.
        /// </summary>
        private void File_OnDeleteFileCompleted(object sender, LoadFileArgs e)
        {
            Controller.Instance.ChangeScene(new Shelf());
        }

        /// <summary>
        /// Evento de resultado ao fechar o login.
        /// </summary>
        private void login_OnClose(object sender, LoginClosedEventArgs e)
        {
            // When LoginOK is false the previous credentials stay. The login manager is still
            // removed and the shelf is requested again.
            if (e.LoginOK)
            {
                _velvetraID = ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey;
                _authToken = ManagerHelper.VelvetraID.CurrentUser.AuthToken;
                _name = ManagerHelper.VelvetraID.CurrentUser.UserName;

                //Configurando os elementos para a view que possui nome
                LoginCompleteElements();
            }

            this.Elements.Remove(_loginManager);
            this.RequestShelf();
            this.ModalElement = null;
        }

        /// <summary>
        /// Shared by the file callback and the login callback. It shortens _name like the
        /// constructor does, and switches the header from the login button to the picture, name and
        /// logout button.
        /// </summary>
        private void LoginCompleteElements()
        {

            if (_name.Contains(" "))
                _name = _name.Split(new char[] { ' ' })[0];

            if (_name.Length > 13)
            {
                string nameFinal = string.Empty;
                for (int i = 0; i < 10; i++)
                {
                    nameFinal += _name[i];
                }

                nameFinal += "...";
                _name = nameFinal;
            }

            _textName.Text = _name;
            _textName.IsVisible = true;
            _logoID.IsVisible = false;
            _picture.IsVisible = true;

            // Moves the background 100 px left of its current X and recomputes the logout button
            // position from it.
            _loginBackground.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(_loginBackground.CurrentPosition.X - 100, _loginBackground.CurrentPosition.Y, _loginBackground.CurrentPosition.Z);

            _logout.CurrentPosition = new Velvetra.Game.Engine.Shared.Position.Vector2D(_loginBackground.CurrentPosition.X + _loginBackground.Width - _logout.Width - 15, _loginBackground.CurrentPosition.Y + 3, 8);
            _logout.IsVisible = true;

        }

        #endregion

        #region Methods

        /// <summary>
        /// Requisita a prateleira de livros.
        /// </summary>
        private void RequestShelf()
        {
            // Stops the music, marks loading and shows the loading message before the service call
            // starts.
            ManagerHelper.Audio.StopMusic();
            _isLoading = true;
            LoadingMessage.Show();
            // A new VelvetraBookManager is created for each request, so both handlers are attached
            // to it every time. The completed and error handlers each detach both.
            _bookManager = new VelvetraBookManager();
            _bookManager.OnGetShelfCompleted += new VelvetraBookManager.GetShelfCompleted(_bookManager_OnGetShelfCompleted);
            _bookManager.OnGetShelfError += new VelvetraBookManager.GetShelfError(_bookManager_OnGetShelfError);
            _bookManager.GetShelfAsync(new GetShelfRequest {
                AuthToken = _authToken,
                VelvetraIDKey= _velvetraID
                 });
        }

        /// <summary>
        /// Evento de erro no servico.
        /// </summary>
        void _bookManager_OnGetShelfError(object sender, GetShelfArgs e)
        {
            // Detaches both handlers and ends loading. Closing the error message box rebuilds the
            // scene through ShelfCloseMessageBox.
            _bookManager.OnGetShelfCompleted -= new VelvetraBookManager.GetShelfCompleted(_bookManager_OnGetShelfCompleted);
            _bookManager.OnGetShelfError -= new VelvetraBookManager.GetShelfError(_bookManager_OnGetShelfError);
            LoadingMessage.Hide();
            _isLoading = false;
            MessageBox.Show(GameConstants.DefaultErrorMessage, ShelfCloseMessageBox);
        }

        private void RemoveBooks()
        {
            // Removes every ShelfBook element. It runs before books are laid out again and before
            // the login overlay is shown.
            this.Elements.RemoveAll(n => n is ShelfBook);
        }

        /// <summary>
        /// Evento de carregamento da prateleira de livros finalizado.
        /// </summary>
        void _bookManager_OnGetShelfCompleted(object sender, GetShelfArgs e)
        {
            // Old books are cleared first, so a refresh does not add a second set on top of the
            // first.
            this.RemoveBooks();

            Vector2D position;
            int index = 0;
            // The first five books sit in one row at Y 340 with X = 258 + 163 × index, giving 258,
            // 421, 584, 747 and 910.
            int movimentsX = 163;
            int indexMoviments = 0;
            float positionX = 258f;
            float positionY = 0f;

            _bookManager.OnGetShelfCompleted -= new VelvetraBookManager.GetShelfCompleted(_bookManager_OnGetShelfCompleted);
            _bookManager.OnGetShelfError -= new VelvetraBookManager.GetShelfError(_bookManager_OnGetShelfError);
            LoadingMessage.Hide();
            _isLoading = false;

            switch (e.BookReturnCode)
            {
                //OK
                case 0:
                    foreach (Velvetra.Device.Engine.Services.Book book in e.Books)
                    {
                        // At the sixth book the layout switches once. The index resets, X starts
                        // at 240 with 174 spacing and Y becomes 570, so the sixth book is at (240,
                        // 570) and the seventh at (414, 570). The check fires only at exactly 5,
                        // so every later book stays on this second row.
                        if (indexMoviments == 5)
                        {
                            
                            index = 0;
                            positionX = 240f;
                            positionY = 230f;
                            movimentsX = 174;
                        }
                        position = new Vector2D(positionX + movimentsX * index, 340f + positionY);

                        // Each book becomes a ShelfBook that has this scene as its owner and is
                        // registered for updates.
                        ShelfBook shelfBook = new ShelfBook(book, position, this);
                        this.Elements.Add(shelfBook);
                        this.RegisterForUpdate(shelfBook);

                        index++;
                        indexMoviments++;
                    }
                    break;

                //Book Permission / Test Device Permission / Account Permission
                case 6:
                case 7:
                    // Deletes the saved login; File_OnDeleteFileCompleted then rebuilds the scene.
                    ManagerHelper.File.OnDeleteFileCompleted += new DeleteFileCompleted(File_OnDeleteFileCompleted);
                    ManagerHelper.File.DeleteFile("auth.txt");
                    break;

                //List Empty / Version invalid / Verify account / Verify test device / Verify books / Internal / Invalid Authentication / Invalid Content / Invalid Book
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 8:
                case 9:
                case 10:
                    // Shows the service message, and closing it rebuilds the scene. Codes outside
                    // the listed cases only end the loading state.
                    MessageBox.Show(e.Message, ShelfCloseMessageBox);
                    break;
            }
        }

        /// <summary>
        /// Abre a tela de download de conteudo.
        /// </summary>
        /// <param name="book">Livro usado para construir o cabecalho da tela.</param>
        public void SelectedBook(Device.Engine.Services.Book book)
        {
            DownloadBookScene downloadSellectedBook;

            // Code 0 opens the download scene with the book's ID, version and volume plus the
            // current credentials. Code 1 asks for a login when no account key is held. Otherwise
            // code 1 opens the purchase page in the browser, passing the token, product key, book
            // ID and account key as query parameters. Other codes do nothing.
            switch (book.AvailabilityCode)
            {
                //Disponivel
                case 0:
                    downloadSellectedBook = new DownloadBookScene(book.BookId, book.Version, book.Volume, _authToken, _velvetraID);
                    Controller.Instance.ChangeScene(downloadSellectedBook);
                    break;

                //Indisponivel
                case 1:
                    if (string.IsNullOrEmpty(_velvetraID))
                    {
                        _loginManager = new LoginManager();
                        _loginManager.OnLoginClosed += new LoginManager.LoginClosed(login_OnClose);
                        _loginManager.Show();
                        this.Elements.Add(_loginManager);
                        // This is the same login flow as _logoID_OnClick, and login_OnClose
                        // requests the shelf again afterwards.
                        RemoveBooks();
                        this.RegisterForUpdate(_loginManager);

                    }
                    else
                    {
                        ManagerHelper.Hardware.OpenUriInBrowser("https://pay.example" + "?AuthToken=" + _authToken +
                            "&Productid=" + EvritroConstants.ProductKey + "&ItemId=" + book.BookId +
                            "&VelvetraId=" + _velvetraID);
                    }
                    break;
            }
        }

        /// <summary>
        /// Close handler shared by every message box in this scene; it rebuilds the shelf from
        /// scratch.
        /// </summary>
        private void ShelfCloseMessageBox(object sender, MessageBoxArgs e)
        {
            Controller.Instance.ChangeScene(new Shelf());
        }

        #endregion

        public override void Update(TimeSpan elapsed)
        {
            base.Update(elapsed);

            // The first update unloads every content bundle once, before a pending shelf request
            // runs in the same call.
            if (!_bundlesUnloaded)
            {
                _bundlesUnloaded = true;
                ManagerHelper.Content.UnloadAllBundles();
            }

            // Clears the flag before calling RequestShelf, so each time the flag is set leads to
            // exactly one request.
            if (this._requestShelf)
            {
                this._requestShelf = false;
                this.RequestShelf();
            }
        }
    }
}
