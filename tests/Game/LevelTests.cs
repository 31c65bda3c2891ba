using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Abilities;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Waypoints;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Server;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Tests.Lobby;
using UnityEngine;
using Xunit;

namespace com.cyvonex.Tests.Game
{
    public class LevelTests
    {
        [Fact]
        public void PickingL_1AndPayingLoadsItsEnemiesNeutralAndLootForAHeroAtFullHealth()
        {
            using (var game = new StartedGame())
            {
                game.Lobby.SessionData.HP = 1;
                LevelController level = game.PlayLevel("L-1");

                Assert.IsType<WindowInGame>(game.Game.GUI.CurrentWindow);
                Assert.Equal(game.Lobby.SessionData.MaxHP, game.Lobby.SessionData.HP);
                Assert.Equal(29, game.Lobby.SessionData.Wallet["Energy"]);
                Assert.Equal(2, level.GetComponentsInChildren<WolfController>().Count(w => w.IsInitialized && w.FloatingHealthBarInstance != null));
                Assert.True(level.GetComponentInChildren<NeutralController>().IsInitialized);
                Assert.NotNull(level.GetComponentInChildren<LootContainerController>().Container);
            }
        }

        [Fact]
        public void TheHeroMovesByTheJoysticksOutput()
        {
            using (var game = new StartedGame())
            {
                game.PlayLevel("L-1");
                PlayerController hero = game.Game.Player;
                Vector3 start = hero.transform.position;

                // A drag on the screen's left half, as Input.Touches raises it: it starts, then moves to the right
                var joystick = (JoystickController)hero.Input;
                StartedGame.Raise(joystick, "OnDragStart", new DragInfo { pos = new Vector2(200f, 300f) });
                game.Run(30);
                StartedGame.Raise(joystick, "OnDrag", new DragInfo { pos = new Vector2(400f, 300f) });
                game.Run(60);

                // L-1's camera looks along +z, so the hero walks to the right along +x
                Assert.True(hero.transform.position.x - start.x > 3f);
            }
        }

        [Fact]
        public void TheArrowPointsToTheNextWaypointUntilTheHeroEntersAnEnemyAreaThatShowsItsEnemies()
        {
            using (var game = new StartedGame())
            {
                var waypoints = game.PlayLevel("L-1").GetComponentInChildren<LevelWaypointSystemController>();
                LevelEnemyArea area = waypoints.EnemyAreasOnLevel[0];
                Transform hero = game.Game.Player.transform;
                hero.position = waypoints.LevelWaypointGroups[0].LevelWaypoints[0].position + new Vector3(10f, 0f, 10f);
                game.Run(300);
                Assert.True(Vector3.Angle(waypoints.WaypointIndicator.transform.forward, new Vector3(-1f, 0f, -1f)) < 10f);

                StartedGame.Raise(area, "OnTriggerEnter");
                game.Run(2);
                // The hero steps out and back in: the enemies keep one indicator each
                StartedGame.Raise(area, "OnTriggerEnter");
                game.Run(2);

                Assert.False(waypoints.WaypointIndicator.activeSelf);
                var shown = PoolController.Instance.Pools[PoolType.UI].GetComponentsInChildren<IndicatorController>().Select(i => i.Target).ToList();
                Assert.NotEmpty(area.EnemiesInArea);
                Assert.Equal(area.EnemiesInArea.Count, shown.Count);
                Assert.All(area.EnemiesInArea, enemy => Assert.Contains(enemy, shown));
            }
        }

        [Fact]
        public void HitsKillAWolfForItsXpAndItsGoldDrop()
        {
            using (var game = new StartedGame())
            {
                WolfController wolf = game.PlayLevel("L-1").GetComponentInChildren<WolfController>();
                float gold = game.Lobby.SessionData.Wallet["Gold"];

                Kill(game, wolf);
                game.Game.Player.transform.position = wolf.transform.position;
                game.Run(60);

                Assert.Equal(10, game.Lobby.SessionData.ExperiencePoints);
                Assert.NotNull(PoolController.Instance.Pools[PoolType.UI].gameObject.GetComponentInChildren<FloatingDamageInfo>(true));
                Assert.True(game.Lobby.SessionData.Wallet["Gold"] > gold);
            }
        }

