/*
 * Drives the lobby API in local mode through a LobbyFixture. Each test checks both the event a
 * call raises, read with Last, and the player the server stores. Local calls complete before they
 * return, so callbacks from Then have already run when the asserts read their values. Each test
 * signs in and registers a fresh player first.
 */
using System.Linq;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Lobby
{
    public class PlayerTests
    {
        /// <summary>
        /// Buys through the fixture and returns the id of the last instance in the last slot
        /// holding that item, which is taken as the one just bought.
        /// </summary>
        private static string Buy(LobbyFixture lobby, string itemId, Currency currency)
        {
            lobby.Buy(itemId, currency);
            return lobby.Player().InventorySlots.Last(s => s.CurrentItemId == itemId).ItemInstances.Last().Id;
        }

        [Fact]
        public void SellingAnItemCreditsItsSellPriceAndEmptiesItsSlot()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                string sword = Buy(lobby, "RustySword", Currency.Gold);

                lobby.Lobby.SellItem(sword, Currency.Gold);

                Assert.Equal(RequestStatus.Success, lobby.Last<ItemTrySellEventArgs>().Status);
                // Selling raises the gold to 60. Selling the same instance id again finds nothing
                // and is refused with GeneralFailure.
                Assert.Equal(60, lobby.Player().Wallet["Gold"]);
                Assert.DoesNotContain(lobby.Player().InventorySlots, s => s.ItemInstances.Any(i => i.Id == sword));

                lobby.Lobby.SellItem(sword, Currency.Gold);
                Assert.Equal(RequestStatus.GeneralFailure, lobby.Last<ItemTrySellEventArgs>().Status);
            }
        }

        [Fact]
        public void EquippingFillsTheSlotOfTheItemsTypeUpToItsEquipLimit()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                string armor = Buy(lobby, "LeatherArmor", Currency.Gem);
                // Each flag starts at the opposite of its expected value, so the asserts fail if a
                // Then callback never runs.
                bool limitBefore = true, limitAfter = false;
                lobby.Lobby.EquipLimitReached("LeatherArmor").Then(r => { limitBefore = r; });

                lobby.Lobby.EquipItem(armor);
                lobby.Lobby.EquipLimitReached("LeatherArmor").Then(r => { limitAfter = r; });

                Assert.Equal(RequestStatus.Success, lobby.Last<TryEquipmentSlotChangeEventArgs>().Status);
                Assert.Equal("LeatherArmor", lobby.Player().EquipmentSlots.Single(s => s.GetDefinitionData().ItemType == ItemType.Armor).CurrentItemId);
                // The limit is not reached with nothing equipped but is reached after one armor is
                // equipped, so LeatherArmor's equip limit here is 1.
                Assert.False(limitBefore);
                Assert.True(limitAfter);
            }
        }

        [Fact]
        public void OpeningASurpriseChestStashesItsItemsAndRemovesTheChest()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();
                string chest = Buy(lobby, "ChestCommon", Currency.Gem);
                // Occupied capacity is summed across all slots, so the comparison holds whichever
                // slot the chest's contents land in.
                int slotsBefore = lobby.Player().InventorySlots.Sum(s => s.OccupiedCapacity);

                lobby.Lobby.OpenSurpriseContainer(chest);

                PlayerInstance player = lobby.Player();
                // The total is unchanged because the chest leaves and its contents take the same
                // capacity, touching a single inventory slot.
                Assert.Equal(slotsBefore, player.InventorySlots.Sum(s => s.OccupiedCapacity));
                Assert.Single(lobby.Last<SurpriseItemOpenedEventArgs>().InventorySlotsAffected);

                string sword = Buy(lobby, "RustySword", Currency.Gem);
                // Calling the server directly gives numeric status codes. The opened chest is gone
                // and a sword is not a container, so both calls fail.
                Assert.Equal((int)RequestStatus.GeneralFailure, PlayerServer.Instance.OpenSurpriseContainer(player.Id, chest).StatusCode);
                Assert.Equal((int)RequestStatus.GeneralFailure, PlayerServer.Instance.OpenSurpriseContainer(player.Id, sword).StatusCode);
            }
        }

        [Fact]
        public void AnAbilityIsLearnedThenUpgradedAndOnlyALearnedOneIsAssigned()
        {
            using (var lobby = new LobbyFixture())
            {
                string slot = lobby.SignInAndRegister().AbilitySlots.Single(s => s.SlotId == "AS1").Id;

                lobby.Lobby.AssignAbility(slot, AbilityType.MightyHammer);
                // An unlearned ability cannot be assigned. The first Gold upgrade is a Learn, and
                // the Gem upgrade after it is an Upgrade that makes CurrentLevel 1.
                Assert.Equal(RequestStatus.NotLearned, lobby.Last<AbilityTryAssignEventArgs>().Status);

                lobby.Lobby.UpgradeAbility(AbilityType.MightyHammer, Currency.Gold);
                Assert.Equal(AbilityUpgradeType.Learn, lobby.Last<AbilityTryUpgradeEventArgs>().UpgradeType);
                lobby.Lobby.UpgradeAbility(AbilityType.MightyHammer, Currency.Gem);
                AbilityTryUpgradeEventArgs upgraded = lobby.Last<AbilityTryUpgradeEventArgs>();
                Assert.Equal(AbilityUpgradeType.Upgrade, upgraded.UpgradeType);
                Assert.Equal(RequestStatus.Success, upgraded.Status);
                Assert.Equal(1, upgraded.Ability.CurrentLevel);

                lobby.Lobby.AssignAbility(slot, AbilityType.MightyHammer);
                Assert.Equal(RequestStatus.Success, lobby.Last<AbilityTryAssignEventArgs>().Status);
            }
        }

        [Fact]
        public void ASkillUpgradeIsPaidForAndRefusedWhenTheWalletIsShort()
        {
            using (var lobby = new LobbyFixture())
            {
                lobby.SignInAndRegister();

                lobby.Lobby.UpgradeSkill(SkillType.Defender, Currency.Gold);
                Assert.Equal(RequestStatus.Success, lobby.Last<SkillTryUpgradeEventArgs>().Status);
                // The first Defender upgrade takes all the gold a new player has. A second upgrade
                // is therefore refused with NotEnoughMoney, and the skill stays at level 1.
                Assert.Equal(0, lobby.Player().Wallet["Gold"]);

                lobby.Lobby.UpgradeSkill(SkillType.Defender, Currency.Gold);
                Assert.Equal(RequestStatus.NotEnoughMoney, lobby.Last<SkillTryUpgradeEventArgs>().Status);
                Assert.Equal(1, lobby.Player().SkillsKnown.Single(s => s.SkillType == SkillType.Defender).CurrentLevel);
            }
        }
    }
}
