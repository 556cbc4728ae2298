/*
 * Book-level controller: the constructor sets the loading resource and a click variation of 4,
 * Initialize picks the app language from the device language, and ChangeScene replaces a null
 * scene with a Shelf before handing it to the base controller.
 */
using Velvetra.Book.Engine.Scenes;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Network;
using Velvetra.Game.Engine.Shared;
using Velvetra.Game.Engine.Shared.Interfaces;
using UnityEngine;

namespace Velvetra.Book.Engine
{
	public class BookController: Controller
	{
		public bool IsPortrait { get; set; }
		public int TotalPages { get; set; }
		public int FramesPageTurn { get; set; }
		public IWebView WebViewContainer { get; set; }
		public int ClickVariation { get; set; }
		
		public BookController() : base()
		{
			LoadingResource = "02-999-02-001";
			this.ClickVariation = 4;
		}

		public override void Initialize(IGamePage gamePage)
		{
			base.Initialize(gamePage);

			// Only pt-BR is kept; any other device language, for example fr-FR, falls back to
			// en-US.
			var language = ManagerHelper.Hardware.DeviceLanguage;
			switch (language)
			{
				case "pt-BR":
					CurrentAppLanguage = ManagerHelper.Hardware.DeviceLanguage;
					break;
				default:
					CurrentAppLanguage = "en-US";
					break;
			}
		}
		
		public override void ChangeScene(Scene scene)
		{
			if( scene == null)
				scene = new Shelf();
			
			base.ChangeScene(scene);
		}
	}
}