        [Fact]
        public void TheHammerCostsManaAndHitsAWolfAndAPotionHeals()
        {
            using (var game = new StartedGame())
            {
                game.Lobby.InitializePurchase(game.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "HealthPotion"), Currency.Gold, PaymentGatewayType.Internal);
                game.Lobby.EquipItem(game.Lobby.SessionData.InventorySlots.Single(s => s.CurrentItem.Type == ItemType.Potion).ItemInstances[0]);
                game.Lobby.UpgradeAbility(AbilityType.MightyHammer, Currency.Gold);
                game.Lobby.AssignAbility(game.Lobby.SessionData.AbilitySlots[0].Id, AbilityType.MightyHammer);
                WolfController wolf = game.PlayLevel("L-1").GetComponentInChildren<WolfController>();
                PlayerController hero = game.Game.Player;
                hero.transform.position = wolf.transform.position + wolf.transform.forward;
                hero.transform.LookAt(wolf.transform);
                HUDController hud = game.Game.GUI.GetComponentInChildren<HUDController>();

                hud.GetComponentInChildren<InGameSingleAbilitySlotController>().CastAbility();
                game.Run(60);
                game.Lobby.SessionData.HP = 10;
                StartedGame.Raise(hud.GetComponentsInChildren<BaseEquipmentSlot2DController>().Single(s => s.Slot != null && s.Slot.CurrentItem != null && s.Slot.CurrentItem.Type == ItemType.Potion), "OnClick");

                Assert.True(game.Lobby.SessionData.MP < game.Lobby.SessionData.MaxMP);
                Assert.True(wolf.HP < wolf.MaxHP);
                Assert.Equal(60, game.Lobby.SessionData.HP);
            }
        }

        [Fact]
        public void ABarrelHitDropsGoldThatTheHeroPicksUp()
        {
            using (var game = new StartedGame())
            {
                LevelController level = game.PlayLevel("L-1");
                PlayerController hero = game.Game.Player;
                float gold = game.Lobby.SessionData.Wallet["Gold"];

                game.Game.GUI.GetComponentInChildren<HUDController>().OnPunch();
                hero.EnableDamageCollider();
                StartedGame.Raise(level.GetComponentInChildren<LootContainerController>(), "OnTriggerEnter", hero.DamageCollider);
                game.Run(60);
                hero.transform.position = level.GetComponentInChildren<LootItemController>().transform.position;
                game.Run(60);

                Assert.True(game.Lobby.SessionData.Wallet["Gold"] > gold);
                Assert.EndsWith(" gold", PoolController.Instance.Pools[PoolType.UI].gameObject.GetComponentInChildren<FloatingLootInfo>(true).ValueLabel.text);
            }
        }

        [Fact]
        public void TheDeadHeroRevivesForGemsAndAnUnpaidDeathEndsTheLevel()
        {
            using (var game = new StartedGame())
            {
                var jaws = game.PlayLevel("L-1").GetComponentInChildren<WolfController>().GetComponentInChildren<BaseDamageController>();
                var hero = game.Game.Player.GetComponent<Collider>();

                game.Lobby.SessionData.HP = 1;
                StartedGame.Raise(jaws, "OnTriggerEnter", hero);
                game.Run(30);
                Assert.IsType<WindowPlayerRevive>(game.Game.GUI.CurrentWindow);
                game.Game.GUI.GetComponentInChildren<WindowPlayerRevive>().OnPlayerRevive();
                game.Run(180);
                Assert.Equal(game.Lobby.SessionData.MaxHP, game.Lobby.SessionData.HP);
                Assert.Equal(4, game.Lobby.SessionData.Wallet["Gem"]);

                game.Lobby.SessionData.HP = 1;
                StartedGame.Raise(jaws, "OnTriggerEnter", hero);
                game.Run(60 * 7, () => game.Game.GUI.CurrentWindow is WindowMap);
                Assert.IsType<WindowMap>(game.Game.GUI.CurrentWindow);
            }
        }

