using System;
using System.IO;
using System.Linq;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Client.Utilities.Net;
using com.cyvonex.Server;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.UserProfile;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Game
{
    public class RemoteTests
    {
        [Fact]
        public void InRemoteModeTheStartReachesTheMapAndAPurchaseAndALevelPlayChangeTheSavedPlayerOverHttp()
        {
            using (var started = new StartedGame(remote: true))
            {
                Assert.IsType<WindowMap>(started.Game.GUI.CurrentWindow);
                Assert.IsType<RemoteLobbyAPI>(started.Lobby);
                var sword = started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "RustySword");

                started.Lobby.InitializePurchase(sword, Currency.Gold, PaymentGatewayType.Internal);
                // Buying the sword brings gold down to 50, and the level play then brings energy
                // down to 29. Each result is waited on before the next request is made.
                started.Run(600, () => started.Lobby.SessionData.Wallet["Gold"] == 50);
                string level = started.Lobby.SessionData.Levels.Single(l => l.LevelId == "L0").Id;
                CampaignGameMode.New(level, PlayDifficulty.Normal).RequestLevelPlay();
                started.Run(600, () => started.Lobby.SessionData.Wallet["Energy"] == 29);

                // Reading the server's own player checks that both changes were saved there, not
                // only mirrored in the session.
                var player = PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId);
                Assert.Equal(50, player.Wallet["Gold"]);
                Assert.Equal(29, player.Wallet["Energy"]);
                Assert.Contains(player.InventorySlots, s => s.CurrentItemId == "RustySword");
            }
        }

        [Fact]
        public void InRemoteModeANameWithSpacesAndAnAmpersandIsRegisteredWhole()
        {
            using (var started = new StartedGame(remote: true))
            {
                var login = new UserLoginMetaData { ProviderType = ProfileProviderType.Default, ProviderSpecificUserId = "second-device", ProviderSpecificName = "Tom & Jerry" };
                started.Lobby.Register(new UserProfileData { LoginData = login });
                // The wait ends once the profile's LoginData equals the one sent, which marks the
                // register answer as applied.
                started.Run(600, () => started.Lobby.UserProfileData.LoginData == login);

                // An exact match shows that the spaces and the ampersand reached the server as
                // part of the name instead of splitting the request's fields.
                Assert.Equal("Tom & Jerry", PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId).Name);
            }
        }

        [Fact]
        public void InRemoteModeAnErrorReportPostsItsFieldsAloneWithTheAppAndVersionAsHeaders()
        {
            using (var started = new StartedGame(remote: true))
            {
                var console = new StringWriter();
                TextWriter output = Console.Out;
                Console.SetOut(console);
                try
                {
                    started.Lobby.ReportException("Exception", "broken", "");
                    started.Run(600, () => console.ToString().Contains("error report"));
                }
                finally
                {
                    Console.SetOut(output);
                }

                Assert.Contains("GameServer: error report: loginProvider=Default&providerSpecificUserId=", console.ToString());
            }
        }

        [Fact]
        public void AnAnswerThatIsNotTheAskedTypeRejectsTheRequest()
        {
            using (var started = new StartedGame())
            {
                Exception error = null;
                // The versions file on the bundle server is text, not a bool, so asking for a bool
                // must end in the Catch handler; the wait stops as soon as that handler runs.
                string versions = Environment.GetEnvironmentVariable(AssetBundleController.BundlesServerUrlVariable) + "AndroidAssetBundlesInfo.txt";
                WebRequest.Get<bool>(versions).Catch(ex => error = ex);
                started.Run(600, () => error != null);

                Assert.NotNull(error);
            }
        }
    }
}
