/*
 * Checks that Awake on an EvritroMonoBehaviour subclass fills every static ManagerHelper manager
 * after its SetConstants override has set the product key, client version, device type and
 * services version. It also checks that a null product key makes Awake throw a plain Exception.
 */
using System;
using Velvetra.App.Engine.Unity;
using Xunit;

namespace Velvetra.Device.Engine.Tests
{
    public class EvritroMonoBehaviourTests
    {
        /// <summary>
        /// The ProductKey field is public so that a test can set it to null before Awake copies it
        /// through SetConstants.
        /// </summary>
        private class Scene : EvritroMonoBehaviour
        {
            public string ProductKey = "00000000-0000-0000-0000-000000000000";

            public override void SetConstants()
            {
                EvritroConstants.ProductKey = ProductKey;
                EvritroConstants.ClientVersion = "1.0.6.0";
                EvritroConstants.DeviceTypeCode = DeviceType.Android;
                EvritroConstants.VelvetraServicesVersion = 1;
            }
        }

        [Fact]
        public void AwakeSetsUpEveryDeviceManager()
        {
            // Sets the data path first, so the file-based managers that Awake creates work in the
            // test folder.
            TestData.Folder();
            Scene scene = new Scene();
            scene.Awake();
            Assert.NotNull(ManagerHelper.File);
            Assert.NotNull(ManagerHelper.Cache);
            Assert.NotNull(ManagerHelper.Configuration);
            Assert.NotNull(ManagerHelper.Audio);
            Assert.NotNull(ManagerHelper.Microphone);
            Assert.NotNull(ManagerHelper.FacebookLogin);
            Assert.NotNull(ManagerHelper.ChatManager);
            // The score manager must use the same NetworkManager that ManagerHelper exposes, and
            // the scene itself becomes the hardware manager's broker.
            Assert.Same(ManagerHelper.Network, ManagerHelper.VelvetraScore.NetworkManager);
            Assert.Same(scene, ManagerHelper.Hardware.Broker);
        }

        [Fact]
        public void AwakeRefusesAProductWithoutKey()
        {
            Assert.Throws<Exception>(() => new Scene { ProductKey = null }.Awake());
        }
    }
}
