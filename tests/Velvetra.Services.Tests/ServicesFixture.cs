/*
 * Builds the shared test environment. The constructor first sets the data-path environment
 * variable to a per-process temp folder. It then starts ServicesServer on port 0 and publishes its
 * address through another environment variable. Only after that does it run Scene.Awake, the way a
 * game scene starts. Pump runs the network manager's Update so that async completion events fire.
 * SignIn uses Pump to create an account and then authenticate it. Dispose stops the server and
 * deletes the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using Velvetra.App.Engine.Unity;
using Velvetra.Device.Engine;
using Velvetra.Device.Engine.Network;
using Velvetra.Device.Engine.Services;
using VelvetraServices;
using Xunit;

// ManagerHelper, EvritroConstants and the data folder are static: run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Velvetra.Services.Tests
{
    /// <summary>Starts the services stand-in and the device managers the way a game scene's Awake does.</summary>
    public class ServicesFixture : IDisposable
    {
        /// <summary>
        /// Supplies the fixed constants through the SetConstants override; the constructor calls
        /// its inherited Awake.
        /// </summary>
        private class Scene : EvritroMonoBehaviour
        {
            public override void SetConstants()
            {
                EvritroConstants.ProductKey = "00000000-0000-0000-0000-000000000000";
                EvritroConstants.ClientVersion = "1.0.6.0";
                EvritroConstants.DeviceTypeCode = DeviceType.Android;
                EvritroConstants.VelvetraServicesVersion = 1;
            }
        }

        public readonly ServicesServer Server = new ServicesServer();
        /// <summary>
        /// The process ID keeps runs in separate processes apart; Dispose deletes this folder
        /// recursively.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "velvetra-services-tests-" + Environment.ProcessId);

        public ServicesFixture()
        {
            Environment.SetEnvironmentVariable(Application.DataPathVariable, Folder);
            // Port 0 lets the OS pick a free port, so BaseAddress is read only after Start.
            Server.Start(0);
            Environment.SetEnvironmentVariable(Constants.ServicesAddressVariable, Server.BaseAddress);
            new Scene().Awake();
        }

        public void Dispose()
        {
            Server.Dispose();
            Directory.Delete(Folder, true);
        }

        /// <summary>Runs the game loop's network step until done() holds or 10 s pass.</summary>
        public static void Pump(Func<bool> done, INetworkManager network = null)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.Elapsed.TotalSeconds < 10)
            {
                // On timeout Pump returns without failing, so callers check their own result
                // afterwards.
                Thread.Sleep(10);
                (network ?? ManagerHelper.Network).Update(0.05);
            }
        }

        /// <summary>Creates a Velvetra ID and signs it in through ManagerHelper.VelvetraID.</summary>
        public static VelvetraIDInfo SignIn(string userName = null)
        {
            // A new GUID in "N" form (32 hex digits) gives each call a fresh email, so tests
            // sharing one server never create duplicate accounts.
            string email = Guid.NewGuid().ToString("N") + "@example.com";
            CreateVelvetraIDArgs created = null;
            AuthenticateEmailResponseArgs signedIn = null;
            ManagerHelper.VelvetraID.OnCreateVelvetraIdCompleted += (s, e) => created = e;
            ManagerHelper.VelvetraID.OnAuthenticateEmailCompleted += (s, e) => signedIn = e;
            ManagerHelper.VelvetraID.CreateSimpleVelvetraIDAsync(new CreateVelvetraIDRequest { Email = email, Password = "secret", Username = userName ?? email });
            Pump(() => created != null);
            Assert.Equal(0, created.IdReturnCode);
            ManagerHelper.VelvetraID.AuthenticateAsync(new AuthenticateRequest { Email = email, Password = "secret" });
            Pump(() => signedIn != null);
            // Confirms that the signed-in user is the account just created.
            Assert.Equal(created.VelvetraIdKey, ManagerHelper.VelvetraID.CurrentUser.VelvetraIDKey);
            return ManagerHelper.VelvetraID.CurrentUser;
        }
    }
}
