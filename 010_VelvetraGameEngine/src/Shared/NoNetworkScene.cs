using Velvetra.Device.Engine;
using Velvetra.Game.Engine.Shared.Position;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// Shown when the bundle cannot be downloaded: the error message; a click tries again once there is a connection.
    /// </summary>
    public class NoNetworkScene : Scene
    {
        /// <summary>
        /// The same error message is shown whatever downloadFailed is.
        /// </summary>
        public NoNetworkScene(bool downloadFailed)
        {
            Background = Controller.Instance.LoadingResource;
            // A 100-high label centred vertically (top = height/2 - 50) at z 1, just above the
            // background sprite.
            Sprites.Add(new Sprite(null, this)
            {
                Type = SpriteType.Label,
                Text = GameConstants.DefaultErrorMessage,
                TextAlignment = TextAligment.Center,
                Width = GameConstants.DefaultGameWidth,
                Height = 100,
                CurrentPosition = new Vector2D(0, GameConstants.DefaultGameHeight / 2 - 50, 1)
            });
        }

        /// <summary>
        /// Replaces the scene's click routing: a click does nothing without a connection, and with
        /// one starts the bundle download again.
        /// </summary>
        public override void WarnElementsOfClick(Vector2D position)
        {
            if (ManagerHelper.Network.HasConnection)
            {
                Controller.Instance.ChangeScene(new DownloadBundleScene());
            }
        }
    }
}
