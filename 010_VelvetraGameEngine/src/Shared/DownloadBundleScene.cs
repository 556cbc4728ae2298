/*
 * Downloads the game bundle and moves on to the next scene. The constructor shows the loading
 * image as the background, listens to the completion and error events of the shared network
 * manager and then starts the download. Each handler detaches both listeners before it changes
 * scene.
 */
using System;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Network;

namespace Velvetra.Game.Engine.Shared
{
    /// <summary>
    /// Downloads the game's bundle (GameConstants.BundleURI), loads it and hands over to the game;
    /// on a failed download it shows the NoNetworkScene.
    /// </summary>
    public class DownloadBundleScene : Scene
    {
        public DownloadBundleScene()
        {
            Background = Controller.Instance.LoadingResource;
            // The handlers are attached before the download starts, so an outcome that is reported
            // at once still reaches this scene.
            ManagerHelper.Network.OnDownloadCompleted += Network_OnDownloadCompleted;
            ManagerHelper.Network.OnDownloadError += Network_OnDownloadError;
            ManagerHelper.Network.DonwloadGameBundle(GameConstants.BundleURI);
        }

        private void RemoveHandlers()
        {
            ManagerHelper.Network.OnDownloadCompleted -= Network_OnDownloadCompleted;
            ManagerHelper.Network.OnDownloadError -= Network_OnDownloadError;
        }

        private void Network_OnDownloadCompleted(object sender, DownloadCompletedArgs e)
        {
            // Both handlers come off on either outcome, so a later event of the shared network
            // manager does not change the scene again.
            RemoveHandlers();
            ManagerHelper.Content.LoadBundle("BundleResource");
            // Passing null asks the game's Controller for its first scene, as the Controller
            // contract states.
            Controller.Instance.ChangeScene(null);
        }

        private void Network_OnDownloadError(object sender, EventArgs e)
        {
            RemoveHandlers();
            Controller.Instance.ChangeScene(new NoNetworkScene(true));
        }
    }
}
