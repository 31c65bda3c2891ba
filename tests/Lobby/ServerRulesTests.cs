using System;
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Lobby
{
    public class ServerRulesTests
    {
        private static PlayerInstance Player(InGamePlayerDTO session)
        {
            return PlayerServer.Instance.GetPlayer(session.PlayerId);
        }

        private static RequestStatus Buy(LobbyFixture lobby, InGamePlayerDTO session, string itemId, Currency currency)
        {
            lobby.Lobby.InitializePurchase(session.ShopSession.Items.Single(i => i.Id == itemId), currency, PaymentGatewayType.Internal);
            return lobby.Last<ItemTryPurchaseEventArgs>().Status;
        }

        [Fact]
        public void TheWalletIsDebitedOnlyWhenTheCurrencyIsThereAndSuffices()
        {
            using (var lobby = new LobbyFixture())
            {
                PlayerInstance player = Player(lobby.SignInAndRegister());

                Assert.Null(PlayerServer.Instance.DebitBalance(player, Currency.Euro, 1));
                Assert.False(PlayerServer.Instance.DebitBalance(player, Currency.Gem, 6));
                Assert.True(PlayerServer.Instance.DebitBalance(player, Currency.Gem, 5));
                Assert.Equal(0, PlayerServer.Instance.GetCurrencyBalance(player, Currency.Gem));
                Assert.Equal(0, PlayerServer.Instance.GetCurrencyBalance(player, Currency.Euro));
            }
        }

        [Fact]
        public void StockAndSessionLimitsStopFurtherPurchases()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();
                PlayerInstance player = Player(session);
                player.ShopSession.StockValues[player.ShopSession.ItemToInstanceMap["RustySword"]] = 1;
                PlayerServer.Instance.SavePlayer(player);

                Assert.Equal(RequestStatus.Success, Buy(lobby, session, "RustySword", Currency.Gem));
                Assert.Equal(RequestStatus.OutOfStock, Buy(lobby, session, "RustySword", Currency.Gem));

                Assert.Equal(RequestStatus.Success, Buy(lobby, session, "HealthPotion", Currency.Gold));
                Assert.Equal(RequestStatus.Success, Buy(lobby, session, "HealthPotion", Currency.Gold));
                Assert.Equal(RequestStatus.SessionLimitReached, Buy(lobby, session, "HealthPotion", Currency.Gold));
                Assert.Equal(RequestStatus.CurrencyNotSupported, Buy(lobby, session, "ChestEpic", Currency.Gold));
            }
        }

        [Fact]
        public void EquippingStacksPotionsAndSwapsTheOldWeaponBackToTheInventory()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();
                Buy(lobby, session, "HealthPotion", Currency.Gold);
                Buy(lobby, session, "HealthPotion", Currency.Gold);
                Buy(lobby, session, "RustySword", Currency.Gem);
                foreach (string instanceId in Player(session).InventorySlots.SelectMany(s => s.ItemInstances.Select(i => i.Id)).ToList())
                    lobby.Lobby.EquipItem(instanceId);

                PlayerInstance player = Player(session);
                PlayerEquipmentSlotInstance potions = player.EquipmentSlots.Single(s => s.GetDefinitionData().ItemType == ItemType.Potion);
                Assert.Equal(2, potions.OccupiedCapacity);
                Assert.Equal("RustySword", player.EquipmentSlots.Single(s => s.GetDefinitionData().ItemType == ItemType.Weapon).CurrentItemId);
                Assert.NotNull(lobby.Last<TryEquipmentSlotChangeEventArgs>().UnequippedItemInventorySlot);
                Assert.Single(player.InventorySlots, s => s.CurrentItemId == "RustySword");
            }
        }

        [Fact]
        public void MissingTwoRewardCyclesStartsTheCycleOver()
        {
            using (var lobby = new LobbyFixture())
            {
                InGamePlayerDTO session = lobby.SignInAndRegister();
                lobby.Lobby.ClaimAllRewards();
                PlayerInstance player = Player(session);
                player.RewardsSession.LastRewardTime = DateTime.Now.AddHours(-25);
                PlayerServer.Instance.SavePlayer(player);
                lobby.Lobby.ClaimAllRewards();

                player = Player(session);
                player.RewardsSession.LastRewardTime = DateTime.Now.AddHours(-49);
                PlayerServer.Instance.SavePlayer(player);
                lobby.Lobby.ClaimAllRewards();

                Assert.Equal(0, lobby.Last<RewardsClaimedEventArgs>().RewardSession.CurrentRewardCycleIndex);
            }
        }
    }
}
