using System.Linq;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void TheStartReachesTheMapWithARegisteredPlayer()
        {
            using (var started = new StartedGame())
            {
                Assert.IsType<WindowMap>(started.Game.GUI.CurrentWindow);
                Assert.NotNull(started.Lobby.SessionData.PlayerId);
                Assert.Contains(started.Lobby.SessionData.Levels, l => l.LevelId == "L0" && l.IsUnlocked);
            }
        }

        [Fact]
        public void ALobbyResultUpdatesTheSessionBeforeTheWindowsReadIt()
        {
            using (var started = new StartedGame())
            {
                var sword = started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "RustySword");

                started.Lobby.InitializePurchase(sword, Currency.Gold, PaymentGatewayType.Internal);

                Assert.Equal(50, started.Lobby.SessionData.Wallet["Gold"]);
                Assert.Contains(started.Lobby.SessionData.InventorySlots, s => s.CurrentItem.Name == "Rusty Sword");
                Assert.Equal("50", started.Game.GUI.GetComponentsInChildren<TopBarController>(true)[0].GoldLabel.text);
            }
        }
    }
}
