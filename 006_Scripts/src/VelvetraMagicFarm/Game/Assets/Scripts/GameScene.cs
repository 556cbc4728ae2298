/*
 * Sets up a book-style game page. SetConstants writes product, client and screen settings into
 * shared static classes. StartGamePage then builds a 13-page BookController, publishes it globally
 * and starts the game.
 */
using Velvetra.Book.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using Velvetra.Book.Engine;
using UnityEngine;

public class GameScene : BookPage
{
    public override void SetConstants()
    {
        // The base runs first so the assignments below override any values it sets.
        base.SetConstants();
        EvritroConstants.ProductKey = "YOUR_PRODUCT_KEY";
        EvritroConstants.VelvetraServicesVersion = 1;
        EvritroConstants.ClientVersion = "1.0.1";
        EvritroConstants.DeviceTypeCode = 7;
        GameConstants.DefaultGameWidth = 1280;
        GameConstants.DefaultGameHeight = 800;
        GameConstants.ProductName = "The Magic Farm";
        GameConstants.ProductDescription = "The Magic Farm: Chapter 1";
        GameConstants.DefaultColor = "#a1c9af";
    }

    public override void StartGamePage()
    {
        base.StartGamePage();

        BookController controller = new BookController();
        controller.FramesPageTurn = 26;
        controller.TotalPages = 13;
        // Publishing before InitializeGame lets code reached through Controller.Instance see this
        // controller.
        Controller.Instance = controller;
        Controller.Instance.LoadingResource = "02-999-02-001";
        EvritroConstants.DefaultNetworkTimeout = 40.0;
        Constants.Service_State = ServicesState.NEEDS_INIT;
        InitializeGame();
        // The controller is initialized last, once every setting above is in place.
        controller.Initialize(this);
    }
}
