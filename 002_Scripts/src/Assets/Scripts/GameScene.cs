/*
 * Configures the Button Soccer game page by filling shared constants for services, client and
 * screen size, then on start builds the soccer controller and passes this page to the controller's
 * singleton.
 */
using UnityEngine;
using Velvetra.Game.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Game.ButtonSoccer.Logic;


using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;

public class GameScene:GamePage
{

	public GameScene ()
	{
 
	}
	
	public override void SetConstants()
	{
		base.SetConstants ();
		EvritroConstants.ProductKey = "00000000-0000-0000-0000-000000000000";
		EvritroConstants.VelvetraServicesVersion = 1;
		EvritroConstants.ClientVersion = "1.0.6.0";
		EvritroConstants.DeviceTypeCode = 4;
		GameConstants.DefaultGameWidth = 1280;
		GameConstants.DefaultGameHeight = 800;
		GameConstants.ProductName = "Button Soccer";
	}
	
	public override void StartGamePage ()
	{
		base.StartGamePage ();
		new ButtonSoccerController();
		InitializeGame();

		// Runs last, after base startup and InitializeGame, so the controller receives a fully
		// prepared page.
		Controller.Instance.Initialize(this);
	}
	
	
	
}
