/*
 * Exercises the in-game player and the object pools inside a fully started local game, moving time
 * forward by running engine frames and reading state in between. Each test builds its own
 * StartedGame in a using block, so its servers and environment variables are torn down before the
 * next test. Timings are checked as windows: a state is asserted before and after a frame count,
 * not at one exact frame.
 */
using System.Linq;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using UnityEngine;
using Xunit;

namespace com.cyvonex.Tests.Game
{
    public class PlayerAndPoolTests
    {
        [Fact]
        public void ExperienceAdvancesALevelOnlyWhenTheNextTargetIsReached()
        {
            using (var started = new StartedGame())
            {
                PlayerController player = started.Game.Player;
                float maxHp = started.Lobby.SessionData.MaxHP;

                // The first level target is 100 experience. Adding 99 returns false with no level
                // gained, and the next 1 reaches the target, returns true and raises MaxHP. Adding
                // 400 more (500 in all) takes the level from 1 to 3 in one call, so a single gain
                // can cross several targets.
                Assert.False(player.IncreaseExperience(99));
                Assert.True(player.IncreaseExperience(1));
                Assert.Equal(1, started.Lobby.SessionData.ExperienceLevel);
                Assert.True(started.Lobby.SessionData.MaxHP > maxHp);
                Assert.True(player.IncreaseExperience(400));
                Assert.Equal(3, started.Lobby.SessionData.ExperienceLevel);
            }
        }

        [Fact]
        public void AnItemSlotCoolsDownForTheItemsCooldownAfterUse()
        {
            using (var started = new StartedGame())
            {
                // The potion is bought and then equipped from the inventory, so the Potion
                // equipment slot holds it before UseItem is called on that slot.
                var potion = started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "HealthPotion");
                started.Lobby.InitializePurchase(potion, Currency.Gold, PaymentGatewayType.Internal);
                started.Lobby.EquipItem(started.Lobby.SessionData.InventorySlots.Single(s => s.CurrentItem.Type == ItemType.Potion).ItemInstances[0]);
                EquipmentSlotDTO slot = started.Lobby.SessionData.EquipmentSlots.Single(s => s.ItemType == ItemType.Potion);
                PlayerController player = started.Game.Player;

                player.UseItem(slot);
                // The cooldown must outlast 540 frames and end by frame 660; the two runs check it
                // from both sides.
                started.Run(60 * 9);
                Assert.True(player.IsSlotInCooldown(slot));
                started.Run(60 * 2);
                Assert.False(player.IsSlotInCooldown(slot));
            }
        }

        [Fact]
        public void AnAbilityWaitsOutItsLockdownAndIsRefusedWithoutMana()
        {
            using (var started = new StartedGame())
            {
                started.Lobby.UpgradeAbility(AbilityType.MightyHammer, Currency.Gold);
                PlayerController player = started.Game.Player;

                player.CastAbility(AbilityType.MightyHammer);
                Assert.True(player.IsAbilityInLockdown());
                started.Run(60 * 2);
                Assert.False(player.IsAbilityInLockdown());

                // Waiting longer before emptying MP means the second cast is refused for mana
                // alone. No lockdown afterwards shows that the cast did not go through.
                started.Run(60 * 4);
                started.Lobby.SessionData.MP = 0;
                player.CastAbility(AbilityType.MightyHammer);
                Assert.False(player.IsAbilityInLockdown());
            }
        }

        [Fact]
        public void ADespawnedObjectIsSpawnedAgainInsteadOfANewOne()
        {
            using (var started = new StartedGame())
            {
                Pool pool = PoolController.Instance.Pools[PoolType.UI];
                var prefab = new GameObject("Marker");

                GameObject first = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
                // The 1-second despawn delay must end between frame 30, when the object is still
                // active, and frame 90, when it is off.
                pool.Despawn(first, 1f);
                started.Run(30);
                Assert.True(first.activeSelf);
                started.Run(60);
                Assert.False(first.activeSelf);

                // The inactive object is handed back for the same prefab. While it is in use, a
                // further spawn must create another object.
                Assert.Same(first, pool.Spawn(prefab, Vector3.zero, Quaternion.identity));
                Assert.NotSame(first, pool.Spawn(prefab, Vector3.zero, Quaternion.identity));
            }
        }

        [Fact]
        public void ASpellProjectileDespawnsAfterFiveSecondsEachTimeItIsSpawned()
        {
            using (var started = new StartedGame())
            {
                Pool pool = PoolController.Instance.Pools[PoolType.Projectiles];
                var prefab = new GameObject("Spell");
                // The template stays inactive so its controller does not run on the prefab itself.
                // The loop spawns twice to show that the five-second timer starts again when the
                // pool reuses the object.
                prefab.SetActive(false);
                prefab.AddComponent<SpellProjectileController>();

                for (int spawn = 0; spawn < 2; spawn++)
                {
                    GameObject projectile = pool.Spawn(prefab, Vector3.zero, Quaternion.identity);
                    started.Run(60 * 6);
                    Assert.False(projectile.activeSelf);
                }
            }
        }
    }
}
