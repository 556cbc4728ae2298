/*
 * Sets up a book page that fills in product and display constants, builds and installs a book
 * controller, then starts Facebook initialization. Facebook login is a two-step exchange.
 * LoginWithFacebook sets a waiting flag and calls FB.Login. Callback reports failure at once if FB
 * is not logged in. Success is reported from UpdateLoginStatus, once FB.IsLoggedIn is true while
 * the flag is still set. When FB.Init completes, it requests the auth response.
 */
using Velvetra.Game.Engine;
using Velvetra.App.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Shared;
using Velvetra.Device.Engine.Hardware;
using Velvetra.Device.Engine.Unity.Hardware;
using UnityEngine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Book.Engine;
using Velvetra.Book.Engine.Unity;

public class GameScene : BookPage
{
	/// <summary>
	/// Set while a login attempt is pending and cleared at its first outcome, so each attempt
	/// raises _loginCompleted with success at most once.
	/// </summary>
	private bool _isWaitingForLogin;
	public string AccessToken = string.Empty;
	
    // Constructor
	public GameScene()
	{
	}

	public override void LoginWithFacebook(string scope)
	{
		_isWaitingForLogin = true;
		string nnscope = scope;
		// A null or empty scope falls back to requesting "email"; any other scope is passed to
		// FB.Login as given.
		if (string.IsNullOrEmpty(scope))
			nnscope = "email";
		
		DebugManager.Instance.DebugLog.Add("Chamando o login");
		FB.Login (nnscope, Callback);
    }

    private void OnInitComplete()
    {
        CallGetAuthResponse();
    }
    private void CallGetAuthResponse() {
        FB.GetAuthResponse(null);
    }
	
    private void Callback(FBResult result)
    {
        DebugManager.Instance.DebugLog.Add("resultado " + result.Error + ":" + result.Text); 
        // Only failure is reported here. A successful login is left to UpdateLoginStatus, which
        // also clears the waiting flag.
        if (!FB.IsLoggedIn)
        {
            _isWaitingForLogin = false;
            if (_loginCompleted != null)
                _loginCompleted(this, new FacebookLoginArgs(){LoginOK=false});
        }
    }

	protected override void UpdateLoginStatus ()
	{
		// An access token without IsLoggedIn only produces the log lines; the login event below
		// still requires IsLoggedIn.
		if (FB.IsLoggedIn || !string.IsNullOrEmpty(FB.AccessToken))
		{ 
			DebugManager.Instance.DebugLog.Add("Access token received");
			DebugManager.Instance.DebugLog.Add("lOGGEDIN!!");
		}
		
		// The flag limits the success event to a pending login, and clearing it stops later calls
		// from raising the event again.
		if (_isWaitingForLogin && FB.IsLoggedIn)
		{
			DebugManager.Instance.DebugLog.Add("Logado!");
			_isWaitingForLogin = false;
			if (_loginCompleted != null)
				_loginCompleted(this,new FacebookLoginArgs(){LoginOK=true,AccessToken=FB.AccessToken});
		}
	}


	public override void SetConstants()
	{
		base.SetConstants ();

		EvritroConstants.ProductKey = "00000000-0000-0000-0000-000000000000";

		EvritroConstants.VelvetraServicesVersion = 1; 

		EvritroConstants.ClientVersion = "1.0.6.0";
		EvritroConstants.DeviceTypeCode = 4; 
		EvritroConstants.ProductHasInfo = true;
		
		GameConstants.DefaultGameWidth = 1280;
		GameConstants.DefaultGameHeight = 800;
		GameConstants.ProductName = "The Magic Farm";
		GameConstants.ProductDescription = "The Magic Farm: Chapter 1";
		
		GameConstants.DefaultColor = "#a1c9af";
	
	}

	public override void StartGamePage()
	{
		base.StartGamePage ();
		
        // The controller gets its page-turn frames and page count and becomes Controller.Instance
        // before InitializeGame and its own Initialize run.
        BookController aController = new BookController();  
		
		aController.FramesPageTurn = 26;
		aController.TotalPages = 13;
		
		Controller.Instance = aController;
		Controller.Instance.LoadingResource = "02-999-02-001";
		EvritroConstants.DefaultNetworkTimeout = 40;
		
		Constants.Service_State = ServicesState.Off;
		
		InitializeGame();
		aController.Initialize(this);
		
		// Facebook initialization starts last, after the controller is initialized.
		FB.Init(OnInitComplete,null,null);
	}

}
