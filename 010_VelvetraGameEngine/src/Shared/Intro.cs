/*
 * A scene that shows one full-screen video sprite for 8 seconds, then hands control to a next
 * scene chosen by build settings and network state. With the intro turned off in GameConstants,
 * MaxDuration is 0, so the first Update with ElapsedTime above zero moves on.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
	public class Intro : Scene
	{
		public Intro ()
		{
			if (GameConstants.DontUseIntro) {
				MaxDuration = 0;
				return;
			}
			Sprites.Add (new Sprite ("03-999-02-001", this));
			Sprites [0].Resources.Clear ();
			Sprites [0].Type = SpriteType.Video;
			Sprites [0].Width = GameConstants.DefaultGameWidth;
			Sprites [0].Height = GameConstants.DefaultGameHeight;
			Sprites [0].CurrentPosition = new Vector2D (0, 0);
			MaxDuration = 8.0;
		}

		public override void Update (TimeSpan elapsed)
		{
			base.Update (elapsed);

			if (ElapsedTime > MaxDuration) {
				// Bundled builds go to the download scene only with a network connection and
				// otherwise to NoNetworkScene; unbundled builds pass null to ChangeScene.
				if (GameConstants.UsesBundle) {
					if (ManagerHelper.Network.HasConnection)
						Controller.Instance.ChangeScene (new DownloadBundleScene ());
					else
						Controller.Instance.ChangeScene (new NoNetworkScene (false));
				} else {
					Controller.Instance.ChangeScene (null);
				}
			}
		}
	}
}
