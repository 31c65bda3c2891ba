/*
 * Plays the levels L-1 and L0 through a StartedGame harness and checks what follows: the lobby's
 * session data, the player record saved by PlayerServer, the GUI's current window and the contents
 * of the object pools. Each test builds its own StartedGame in a using block, so it is disposed
 * when the test ends. PlayLevel loads a level and returns its LevelController, and Run(n) steps
 * the game, with an optional condition to stop early. StartedGame.Raise calls a component's method
 * by name with the given arguments, which stands in for physics and input. The Kill helper and the
 * AttackEvents table let tests kill enemies and trigger their attacks. Tests built with remote:
 * true point http_proxy at UnreachableServer so that saves fail.
 */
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
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.DTO.Player;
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
                // HP starts at 1, so the later equality with MaxHP can only hold if starting the
                // level refills health.
                game.Lobby.SessionData.HP = 1;
                LevelController level = game.PlayLevel("L-1");

                Assert.IsType<WindowInGame>(game.Game.GUI.CurrentWindow);
                Assert.Equal(game.Lobby.SessionData.MaxHP, game.Lobby.SessionData.HP);
                // The free-level test below keeps 30 Energy, so paying for L-1 here takes 1 (30 -
                // 29).
                Assert.Equal(29, game.Lobby.SessionData.Wallet["Energy"]);
                // Only wolves that are initialized and have a floating health bar are counted, so
                // a wolf that spawned but was not set up does not count.
                Assert.Equal(2, level.GetComponentsInChildren<WolfController>().Count(w => w.IsInitialized && w.FloatingHealthBarInstance != null));
                Assert.True(level.GetComponentInChildren<NeutralController>().IsInitialized);
                Assert.NotNull(level.GetComponentInChildren<LootContainerController>().Container);
            }
        }

        [Fact]
        public void ALevelWithoutAPlayCostStartsForFree()
        {
            using (var game = new StartedGame())
            {
                // The play cost is cleared both in the server's definitions and, on the next line,
                // in the client's session copy of L-1, so neither side charges.
                ServerDatabaseProvider.DefinitionsDb.GetObject<com.cyvonex.Core.Entities.Levels.Level>("L-1").DifficultySettings[0].CostToPlay = null;
                game.Lobby.SessionData.Levels.Single(l => l.LevelId == "L-1").DifficultyRewards[0].CostToPlay = null;

                game.PlayLevel("L-1");

                Assert.IsType<WindowInGame>(game.Game.GUI.CurrentWindow);
                Assert.Equal(30, game.Lobby.SessionData.Wallet["Energy"]);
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
                // Steps run between the drag's start and its move, and again afterwards, so the
                // hero has time to walk.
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
                // Offsetting the hero by +10 on x and z from the first waypoint puts that waypoint
                // along (-1, 0, -1) from the hero, which the arrow should face within 10 degrees.
                hero.position = waypoints.LevelWaypointGroups[0].LevelWaypoints[0].position + new Vector3(10f, 0f, 10f);
                game.Run(300);
                Assert.True(Vector3.Angle(waypoints.WaypointIndicator.transform.forward, new Vector3(-1f, 0f, -1f)) < 10f);

                // The handler is raised with no collider argument, the same way both times.
                StartedGame.Raise(area, "OnTriggerEnter");
                game.Run(2);
                // The hero steps out and back in: the enemies keep one indicator each
                StartedGame.Raise(area, "OnTriggerEnter");
                game.Run(2);

                Assert.False(waypoints.WaypointIndicator.activeSelf);
                // The enemy indicators live in the UI pool; their targets are collected to compare
                // with the area's enemies.
                var shown = PoolController.Instance.Pools[PoolType.UI].GetComponentsInChildren<IndicatorController>().Select(i => i.Target).ToList();
                Assert.NotEmpty(area.EnemiesInArea);
                // Equal counts after two entries mean the second entry added no duplicate
                // indicators.
                Assert.Equal(area.EnemiesInArea.Count, shown.Count);
                Assert.All(area.EnemiesInArea, enemy => Assert.Contains(enemy, shown));
            }
        }

        [Fact]
        public void HitsKillAWolfOnceForItsXpAndItsGoldDrop()
        {
            using (var game = new StartedGame())
            {
                WolfController wolf = game.PlayLevel("L-1").GetComponentInChildren<WolfController>();
                // Gold is recorded before the kill, so the last assertion only needs the wallet to
                // grow.
                float gold = game.Lobby.SessionData.Wallet["Gold"];

                Kill(game, wolf);
                // The hero stands on the dead wolf's spot for 60 steps before the wallet is
                // checked.
                game.Game.Player.transform.position = wolf.transform.position;
                game.Run(60);

                // A later hit on the dead wolf does not make it die again
                wolf.ReceiveDamage(game.Game.Player, 5f);
                // Exactly one EnemyDeath effect in the shared pool shows that the extra hit did
                // not run the death a second time.
                Assert.Single(PoolController.Instance.Pools[PoolType.SharedEffects].GetComponentsInChildren<Transform>(), t => t.name.StartsWith("EnemyDeath"));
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
                // A potion is bought with Gold and equipped, and the hammer is upgraded and put in
                // ability slot 0, all before the level loads, so the HUD starts with both.
                game.Lobby.InitializePurchase(game.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "HealthPotion"), Currency.Gold, PaymentGatewayType.Internal);
                game.Lobby.EquipItem(game.Lobby.SessionData.InventorySlots.Single(s => s.CurrentItem.Type == ItemType.Potion).ItemInstances[0]);
                game.Lobby.UpgradeAbility(AbilityType.MightyHammer, Currency.Gold);
                game.Lobby.AssignAbility(game.Lobby.SessionData.AbilitySlots[0].Id, AbilityType.MightyHammer);
                WolfController wolf = game.PlayLevel("L-1").GetComponentInChildren<WolfController>();
                PlayerController hero = game.Game.Player;
                // One unit in front of the wolf along its forward, facing it, puts the wolf in the
                // hammer's path.
                hero.transform.position = wolf.transform.position + wolf.transform.forward;
                hero.transform.LookAt(wolf.transform);
                HUDController hud = game.Game.GUI.GetComponentInChildren<HUDController>();

                // The first single-ability slot in the HUD holds the hammer assigned to slot 0.
                hud.GetComponentInChildren<InGameSingleAbilitySlotController>().CastAbility();
                game.Run(60);
                // HP is lowered only after the hammer's steps, so the expected 60 isolates the
                // potion: 10 + 50 = 60.
                game.Lobby.SessionData.HP = 10;
                StartedGame.Raise(hud.GetComponentsInChildren<BaseEquipmentSlot2DController>().Single(s => s.Slot != null && s.Slot.CurrentItem != null && s.Slot.CurrentItem.Type == ItemType.Potion), "OnClick");

                Assert.True(game.Lobby.SessionData.MP < game.Lobby.SessionData.MaxMP);
                Assert.True(wolf.HP < wolf.MaxHP);
                Assert.Equal(60, game.Lobby.SessionData.HP);
            }
        }

        [Fact]
        public void TheTrapAndTheCycloneHoldOnlyTheEnemiesThatTouchThem()
        {
            using (var game = new StartedGame())
            {
                WolfController wolf = game.PlayLevel("L-1").GetComponentInChildren<WolfController>();
                PlayerController hero = game.Game.Player;
                // The trap is spawned from the Abilities pool at the hero's feet and given a
                // duration of 3, as a cast would.
                var trap = PoolController.Instance.Pools[PoolType.Abilities].Spawn("TanglingTrap", hero.transform.position, Quaternion.identity).GetComponent<TanglingTrapAbilityController>();
                trap.Initialize(new AbilityDTO { Type = AbilityType.TanglingTrap, CurrentDuration = 3f });
                // The cyclone is a bare CycloneTrigger on a new object, enough to test its trigger
                // handlers.
                var cyclone = new GameObject("CycloneEffect").AddComponent<CycloneTrigger>();

                // The hero's own collider touches the triggers too, before the wolf's
                foreach (Collider other in new[] { hero.GetComponent<Collider>(), wolf.GetComponent<Collider>() })
                {
                    StartedGame.Raise(trap, "OnTriggerEnter", other);
                    StartedGame.Raise(cyclone, "OnTriggerEnter", other);
                }
                // Zero angular speed on the wolf's agent shows that the trap holds it.
                Assert.Equal(0f, wolf.Agent.angularSpeed);
                // While inside the cyclone, the wolf's animator runs at the hero's
                // OpponentSlowdown.
                Assert.Equal(hero.OpponentSlowdown, wolf.Animator.speed);

                // The hero leaves first, then the wolf, and only the wolf's exit needs to restore
                // its normal animator speed of 1.
                StartedGame.Raise(cyclone, "OnTriggerExit", hero.GetComponent<Collider>());
                StartedGame.Raise(cyclone, "OnTriggerExit", wolf.GetComponent<Collider>());
                Assert.Equal(1f, wolf.Animator.speed);
            }
        }

        [Fact]
        public void PerunsApplesAndAxeMakeTheirEffectsFromTheirPrefabsAtEachCast()
        {
            using (var game = new StartedGame())
            {
                WolfController wolf = game.PlayLevel("L-1").GetComponentInChildren<WolfController>();
                PlayerController hero = game.Game.Player;
                // The wolf is one unit in front of the hero, in reach of the casts.
                hero.transform.position = wolf.transform.position + wolf.transform.forward;
                Pool abilities = PoolController.Instance.Pools[PoolType.Abilities];

                // As the ability slots cast them: spawned by type, enabled, cast, disabled and despawned at the end
                var casts = new List<AbstractAbilityController>();
                // Each ability is cast twice, and the second instance (casts[1] and casts[3]) is
                // checked, so the prefab fields are tested after a full spawn, cast and despawn
                // cycle has already run once.
                foreach (AbilityType type in new[] { AbilityType.PerunsApples, AbilityType.PerunsApples, AbilityType.PerunsAxe, AbilityType.PerunsAxe })
                {
                    var ability = abilities.Spawn(type.ToString(), hero.transform, hero.transform.position, hero.transform.rotation).GetComponent<AbstractAbilityController>();
                    ability.Initialize(new AbilityDTO { Type = type, CurrentDuration = 1f });
                    ability.Enable();
                    ability.Cast();
                    game.Run(60);
                    ability.Disable();
                    abilities.Despawn(ability.gameObject);
                    casts.Add(ability);
                }

                Assert.True(wolf.HP < wolf.MaxHP);
                // No thrown axe is left in the Player pool once the casts have ended.
                Assert.Empty(PoolController.Instance.Pools[PoolType.Player].GetComponentsInChildren<ThrowingAxeController>());
                var apples = (PerunsApplesAbilityController)casts[1];
                var axe = (PerunAxeAbilityController)casts[3];
                // Assert.Same against Resources.Load checks that the fields still reference the
                // prefab assets and have not been replaced by spawned instances.
                Assert.Same(Resources.Load<GameObject>("Pooling/Abilities/LightningStrike"), apples.StrikeEffect);
                Assert.Same(Resources.Load<GameObject>("Pooling/Player/ThrowingAxe"), axe.ThrowingAxe1);
                // Both axe fields must keep the same prefab.
                Assert.Same(axe.ThrowingAxe1, axe.ThrowingAxe3);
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

                // The punch starts the attack and the damage collider is enabled, then its trigger
                // is raised on the barrel as a hit would.
                game.Game.GUI.GetComponentInChildren<HUDController>().OnPunch();
                hero.EnableDamageCollider();
                StartedGame.Raise(level.GetComponentInChildren<LootContainerController>(), "OnTriggerEnter", hero.DamageCollider);
                game.Run(60);
                // The hero steps onto the first dropped loot item so that it is picked up.
                hero.transform.position = level.GetComponentInChildren<LootItemController>().transform.position;
                game.Run(60);

                Assert.True(game.Lobby.SessionData.Wallet["Gold"] > gold);
                // The floating loot text may be inactive, so it is searched with includeInactive.
                Assert.EndsWith(" gold", PoolController.Instance.Pools[PoolType.UI].gameObject.GetComponentInChildren<FloatingLootInfo>(true).ValueLabel.text);
            }
        }

        [Fact]
        public void TheDeadHeroRevivesForGemsAndAnUnpaidDeathEndsTheLevel()
        {
            using (var game = new StartedGame())
            {
                // The wolf's damage trigger (its bite) is raised on the hero directly, without any
                // wolf AI.
                var jaws = game.PlayLevel("L-1").GetComponentInChildren<WolfController>().GetComponentInChildren<BaseDamageController>();
                var hero = game.Game.Player.GetComponent<Collider>();

                // At 1 HP a single bite kills, which opens the revive window.
                game.Lobby.SessionData.HP = 1;
                StartedGame.Raise(jaws, "OnTriggerEnter", hero);
                game.Run(30);
                Assert.IsType<WindowPlayerRevive>(game.Game.GUI.CurrentWindow);
                game.Game.GUI.GetComponentInChildren<WindowPlayerRevive>().OnPlayerRevive();
                game.Run(180);
                Assert.Equal(game.Lobby.SessionData.MaxHP, game.Lobby.SessionData.HP);
                // The revive is paid in gems, so the wallet shows the gems left after it.
                Assert.Equal(4, game.Lobby.SessionData.Wallet["Gem"]);

                game.Lobby.SessionData.HP = 1;
                StartedGame.Raise(jaws, "OnTriggerEnter", hero);
                // The second death is not revived; Run stops as soon as the map window shows, or
                // after 60 * 7 steps.
                game.Run(60 * 7, () => game.Game.GUI.CurrentWindow is WindowMap);
                Assert.IsType<WindowMap>(game.Game.GUI.CurrentWindow);
            }
        }

        [Fact]
        public void AnUnpaidDeathWhoseSaveFailsTellsItAndEndsTheLevel()
        {
            // The remote game talks to a server, so the proxy set below can make its requests
            // fail.
            using (var game = new StartedGame(remote: true))
            {
                var jaws = game.PlayLevel("L-1").GetComponentInChildren<WolfController>().GetComponentInChildren<BaseDamageController>();
                // The proxy is set only after the level has loaded, so only the death's save
                // fails.
                Environment.SetEnvironmentVariable("http_proxy", UnreachableServer);

                game.Lobby.SessionData.HP = 1;
                StartedGame.Raise(jaws, "OnTriggerEnter", game.Game.Player.GetComponent<Collider>());
                game.Run(60 * 7, () => game.Game.GUI.CurrentWindow is WindowMap);

                Assert.IsType<WindowMap>(game.Game.GUI.CurrentWindow);
                // The UI mask must be hidden after the failure, so input is not left blocked.
                Assert.False(game.Game.UIMask.gameObject.activeSelf);
                Assert.Equal("Saving data failed. Sorry for inconvenience.", GameObject.Find("UIStatus").GetComponentInChildren<UILabel>(true).text);
            }
        }

        [Fact]
        public void ClearingL_1SavesItsStarsAndGoldAndUnlocksL0()
        {
            using (var game = new StartedGame())
            {
                // XP starts at 95 so that the wolves' kills bring the level-up that the results
                // show.
                game.Lobby.SessionData.ExperiencePoints = 95;
                foreach (WolfController wolf in game.PlayLevel("L-1").GetComponentsInChildren<WolfController>())
                {
                    Kill(game, wolf);
                }
                // Run stops once the results window shows, or after 60 * 9 steps.
                game.Run(60 * 9, () => game.Game.GUI.CurrentWindow is WindowLevelResults);
                // The wolves' XP took the hero to level 1, which the results celebrate
                Assert.Contains(PoolController.Instance.Pools[PoolType.UI].GetComponentsInChildren<Transform>(true), t => t.name.StartsWith("LevelUpWIN"));
                // Hiding the results goes back to the map, where the saved state is read.
                game.Game.GUI.CurrentWindow.Hide();
                game.Run(60);
                Assert.IsType<WindowMap>(game.Game.GUI.CurrentWindow);
                string playerId = game.Lobby.SessionData.PlayerId;
                float gold = game.Lobby.SessionData.Wallet["Gold"];

                // Statics are reset and the player is read back from PlayerServer, so stars,
                // unlocks and gold are checked on the server's record against the client's last
                // wallet.
                LobbyFixture.ResetStatics();
                var saved = PlayerServer.Instance.GetPlayer(playerId);
                var cleared = saved.Levels.Single(l => l.LevelId == "L-1");
                var next = saved.Levels.Single(l => l.LevelId == "L0");
                Assert.True(cleared.Stars > 0 && !cleared.IsCurrent && next.IsUnlocked && next.IsCurrent);
                // The 100 starting gold plus at least 20 from the level gives the floor of 120.
                Assert.True(gold >= 100 + 20);
                Assert.Equal(gold, saved.Wallet["Gold"]);
            }
        }

        [Fact]
        public void ResultsWhoseSaveFailedTellItAndGoBackToTheMap()
        {
            using (var game = new StartedGame(remote: true))
            {
                LevelController level = game.PlayLevel("L-1");
                // The proxy is set after the level loads, so only the results' save fails.
                Environment.SetEnvironmentVariable("http_proxy", UnreachableServer);
                foreach (WolfController wolf in level.GetComponentsInChildren<WolfController>())
                {
                    Kill(game, wolf);
                }
                game.Run(60 * 9, () => game.Game.GUI.CurrentWindow is WindowLevelResults);
                game.Run(60);

                game.Game.GUI.CurrentWindow.Hide();
                game.Run(60);

                Assert.IsType<WindowMap>(game.Game.GUI.CurrentWindow);
                Assert.False(game.Game.UIMask.gameObject.activeSelf);
                Assert.Equal("Saving data failed. Sorry for inconvenience.", GameObject.Find("UIStatus").GetComponentInChildren<UILabel>(true).text);
            }
        }

        [Fact]
        public void EachEnemyOfTheShippedLevelsAttacksTheHeroInItsRange()
        {
            using (var game = new StartedGame())
            {
                var attackers = new List<string>();
                // Every CharacterHit records its sender's id, so a hit can be traced to the enemy
                // that dealt it.
                EventManager.Subscribe(HookType.CharacterHit, e => attackers.Add(((CharacterHitEventArgs)e).SenderId));
                LevelController level = game.PlayLevel("L0");
                PlayerController hero = game.Game.Player;
                // Each enemy type that both hit the hero and lowered its HP is collected here.
                var attacked = new HashSet<Type>();
                foreach (EnemyController enemy in level.GetComponentsInChildren<EnemyController>())
                {
                    // Full HP before each enemy makes an HP drop attributable to that enemy alone.
                    game.Lobby.SessionData.HP = game.Lobby.SessionData.MaxHP;
                    // The hero is placed along the enemy's forward at 0.9 times the square root of
                    // its shortest trigger distance; for example, 4 gives 0.9 * 2 = 1.8 units,
                    // inside that range.
                    hero.transform.position = enemy.transform.position + enemy.transform.forward * 0.9f * Mathf.Sqrt(enemy.AIConfig.AttackList.Min(a => a.TriggerDistance));
                    game.Run(120);
                    // After 120 steps in range the enemy must have chosen its first listed attack.
                    Assert.Same(enemy.AIConfig.AttackList[0], enemy.AttackToExecute);

                    // The weapon triggers the enemy touches the hero with, or, where its attack comes from an animation event,
                    // that event and the projectiles it fires
                    IEnumerable<MonoBehaviour> triggers = enemy.GetComponentsInChildren<BaseDamageController>();
                    object[] attack;
                    // For types in AttackEvents, the first entry is the method name and the rest
                    // are its arguments; the pooled projectiles then take the place of weapon
                    // triggers.
                    if (AttackEvents.TryGetValue(enemy.GetType(), out attack))
                    {
                        StartedGame.Raise(enemy, (string)attack[0], attack.Skip(1).ToArray());
                        triggers = PoolController.Instance.Pools[PoolType.Projectiles].GetComponentsInChildren<BaseProjectileController>();
                    }
                    foreach (MonoBehaviour trigger in triggers)
                    {
                        StartedGame.Raise(trigger, "OnTriggerEnter", hero.GetComponent<Collider>());
                    }
                    // An enemy counts only if the hit event carries its id and the HP actually
                    // fell.
                    if (attackers.Contains(enemy.CharacterInstanceId) && game.Lobby.SessionData.HP < game.Lobby.SessionData.MaxHP)
                    {
                        attacked.Add(enemy.GetType());
                    }
                    // The hero is moved far off and time is run before the next enemy is tested.
                    hero.transform.position = new Vector3(0f, 0f, -60f);
                    game.Run(90);
                }

                // The harness collects exceptions during the steps, and none may have been raised.
                Assert.Empty(game.Exceptions);
                // The expected set is every concrete EnemyController subclass in the assembly, so
                // a type missing from L0 or failing to hurt the hero fails the test.
                Assert.Equal(typeof(EnemyController).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(EnemyController)) && !t.IsAbstract).OrderBy(t => t.Name), attacked.OrderBy(t => t.Name));
            }
        }

        [Fact]
        public void TheArcherAndBabaYagaShootAndCastFromTheirPrefabsEachTime()
        {
            using (var game = new StartedGame())
            {
                LevelController level = game.PlayLevel("L0");
                var archer = level.GetComponentInChildren<BanditArcherController>();
                var baba = level.GetComponentInChildren<BabaYagaController>();
                // The prefab references are kept before firing, so the checks below can show that
                // firing did not replace them.
                GameObject arrow = archer.ProjectilePrefab, ball = baba.ProjectilePrefab, marker = baba.SpellMarkerPrefab;

                // SpawnArrow is raised by name, while Baba Yaga's methods are called directly.
                StartedGame.Raise(archer, "SpawnArrow");
                baba.SpawnProjectile();
                baba.ThrowSpell();

                Assert.Same(arrow, archer.ProjectilePrefab);
                Assert.Same(ball, baba.ProjectilePrefab);
                Assert.Same(marker, baba.SpellMarkerPrefab);
            }
        }

        [Fact]
        public void LikhoAndTheBanditCaptainHealAnEnemyNearbyUpToItsMaxHP()
        {
            using (var game = new StartedGame())
            {
                LevelController level = game.PlayLevel("L0");
                var brute = level.GetComponentInChildren<BruteController>();
                // The same brute is healed by each healer in turn, and its HP is lowered again
                // before each heal.
                foreach (EnemyController healer in new EnemyController[] { level.GetComponentInChildren<LikhoController>(), level.GetComponentInChildren<BanditCaptainController>() })
                {
                    // A gap of 30 is more than the heal percentage but less than the 20 % of HP that the heal adds
                    brute.transform.position = healer.transform.position + new Vector3(2f, 0f, 0f);
                    // The brute sits 2 units from the healer and is 30 below MaxHP, so a full heal
                    // must stop at MaxHP.
                    brute.HP = brute.MaxHP - 30f;
                    // The heal is raised by name, as an animation event would call it.
                    StartedGame.Raise(healer, "AreaHeal");
                    Assert.Equal(brute.MaxHP, brute.HP);
                }
            }
        }

        /// <summary>
        /// A proxy address where no server listens, as when the game server can't be reached
        /// </summary>
        private const string UnreachableServer = "http://127.0.0.1:9";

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
            // Kill moves the hero and punches until the enemy dies; an enemy still alive after 10
            // punches is left alive, for the caller's checks to catch.
            PlayerController hero = game.Game.Player;
            // One unit in front of the enemy along its forward puts the hero in punching reach.
            hero.transform.position = enemy.transform.position + enemy.transform.forward;
            for (int punch = 0; punch < 10 && !enemy.IsDied; punch++)
            {
                game.Game.GUI.GetComponentInChildren<HUDController>().OnPunch();
                // The hero's trigger is raised with the enemy's collider, as the weapon's contact
                // would.
                StartedGame.Raise(hero, "OnTriggerEnter", enemy.GetComponent<Collider>());
                // Thirty steps pass between punches before the enemy's death is checked again.
                game.Run(30);
            }
        }
    }
}
