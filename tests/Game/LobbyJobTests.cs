/*
 * Runs lobby jobs (shop purchases, equipping, chests, tutorials, pause, skill and ability
 * upgrades) through the windows and handlers of the started scene. Each test then checks the
 * lobby's session data, the player record held by PlayerServer and the labels shown. ShopButton
 * finds a buy button by item and gateway, and ServerWallet reads a currency from the server's
 * record so it can be compared with the client's wallet. Some tests first edit the server's
 * definitions or player record so that a known number reaches the UI.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Abilities;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Shop;
using com.cyvonex.Client.Components.Tutorial;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.Tutorial;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.UI;
using Rectangle = com.cyvonex.Shared.Utilities.Rectangle;
using UnityEngine;
using Xunit;

namespace com.cyvonex.Tests.Game
{
    /// <summary>
    /// The lobby's jobs played from the start's scene through the handlers the scene binds to its buttons
    /// </summary>
    public class LobbyJobTests
    {
        /// <summary>
        /// ShopButton searches the first shop menu, including inactive objects, and takes the last
        /// button that matches the item id and gateway; it throws if none matches.
        /// </summary>
        private static BuyButton ShopButton(StartedGame started, string itemId, PaymentGatewayType gateway)
        {
            return started.Game.GUI.GetComponentsInChildren<WindowShopMenu>(true)[0].GetComponentsInChildren<BuyButton>(true)
                .Last(b => b.ItemToBuy.Id == itemId && b.Gateway == gateway);
        }

        private static float ServerWallet(StartedGame started, Currency currency)
        {
            // The wallet is keyed by the currency's name, so Currency.Gold reads "Gold".
            return PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId).Wallet[currency.ToString()];
        }

        [Fact]
        public void PotionsAreBoughtUpToTheSessionLimit()
        {
            using (var started = new StartedGame())
            {
                // Each click looks the button up again rather than reusing the first one.
                ShopButton(started, "HealthPotion", PaymentGatewayType.Internal).OnBuyClicked();
                // One purchase is left after the first buy, so of the three clicks only two can go
                // through, which leaves the 2 potions checked below.
                Assert.Equal(1, started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "HealthPotion").SessionPurchasesRemaining);
                ShopButton(started, "HealthPotion", PaymentGatewayType.Internal).OnBuyClicked();
                ShopButton(started, "HealthPotion", PaymentGatewayType.Internal).OnBuyClicked();

                Assert.Equal(2, started.Lobby.SessionData.InventorySlots.Single(s => s.CurrentItem.Type == ItemType.Potion).ItemInstances.Count);
                // The mask must be gone once the purchases end.
                Assert.False(started.Game.UIMask.gameObject.activeSelf);

                // A stock-limited item's row keeps one buy button per price, which knows the stock left
                var player = PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId);
                // The server's stock for the sword is set to 3 and gold to 100 before the buys; 3
                // - 2 purchases leaves the 1 that the button and the row label show.
                player.ShopSession.StockValues[player.ShopSession.ItemToInstanceMap["RustySword"]] = 3;
                player.Wallet["Gold"] = 100;
                ShopButton(started, "RustySword", PaymentGatewayType.Internal).OnBuyClicked();
                ShopButton(started, "RustySword", PaymentGatewayType.Internal).OnBuyClicked();
                ShopItemController row = started.Game.GUI.GetComponentsInChildren<ShopItemController>(true).Single(r => r.Item.Id == "RustySword");
                Assert.Equal(1, row.GetComponentsInChildren<BuyButton>(true).Single().ItemToBuy.OnStock);
                Assert.Equal("1", row.ItemCount.text);
            }
        }

        [Fact]
        public void BoughtGoldIsCreditedAndTheWalletShownIsTheServers()
        {
            using (var started = new StartedGame())
            {
                // GoldPack is bought through the Internal gateway, which credits the server's
                // wallet.
                ShopButton(started, "GoldPack", PaymentGatewayType.Internal).OnBuyClicked();
                started.Run(10);

                Assert.False(started.Game.UIMask.gameObject.activeSelf);
                Assert.True(ServerWallet(started, Currency.Gold) > 100);
                // The client's wallet must equal the server's for both Gold and Gem.
                Assert.Equal(ServerWallet(started, Currency.Gold), started.Lobby.SessionData.Wallet["Gold"]);
                Assert.Equal(ServerWallet(started, Currency.Gem), started.Lobby.SessionData.Wallet["Gem"]);
            }
        }

        [Fact]
        public void AnUnpaidPurchaseEndsAsFailedWithTheMaskGone()
        {
            using (var started = new StartedGame())
            {
                started.Game.GUI.Show(WindowType.WindowShop);
                started.Run(60);
                // The shop is shown first, and then GoldPack is bought through the IMVU gateway.
                ShopButton(started, "GoldPack", PaymentGatewayType.IMVU).OnBuyClicked();
                started.Run(10);

                Assert.False(started.Game.UIMask.gameObject.activeSelf);
                // Gold stays at the starting 100 when the payment fails.
                Assert.Equal(100, ServerWallet(started, Currency.Gold));
                Assert.Equal("Not enough credit to buy this item.", GameObject.Find("UIStatus").GetComponentInChildren<UILabel>().text);
            }
        }

        [Fact]
        public void AnEquippedItemShowsInItsSlotAndTheMaskGoes()
        {
            using (var started = new StartedGame())
            {
                // A sword bought with Gold goes to the inventory beside the equipped one.
                started.Lobby.InitializePurchase(started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "RustySword"), Currency.Gold, PaymentGatewayType.Internal);
                var inventory = started.Game.GUI.GetComponentsInChildren<WindowInventory>(true)[0];
                started.Game.GUI.Show(WindowType.WindowInventory);
                started.Run(60);
                var sword = inventory.GetComponentsInChildren<InventorySlotController>().Single(s => s.Slot.CurrentItem.Type == ItemType.Weapon);
                // OnClick is not public, so it is called through reflection as the slot's button
                // would call it.
                typeof(InventorySlotController).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(sword, null);
                // The last instance in the slot is the one just bought.
                string bought = sword.Slot.ItemInstances.Last();
                // The selection previews the attack it changes against the equipped sword's
                Assert.True(inventory.AttIncLbl.gameObject.activeSelf);
                // The bought sword's attack equals the equipped one's, so the preview shows a gain
                // of "+0".
                Assert.Equal("+0", inventory.AttIncLbl.text);

                inventory.EquipClick();
                started.Run(10);

                Assert.False(started.Game.UIMask.gameObject.activeSelf);
                // The EQ1 slot shows the id of the instance just equipped.
                Assert.Equal(bought, inventory.GetComponentsInChildren<BaseEquipmentSlot2DController>().Single(s => s.SlotId == "EQ1").Slot.CurrentItem.Id);
                System.Exception failure = null;
                // A second equip, of the slot's first instance, records any failure through Catch,
                // and none may occur.
                started.Lobby.EquipItem(started.Lobby.SessionData.InventorySlots.Single(s => s.CurrentItem.Type == ItemType.Weapon).ItemInstances[0]).Catch(e => failure = e);
                Assert.Null(failure);
            }
        }

        [Fact]
        public void AWeaponBoughtWithNoWeaponEquippedShowsItsWholeAttackAsTheGain()
        {
            using (var started = new StartedGame())
            {
                // A player with no weapon equipped buys one
                started.Lobby.SessionData.EquipmentSlots.Single(s => s.SlotId == "EQ1").CurrentItem = null;
                started.Lobby.InitializePurchase(started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "RustySword"), Currency.Gold, PaymentGatewayType.Internal);
                var inventory = started.Game.GUI.GetComponentsInChildren<WindowInventory>(true)[0];
                started.Game.GUI.Show(WindowType.WindowInventory);
                started.Run(60);

                var sword = inventory.GetComponentsInChildren<InventorySlotController>().Single(s => s.Slot.CurrentItem.Type == ItemType.Weapon);
                // With nothing to compare against, the stat shows the sword's whole attack.
                Assert.Equal("5", sword.ItemStats.text);
            }
        }

        [Fact]
        public void APotionBoughtAtTheCheckpointIsEquipped()
        {
            using (var started = new StartedGame())
            {
                // Clicking L-1 on the map opens its checkpoint window, which has its own buy
                // buttons.
                started.Game.GUI.GetComponentsInChildren<LevelItemController>(true).Single(l => l.LevelId == "L-1").OnLevelClicked();
                started.Run(60);

                started.Game.GUI.GetComponentsInChildren<WindowCheckpoint>(true)[0].GetComponentsInChildren<BuyButton>(true).Single(b => b.ItemToBuy.Id == "HealthPotion").OnBuyClicked();

                // The potion goes straight into equipment slot EQ3.
                Assert.Equal(1, started.Lobby.SessionData.EquipmentSlots.Single(s => s.SlotId == "EQ3").OccupiedCapacity);
            }
        }

        [Fact]
        public void TwoBoughtChestsOpenOneAtATime()
        {
            using (var started = new StartedGame())
            {
                var chest = started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "ChestCommon");
                // Two chests bought with Gems share one inventory slot.
                started.Lobby.InitializePurchase(chest, Currency.Gem, PaymentGatewayType.Internal);
                started.Lobby.InitializePurchase(chest, Currency.Gem, PaymentGatewayType.Internal);

                // Opening the first instance must leave the other chest in place, both in the
                // session and on the server.
                started.Lobby.OpenSurpriseContainer(started.Lobby.SessionData.InventorySlots.First(s => s.CurrentItem.Type == ItemType.Chest).ItemInstances[0]);

                Assert.Single(started.Lobby.SessionData.InventorySlots, s => s.CurrentItem.Type == ItemType.Chest);
                Assert.Single(PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId).InventorySlots, s => s.CurrentItemId == "ChestCommon");
            }
        }

        [Fact]
        public void TheIntroTutorialStartsAfterSignInAndASkipShowsInTheSession()
        {
            using (var started = new StartedGame())
            {
                // The filter on Id skips any tutorial entry without an id.
                Assert.True(started.Lobby.SessionData.TutorialsSession.Single(t => t.Id != null && t.Name == "Introduction").IsStarted);
                // "Welcome" waits for a click anywhere on the screen; here it takes the screen's right half alone
                var welcome = started.Game.GUI.GetComponentsInChildren<TutorialStepController>(true).Single(s => s.Step.StepId == "Welcome");
                // The step is stopped, changed and started again, so that it runs with the new
                // click area.
                welcome.StopStep();
                welcome.Step.ClickArea = new Rectangle(0.5f, 0f, 0.5f, 1f);
                welcome.StartStep();
                var steps = new List<string>();
                // The subscription comes after the restart, so only the steps that follow the
                // click are recorded.
                EventManager.Subscribe(HookType.TutorialStepStarted, e =>
                {
                    var step = (TutorialStepStartedEventArgs)e;
                    steps.Add(step.Tutorial.Steps.Single(s => s.Id == step.StepId).StepId);
                });

                // The press is at three quarters of the width and half the height, inside the
                // right half; it is held for 10 steps and then released.
                EngineLoop.SetMouse(true, new Vector3(Screen.width * 0.75f, Screen.height / 2f, 0f));
                started.Run(10);
                EngineLoop.SetMouse(false, Vector3.zero);
                started.Run(60);
                Assert.Equal(new[] { "StartLevel" }, steps);
                // The bottom info window is hidden once Welcome moves on.
                Assert.False(started.Game.GUI.GetComponentsInChildren<TutorialsController>(true)[0].BottomInfoWindow.gameObject.activeSelf);

                started.Game.GUI.GetComponentsInChildren<TutorialsController>(true)[0].SkipAllTutorials();

                // SkipAllTutorials marks every tutorial in the session as skipped.
                Assert.All(started.Lobby.SessionData.TutorialsSession, t => Assert.True(t.IsSkipped));
            }
        }

        [Fact]
        public void ThePauseWindowOpensAndClosesAndTimeRunsAgain()
        {
            using (var started = new StartedGame())
            {
                var pause = started.Game.GUI.GetComponentsInChildren<WindowPause>(true)[0];
                started.Game.GUI.Show(WindowType.WindowPause);
                started.Run(60);
                Assert.True(pause.IsDisplayed);

                pause.Hide();
                started.Run(60);

                Assert.False(pause.IsDisplayed);
                // Closing the pause window must bring the time scale back to 1.
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void ASkillUpgradeIsRecordedAsOneAndItsDetailsCountUpToItsModifier()
        {
            using (var started = new StartedGame())
            {
                // The server's definition of Defender's upgrade 1 gets a modifier of 2.5, the
                // value its details should show.
                ServerDatabaseProvider.DefinitionsDb.GetObject<Skill>("Defender").UpgradeData[1].Modifiers[0].Value = 2.5f;
                started.Game.GUI.Show(WindowType.WindowAbilities);
                started.Run(60);
                var grid = started.Game.GUI.GetComponentsInChildren<SkillGridController>(true)[0];
                grid.GetComponentsInChildren<SkillGridItemController>(true).Single(s => s.Skill.Type == SkillType.Defender).OnClick();
                grid.OnUpgradeForGoldPressed();
                started.Run(120);

                // The upgrade's analytics event is looked for in the captured logs.
                Assert.Contains("GameAnalytics: design SkillUpgrade:Defender:1", started.Logs);
                var details = started.Game.GUI.GetComponentsInChildren<WindowSkillUpgradeDetails>(true)[0];
                Assert.Equal("2.5", details.DynamicModsGridForUpgrade.GetComponentsInChildren<ModifierDisplayController>(true).Single().ModValue.text);
            }
        }

        [Fact]
        public void AnAbilityWhoseNextLevelLastsShorterShowsItsDetailsAndItsUpgradeCountsUpToZero()
        {
            using (var started = new StartedGame())
            {
                // The hammer's first three levels last 3, 2 and 1 seconds; the second has no cooldown
                var hammer = ServerDatabaseProvider.DefinitionsDb.GetObject<Ability>("MightyHammer");
                // Durations of 3, 2 and 1 are set for levels 0 to 2, so each level lasts shorter
                // than the one before.
                for (int level = 0; level < 3; level++)
                    hammer.UpgradeData[level].Duration = 3 - level;
                hammer.UpgradeData[1].Cooldown = 0;
                // With 1000 server gold, both upgrades can be paid for.
                PlayerServer.Instance.GetPlayer(started.Lobby.SessionData.PlayerId).Wallet["Gold"] = 1000;
                started.Game.GUI.Show(WindowType.WindowAbilities);
                started.Run(60);
                var grid = started.Game.GUI.GetComponentsInChildren<AbilityGridController>(true)[0];
                grid.GetComponentsInChildren<AvailableAbilityController>(true).Single(a => a.Ability.Type == AbilityType.MightyHammer).OnClick();
                grid.OnUpgradeForGoldPressed();
                started.Run(10);

                // After the first upgrade the label shows level 1, and the next upgrade is priced
                // at 100.
                Assert.Equal("[c][9FA1A1FF]Level:[-][/c] 1", grid.SelectedAbilityLevel.text);
                Assert.Equal("100", grid.SelectedAbilityGoldCost.text);

                grid.OnUpgradeForGoldPressed();
                started.Run(300);

                var details = started.Game.GUI.GetComponentsInChildren<WindowAbilityUpgradeDetails>(true)[0];
                // After the second upgrade the details show a mana cost of 15.
                Assert.Equal("15", details.SelectedManacostValue.text);
                // Upgrade data at index 1 has its cooldown set to 0, and the details show "0".
                Assert.Equal("0", details.SelectedAbilityForUpgradeCooldownLbl.text);
            }
        }
    }
}