        [Fact]
        public void ClearingL_1SavesItsStarsAndGoldAndUnlocksL0()
        {
            using (var game = new StartedGame())
            {
                foreach (WolfController wolf in game.PlayLevel("L-1").GetComponentsInChildren<WolfController>())
                {
                    Kill(game, wolf);
                }
                game.Run(60 * 9, () => game.Game.GUI.CurrentWindow is WindowLevelResults);
                game.Game.GUI.CurrentWindow.Hide();
                game.Run(60);
                Assert.IsType<WindowMap>(game.Game.GUI.CurrentWindow);
                string playerId = game.Lobby.SessionData.PlayerId;
                float gold = game.Lobby.SessionData.Wallet["Gold"];

                LobbyFixture.ResetStatics();
                var saved = PlayerServer.Instance.GetPlayer(playerId);
                var cleared = saved.Levels.Single(l => l.LevelId == "L-1");
                var next = saved.Levels.Single(l => l.LevelId == "L0");
                Assert.True(cleared.Stars > 0 && !cleared.IsCurrent && next.IsUnlocked && next.IsCurrent);
                Assert.True(gold >= 100 + 20);
                Assert.Equal(gold, saved.Wallet["Gold"]);
            }
        }

        [Fact]
        public void EachEnemyOfTheShippedLevelsAttacksTheHeroInItsRange()
        {
            using (var game = new StartedGame())
            {
                var attackers = new List<string>();
                EventManager.Subscribe(HookType.CharacterHit, e => attackers.Add(((CharacterHitEventArgs)e).SenderId));
                LevelController level = game.PlayLevel("L0");
                PlayerController hero = game.Game.Player;
                var attacked = new HashSet<Type>();
                foreach (EnemyController enemy in level.GetComponentsInChildren<EnemyController>())
                {
                    game.Lobby.SessionData.HP = game.Lobby.SessionData.MaxHP;
                    hero.transform.position = enemy.transform.position + enemy.transform.forward * 0.9f * Mathf.Sqrt(enemy.AIConfig.AttackList.Min(a => a.TriggerDistance));
                    game.Run(120);

                    // The weapon triggers the enemy touches the hero with, or, where its attack comes from an animation event,
                    // that event and the projectiles it fires
                    IEnumerable<MonoBehaviour> triggers = enemy.GetComponentsInChildren<BaseDamageController>();
                    object[] attack;
                    if (AttackEvents.TryGetValue(enemy.GetType(), out attack))
                    {
                        StartedGame.Raise(enemy, (string)attack[0], attack.Skip(1).ToArray());
                        triggers = PoolController.Instance.Pools[PoolType.Projectiles].GetComponentsInChildren<BaseProjectileController>();
                    }
                    foreach (MonoBehaviour trigger in triggers)
                    {
                        StartedGame.Raise(trigger, "OnTriggerEnter", hero.GetComponent<Collider>());
                    }
                    if (attackers.Contains(enemy.CharacterInstanceId) && game.Lobby.SessionData.HP < game.Lobby.SessionData.MaxHP)
                    {
                        attacked.Add(enemy.GetType());
                    }
                    hero.transform.position = new Vector3(0f, 0f, -60f);
                    game.Run(90);
                }

                Assert.Empty(game.Exceptions);
                Assert.Equal(typeof(EnemyController).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(EnemyController)) && !t.IsAbstract).OrderBy(t => t.Name), attacked.OrderBy(t => t.Name));
            }
        }

        /// <summary>
        /// The attacks that come from an animation event rather than from a weapon's trigger
        /// </summary>
        private static readonly Dictionary<Type, object[]> AttackEvents = new Dictionary<Type, object[]>
        {
            { typeof(BanditArcherController), new object[] { "SpawnArrow" } },
            { typeof(BabaYagaController), new object[] { "SpawnProjectile" } },
            { typeof(ChickenHouseController), new object[] { "OnAttackHit", 0 } },
            { typeof(LikhoController), new object[] { "LikhoAttack", 3 } },
        };

        /// <summary>
        /// The hero punches the enemy (the attack button, then the weapon's trigger on the enemy) until it dies
        /// </summary>
        private static void Kill(StartedGame game, EnemyController enemy)
        {
            PlayerController hero = game.Game.Player;
            hero.transform.position = enemy.transform.position + enemy.transform.forward;
            for (int punch = 0; punch < 10 && !enemy.IsDied; punch++)
            {
                game.Game.GUI.GetComponentInChildren<HUDController>().OnPunch();
                StartedGame.Raise(hero, "OnTriggerEnter", enemy.GetComponent<Collider>());
                game.Run(30);
            }
        }
    }
}
