using System.Linq;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Server;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.PaymentGateways;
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
                started.Run(600, () => started.Lobby.SessionData.Wallet["Gold"] == 50);
                string level = started.Lobby.SessionData.Levels.Single(l => l.LevelId == "L0").Id;
                CampaignGameMode.New(level, PlayDifficulty.Normal).RequestLevelPlay();
                started.Run(600, () => started.Lobby.SessionData.Wallet["Energy"] == 29);

                var player = PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId);
                Assert.Equal(50, player.Wallet["Gold"]);
                Assert.Equal(29, player.Wallet["Energy"]);
                Assert.Contains(player.InventorySlots, s => s.CurrentItemId == "RustySword");
            }
        }
    }
}
