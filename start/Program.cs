/*
 * The start: the host's part that Unity plays when it loads the first scene. Scenes are not written,
 * so this builds the first scene's objects in code (GameController with the GUI and its windows, the
 * UI mask, the audio, the cameras, analytics and the player), wires the fields a scene would have set,
 * and runs the engine stand-in's frame loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.cyvonex.Client.AnalyticsManagement;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.UI;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Abilities;
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Rewards;
using com.cyvonex.Client.Components.Shop;
using com.cyvonex.Client.Components.Tutorial;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.App;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// The level items of the map, as the map scene holds them
    /// </summary>
    private static readonly string[] MapLevels = { "L-1", "L0", "L1", "L2" };

    public static int Main(string[] args)
    {
        bool remote = args.Contains("remote");
        args = args.Where(a => a != "remote").ToArray();
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        BundleServer bundles = null;
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(AssetBundleController.BundlesServerUrlVariable)))
        {
            // The bundle server can't be had: its stand-in runs on this machine and the setting points the game at it
            bundles = BundleServer.Start(FreePort());
            Environment.SetEnvironmentVariable(AssetBundleController.BundlesServerUrlVariable, bundles.Url);
        }

        GameServer server = null;
        if (remote && string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
        {
            // The game server can't be had: its stand-in runs on this machine as the proxy, local servers are reached directly
            server = GameServer.Start(FreePort());
            Environment.SetEnvironmentVariable("http_proxy", server.Url);
            Environment.SetEnvironmentVariable("no_proxy", "localhost,127.0.0.1");
        }

        using (server)
        using (bundles)
        {
            EventManager.Subscribe(HookType.WindowAppereanceChanged, e =>
            {
                var window = (WindowAppereanceChangedEventArgs)e;
                Debug.Log(window.WindowType + (window.IsDisplayed ? " shown" : " hidden"));
            });
            EventManager.Subscribe(HookType.SessionLoaded, e =>
            {
                var session = ((SessionLoadedEventArgs)e).SessionData;
                Debug.Log("Player " + session.PlayerId + " registered; levels " + string.Join(", ", session.Levels.Select(l => l.LevelId + (l.IsUnlocked ? "" : " (locked)"))));
            });
            GameController game = FirstScene.Build();
            if (remote)
            {
                game.Mode = com.cyvonex.Client.ServerAPI.APIMode.Remote;
            }
            EngineLoop.Run(frames, () => game.GUI.CurrentWindow is WindowMap);
            Debug.Log("Window shown: " + (game.GUI.CurrentWindow == null ? "none" : game.GUI.CurrentWindow.WindowType.ToString()));
            return game.GUI.CurrentWindow is WindowMap ? 0 : 1;
        }
    }

    private static int FreePort()
    {
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    /// <summary>
    /// The first scene's objects, built inactive, wired, then woken together as a scene loads
    /// </summary>
    public static class FirstScene
    {
        public static GameController Build()
        {
            WindowReferences.Clear();
            var scene = new GameObject("Scene");
            scene.SetActive(false);
            PrefabAssets = new GameObject("Prefabs");
            PrefabAssets.SetActive(false);

            var gameObject = new GameObject("GameController");
            gameObject.transform.parent = scene.transform;
            var game = gameObject.AddComponent<GameController>();
            game.App = (ApplicationType)3; // the standalone desktop app
            game.Version = "1.0";
            var analytics = Add<AnalyticsController>(game.gameObject, "Analytics");
            foreach (FieldInfo toggle in typeof(AnalyticsController).GetFields().Where(f => f.Name.StartsWith("Track")))
            {
                toggle.SetValue(analytics, true);
            }

            game.GUI = Add<UIController>(scene, "UI Root");
            foreach (Type window in typeof(BaseWindow).Assembly.GetTypes().Where(t => t.IsSubclassOf(typeof(BaseWindow)) && !t.IsAbstract))
            {
                var windowObject = new GameObject(window.Name);
                windowObject.transform.parent = game.GUI.transform;
                windowObject.AddComponent<UIPanel>();
                Wire(AddComponent(windowObject, window), 0);
            }
            foreach (var reference in WindowReferences)
            {
                reference.Value.SetValue(reference.Key, game.GUI.GetComponentsInChildren<BaseWindow>(true).First(reference.Value.FieldType.IsInstanceOfType));
            }
            var shop = game.GUI.GetComponentsInChildren<WindowShopMenu>(true)[0];
            foreach (ItemCategory category in new[] { ItemCategory.Collectable, ItemCategory.Surprise, ItemCategory.Currency })
            {
                Add<ShopTabController>(shop.gameObject, category + "Tab").Category = category;
                Add<TabButton>(shop.gameObject, category + "Button");
            }
            // The checkpoint's sidebar sells the potions a level is played with
            game.GUI.GetComponentsInChildren<WindowCheckpoint>(true)[0].ShopItemTypes = new[] { ItemType.Potion };
            var map = game.GUI.GetComponentsInChildren<WindowMap>(true)[0];
            foreach (string level in MapLevels)
            {
                var item = Add<LevelItemController>(map.gameObject, level);
                item.LevelId = level;
                item.gameObject.AddComponent<UISprite>();
                item.gameObject.AddComponent<UIButton>();
                AddStars(item.Stars);
            }
            AddStars(game.GUI.GetComponentsInChildren<WindowLevelResults>(true)[0].StarsGrid);
            Add<TopBarController>(game.GUI.gameObject, "TopBar");
            Add<AtlasSwitch>(game.GUI.gameObject, "AtlasSwitch");
            Add<TutorialsController>(game.GUI.gameObject, "Tutorials");
            game.UIMask = Add<UIMaskController>(game.GUI.gameObject, "UIMask");
            // The status messages' label, hidden until a message shows on it
            var status = new GameObject("UIStatus");
            status.transform.parent = game.GUI.transform;
            Add<UILabel>(status, "Label").gameObject.SetActive(false);

            game.GameAudio = Add<MainAudioController>(scene, "Audio");
            foreach (var sounds in game.GameAudio.GetComponentsInChildren<AudioController>(true))
            {
                for (int i = 0; i < ClipCounts[sounds.name]; i++)
                {
                    sounds.Clips.Add(Resources.Load<AudioClip>("Audio/Blank"));
                }
            }

            game.GameCamera = Add<Camera>(scene, "GameCamera");
            game.GameCamera.gameObject.tag = "MainCamera";
            game.UiCamera = Add<Camera>(scene, "UiCamera");
            game.UiCamera.orthographic = true;
            game.UiCamera.orthographicSize = 1f;
            game.InventoryCamera = Add<Camera>(scene, "InventoryCamera");
            game.WorldMapCamera = Add<Camera>(scene, "WorldMapCamera");
            game.CurrentCamera = Add<DefaultPlayerCamera>(game.GameCamera.gameObject, "PlayerCamera");

            game.Player = Add<DefaultPlayerController>(scene, "Player");
            game.Player.gameObject.tag = Tags.Player;
            game.Player.gameObject.layer = 12; // the player's layer, which enemy projectiles hit
            game.Player.gameObject.AddComponent<CapsuleCollider>();
            game.Player.gameObject.AddComponent<Animator>();
            game.Player.gameObject.AddComponent<NavMeshAgent>();
            Add<EquipmentSlot3DController>(game.Player.gameObject, "Weapon").SlotId = "EQ1";
            game.Player.DamageCollider.gameObject.layer = LayerMask.NameToLayer("Weapon"); // the weapon's trigger

            Wire(game, 0);
            // As NGUI sets up its UI: on the UI layer, which the UI camera sees, under a root that scales a pixel to the
            // UI camera's units
            game.GUI.transform.localScale = Vector3.one * (2f / Screen.height);
            foreach (Transform ui in game.GUI.GetComponentsInChildren<Transform>(true).Concat(new[] { game.UiCamera.transform }))
            {
                ui.gameObject.layer = LayerMask.NameToLayer("UI");
            }
            scene.SetActive(true);
            return game;
        }

        /// <summary>
        /// Fields that point at a window: the scene points them at the one window of that type
        /// </summary>
        private static readonly List<KeyValuePair<Component, FieldInfo>> WindowReferences = new List<KeyValuePair<Component, FieldInfo>>();

        /// <summary>
        /// The holder of the prefabs: inactive and outside the scene, so nothing of a prefab is found, updated or shown
        /// until it is instantiated
        /// </summary>
        private static GameObject PrefabAssets;

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return (T)Wire(AddComponent(child, typeof(T)), 0);
        }

        private static void AddStars(UIGrid grid)
        {
            for (int star = 0; star < 3; star++)
            {
                Add<UISprite>(grid.gameObject, "Star");
            }
        }

        private static Component AddComponent(GameObject target, Type type)
        {
            return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(target, null);
        }

        /// <summary>
        /// Sets what the scene would have set on a component: each empty field of a component type gets
        /// a child object with that component (inside its container where it has one), each game object a child
        /// that carries the components its name tells of, and each prefab such an object among the prefabs
        /// </summary>
        private static Component Wire(Component component, int depth)
        {
            if (depth > 3 || !(component is MonoBehaviour))
            {
                return component;
            }

            for (Type type = component.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(HideInInspector)) || (UnityEngine.Object)(field.GetValue(component) as UnityEngine.Object) != null)
                    {
                        continue;
                    }

                    // An abstract tween field holds a concrete tween
                    Type fieldType = field.FieldType == typeof(UITweener) ? typeof(TweenScale) : field.FieldType;
                    if (typeof(BaseWindow).IsAssignableFrom(fieldType))
                    {
                        WindowReferences.Add(new KeyValuePair<Component, FieldInfo>(component, field));
                    }
                    else if (typeof(Component).IsAssignableFrom(fieldType) && !fieldType.IsAbstract && fieldType != typeof(Transform))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.parent = component.transform;
                        Type container;
                        if (Containers.TryGetValue(field.Name, out container))
                        {
                            var holder = new GameObject(field.Name + "Container");
                            holder.transform.parent = component.transform;
                            child.transform.parent = holder.transform;
                            if (container != null)
                            {
                                AddComponent(holder, container);
                            }
                        }
                        field.SetValue(component, Wire(AddComponent(child, fieldType), depth + 1));
                        Type carried;
                        if (Carried.TryGetValue(field.Name, out carried))
                        {
                            AddComponent(child, carried);
                        }
                    }
                    else if (fieldType == typeof(Transform))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.parent = component.transform;
                        field.SetValue(component, child.transform);
                    }
                    else if (fieldType == typeof(GameObject))
                    {
                        // The HUDs are prefabs too: the in-game window instantiates one
                        var child = new GameObject(field.Name);
                        child.transform.parent = field.Name.EndsWith("Prefab") || field.Name.StartsWith("Hud") ? PrefabAssets.transform : component.transform;
                        foreach (Type carried in ObjectComponents(field.Name))
                        {
                            Wire(AddComponent(child, carried), depth + 1);
                        }
                        field.SetValue(component, child);
                    }
                }
            }

            Type[] children;
            if (Children.TryGetValue(component.GetType(), out children))
            {
                foreach (Type type in children)
                {
                    var child = new GameObject(type.Name);
                    child.transform.parent = component.transform;
                    Wire(AddComponent(child, type), depth + 1);
                }
            }
            // The joystick's thumb moves within its base
            var joystick = component as JoystickController;
            if (joystick != null)
            {
                joystick.Thumb.transform.parent = joystick.Joystick.transform;
            }
            if (component is WindowInventory || component is InGameEquipmentController)
            {
                foreach (string slot in EquipmentSlots)
                {
                    Add<BaseEquipmentSlot2DController>(component.gameObject, slot).SlotId = slot;
                }
            }
            return component;
        }

        /// <summary>
        /// The components that a game object field's object carries: the ones its callers take from it (after they
        /// instantiate it, for a prefab)
        /// </summary>
        private static readonly Dictionary<string, Type[]> Objects = new Dictionary<string, Type[]>
        {
            { "HudMobile", new[] { typeof(HUDController) } },
            { "HudDesktop", new[] { typeof(HUDController) } },
            { "DynamicModPrefab", new[] { typeof(ModifierDisplayController) } },
            { "ModifierDisplayPrefab", new[] { typeof(ModifierDisplayController) } },
            { "RewardItemPrefab", new[] { typeof(ItemInRewardPackageController), typeof(RewardItemController) } },
            { "RewardPrefab", new[] { typeof(RewardItemController) } },
            { "ItemPrefab", new[] { typeof(RewardItemController) } },
            { "InventoryItemPrefab", new[] { typeof(InventorySlotController), typeof(BreadcrumbController) } },
            { "AvailableAbilityPrefab", new[] { typeof(AvailableAbilityController), typeof(BreadcrumbController) } },
            { "SkillGridItemPrefab", new[] { typeof(SkillGridItemController), typeof(BreadcrumbController) } },
            { "LowHealth", new[] { typeof(UITexture), typeof(TweenAlpha) } },
            { "BossStats", new[] { typeof(UILabel), typeof(UISlider) } },
            { "NormalButtonTab", new[] { typeof(UIButton) } },
            { "HardButtonTab", new[] { typeof(UIButton) } },
        };

        /// <summary>
        /// Widgets that sit inside a container of their own, which the code takes as their parent (null: a plain object)
        /// </summary>
        private static readonly Dictionary<string, Type> Containers = new Dictionary<string, Type>
        {
            { "SelectedAbilityGoldCost", typeof(UIButton) },
            { "SelectedAbilityGemsCost", typeof(UIButton) },
            { "SelectedSkillGoldCost", typeof(UIButton) },
            { "SelectedSkillGemsCost", typeof(UIButton) },
            { "ItemCount", null },
            { "EquippedItemCount", null },
        };

        /// <summary>
        /// Widgets that carry one more component, which the code takes from them
        /// </summary>
        private static readonly Dictionary<string, Type> Carried = new Dictionary<string, Type>
        {
            { "ModValue", typeof(TweenColor) },
            { "TopInfoWindow", typeof(UIPanel) },
            { "BottomInfoWindow", typeof(UIPanel) },
        };

        /// <summary>
        /// The clips of each sound list, as many as the code indexes
        /// </summary>
        private static readonly Dictionary<string, int> ClipCounts = new Dictionary<string, int>
        {
            { "BackgroundMusic", 5 },
            { "EnvironmentSounds", 8 },
            { "AmbientSounds", 1 },
            { "UISounds", 9 },
            { "AbilityEffectsSounds", 7 },
        };

        /// <summary>
        /// The player's equipment slots, each shown by a slot widget in the inventory and the HUD
        /// </summary>
        private static readonly string[] EquipmentSlots = { "EQ1", "EQ2", "EQ3" };

        /// <summary>
        /// The objects a scene holds under a component that finds them among its children
        /// </summary>
        private static readonly Dictionary<Type, Type[]> Children = new Dictionary<Type, Type[]>
        {
            { typeof(WindowAbilityUpgradeDetails), new[] { typeof(TweenScale) } },
            { typeof(WindowSkillUpgradeDetails), new[] { typeof(TweenScale) } },
            { typeof(WindowSkills), new[] { typeof(AbilityGridController), typeof(SkillGridController), typeof(TabButton), typeof(TabButton) } },
            { typeof(HUDController), new[] { typeof(InGameAbilitySlotsController) } },
            { typeof(InGameAbilitySlotsController), new[] { typeof(InGameSingleAbilitySlotController), typeof(InGameSingleAbilitySlotController), typeof(InGameSingleAbilitySlotController) } },
            { typeof(TabButton), new[] { typeof(UILabel) } },
            { typeof(UIButton), new[] { typeof(UILabel) } },
            { typeof(ShopTabController), new[] { typeof(UIGrid), typeof(UIScrollView) } },
            { typeof(AbilityGridController), new[] { typeof(UITable) } },
            { typeof(SkillGridController), new[] { typeof(UITable) } },
        };

        /// <summary>
        /// The components of a game object field: the listed ones, else the one its name tells of ("ShopItemPrefab" carries a
        /// ShopItemController, "LoginButtonPrefab" a LoginButton)
        /// </summary>
        private static Type[] ObjectComponents(string fieldName)
        {
            Type[] listed;
            if (Objects.TryGetValue(fieldName, out listed))
            {
                return listed;
            }

            string name = fieldName.Replace("Prefab", string.Empty);
            var types = typeof(GameController).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            return types.Where(t => t.Name == name || t.Name == name + "Controller").Take(1).ToArray();
        }
    }
}
