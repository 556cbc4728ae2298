using UnityEngine;
using Velvetra.Game.Engine.Unity;
using Velvetra.Game.PelriNix.Logic.UnityPhone;


using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;

public class GameScene:GamePage
{

	public GameScene ()
	{
 
	}
	
	public override void StartGamePage ()
	{
		base.StartGamePage ();
		InitializeGame();

		Controller.Instance.Initialize(this);
	}
	
	
	
}
