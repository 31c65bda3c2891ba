/*
 * Tests for server rules on wallet debits, shop stock and accepted currencies, equipping, and
 * reward cycle resets. Each test signs in a fresh player through its own LobbyFixture. It then
 * either calls PlayerServer directly or edits and saves the stored player before acting through
 * the lobby client.
 */
using System;
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Lobby
{
    public class ServerRulesTests
    {
        [Fact]
        public void TheWalletIsDebitedOnlyWhenTheCurrencyIsThereAndSuffices()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                PlayerInstance player = lobby.Player();

                // DebitBalance has three outcomes. It returns null when the wallet has no entry
                // for the currency (Euro), false when the balance is too low (6 of 5 gems), and
                // true when the debit is applied, which leaves 0 gems here.
                Assert.Null(PlayerServer.Instance.DebitBalance(player, Currency.Euro, 1));
                Assert.False(PlayerServer.Instance.DebitBalance(player, Currency.Gem, 6));
                Assert.True(PlayerServer.Instance.DebitBalance(player, Currency.Gem, 5));
                Assert.Equal(0, PlayerServer.Instance.GetCurrencyBalance(player, Currency.Gem));
                // Reading a currency the wallet does not hold gives 0.
                Assert.Equal(0, PlayerServer.Instance.GetCurrencyBalance(player, Currency.Euro));
            }
        }

        [Fact]
        public void AStockLimitStopsFurtherPurchasesAndAnUnsupportedCurrencyIsRefused()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                PlayerInstance player = lobby.Player();
                // The shop stock is reached through the item-to-instance map and set to 1, then
                // saved so that the server's purchase checks see it.
                player.ShopSession.StockValues[player.ShopSession.ItemToInstanceMap["RustySword"]] = 1;
                PlayerServer.Instance.SavePlayer(player);

                Assert.Equal(RequestStatus.Success, lobby.Buy("RustySword", Currency.Gem));
                // The first purchase uses up the single unit, so the second is refused as out of
                // stock.
                Assert.Equal(RequestStatus.OutOfStock, lobby.Buy("RustySword", Currency.Gem));
                // ChestEpic cannot be bought with gold at all; that refusal is
                // CurrencyNotSupported, not a price or stock failure.
                Assert.Equal(RequestStatus.CurrencyNotSupported, lobby.Buy("ChestEpic", Currency.Gold));
            }
        }

        [Fact]
        public void EquippingStacksPotionsAndSwapsTheOldWeaponBackToTheInventory()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                lobby.Buy("HealthPotion", Currency.Gold);
                lobby.Buy("HealthPotion", Currency.Gold);
                lobby.Buy("RustySword", Currency.Gem);
                // The instance ids are copied with ToList before equipping, because each equip
                // moves items out of the inventory slots being enumerated.
                foreach (string instanceId in lobby.Player().InventorySlots.SelectMany(s => s.ItemInstances.Select(i => i.Id)).ToList())
                    lobby.Lobby.EquipItem(instanceId);

                PlayerInstance player = lobby.Player();
                PlayerEquipmentSlotInstance potions = player.EquipmentSlots.Single(s => s.GetDefinitionData().ItemType == ItemType.Potion);
                // The two potions bought separately stack in one potion equipment slot with an
                // occupied capacity of 2.
                Assert.Equal(2, potions.OccupiedCapacity);
                Assert.Equal("RustySword", player.EquipmentSlots.Single(s => s.GetDefinitionData().ItemType == ItemType.Weapon).CurrentItemId);
                // Equipping into the occupied weapon slot returned the weapon it replaced to an
                // inventory slot, and the last equip event reports that slot.
                Assert.NotNull(lobby.Last<TryEquipmentSlotChangeEventArgs>().UnequippedItemInventorySlot);
                Assert.Single(player.InventorySlots, s => s.CurrentItemId == "RustySword");
            }
        }

        [Fact]
        public void MissingTwoRewardCyclesStartsTheCycleOver()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                lobby.Lobby.ClaimAllRewards();
                PlayerInstance player = lobby.Player();
                player.RewardsSession.LastRewardTime = DateTime.Now.AddHours(-25);
                PlayerServer.Instance.SavePlayer(player);
                lobby.Lobby.ClaimAllRewards();

                player = lobby.Player();
                player.RewardsSession.LastRewardTime = DateTime.Now.AddHours(-49);
                PlayerServer.Instance.SavePlayer(player);
                lobby.Lobby.ClaimAllRewards();

                Assert.Equal(0, lobby.Last<RewardsClaimedEventArgs>().RewardSession.CurrentRewardCycleIndex);
            }
        }
    }
}
