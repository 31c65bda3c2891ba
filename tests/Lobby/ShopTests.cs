/*
 * Tests for gold purchases through the lobby client. One checks that a successful buy debits the
 * wallet, lowers the per-player stock and stashes the item. The other checks that an unaffordable
 * buy changes nothing and raises no balance event. Each test compares the stored player before and
 * after InitializePurchase with the internal payment gateway.
 */
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.Events.EventArgs.Wallet;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Lobby
{
    public class ShopTests
    {
        /// <summary>
        /// Finds the shop entry the client would buy from in the session DTO; Single throws if the
        /// item is missing or listed twice.
        /// </summary>
        private static ShopItemDTO InShop(InGamePlayerDTO session, string itemId)
        {
            return session.ShopSession.Items.Single(i => i.Id == itemId);
        }

        /// <summary>
        /// Counts owned units by summing OccupiedCapacity over the inventory slots that hold the
        /// item, so a stack of two counts as 2, and no matching slot counts as 0.
        /// </summary>
        private static int Owned(PlayerInstance player, string itemId)
        {
            return player.InventorySlots.Where(s => s.CurrentItemId == itemId).Sum(s => s.OccupiedCapacity);
        }

        [Fact]
        public void BuyingWithGoldDebitsTheWalletLowersTheStockAndStashesTheItem()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();
                PlayerInstance player = PlayerServer.Instance.GetPlayer(session.PlayerId);
                string instanceId = player.ShopSession.ItemToInstanceMap["RustySword"];
                int stock = player.ShopSession.StockValues[instanceId];
                int owned = Owned(player, "RustySword");

                lobby.Lobby.InitializePurchase(InShop(session, "RustySword"), Currency.Gold, PaymentGatewayType.Internal);

                // The player is fetched again so that the assertions read the state stored after
                // the purchase.
                player = PlayerServer.Instance.GetPlayer(session.PlayerId);
                // Registration gives 100 gold, and 50 remains, so the sword costs 50 gold. The
                // debit event reports the same 50.
                Assert.Equal(50, player.Wallet["Gold"]);
                Assert.Equal(stock - 1, player.ShopSession.StockValues[instanceId]);
                Assert.Equal(owned + 1, Owned(player, "RustySword"));
                Assert.Equal(RequestStatus.Success, lobby.Last<ItemTryPurchaseEventArgs>().Status);
                BalanceChangeEventArgs balance = lobby.Last<BalanceChangeEventArgs>();
                Assert.Equal(BalanceChangeType.Debit, balance.ChangeType);
                Assert.Equal(50, balance.Amount);
            }
        }

        [Fact]
        public void TooLittleCurrencyIsRefusedAndChangesNothing()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();

                // LeatherArmor costs more than the 100 gold a new player holds, so the purchase is
                // refused.
                lobby.Lobby.InitializePurchase(InShop(session, "LeatherArmor"), Currency.Gold, PaymentGatewayType.Internal);

                PlayerInstance player = PlayerServer.Instance.GetPlayer(session.PlayerId);
                Assert.Equal(RequestStatus.NotEnoughMoney, lobby.Last<ItemTryPurchaseEventArgs>().Status);
                Assert.Equal(100, player.Wallet["Gold"]);
                Assert.Equal(0, Owned(player, "LeatherArmor"));
                // Last returns null here because no balance change event was raised at all.
                Assert.Null(lobby.Last<BalanceChangeEventArgs>());
            }
        }
    }
}
