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

            var gameObject = new GameObject("GameController");
            gameObject.transform.parent = scene.transform;
            var game = gameObject.AddComponent<GameController>();
            game.App = (ApplicationType)3; // the standalone desktop app
            game.Version = "1.0";
            Add<AnalyticsController>(game.gameObject, "Analytics");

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
            var map = game.GUI.GetComponentsInChildren<WindowMap>(true)[0];
            foreach (string level in MapLevels)
            {
                var item = Add<LevelItemController>(map.gameObject, level);
                item.LevelId = level;
                item.gameObject.AddComponent<UISprite>();
                item.gameObject.AddComponent<UIButton>();
                for (int star = 0; star < 3; star++)
                {
                    Add<UISprite>(item.Stars.gameObject, "Star");
                }
            }
            Add<TopBarController>(game.GUI.gameObject, "TopBar");
            Add<TutorialsController>(game.GUI.gameObject, "Tutorials");
            game.UIMask = Add<UIMaskController>(game.GUI.gameObject, "UIMask");

            game.GameAudio = Add<MainAudioController>(scene, "Audio");
            foreach (var sounds in game.GameAudio.GetComponentsInChildren<AudioController>(true))
            {
                for (int i = 0; i < 5; i++)
                {
                    sounds.Clips.Add(Resources.Load<AudioClip>("Audio/Blank"));
                }
            }

            game.GameCamera = Add<Camera>(scene, "GameCamera");
            game.GameCamera.gameObject.tag = "MainCamera";
            game.UiCamera = Add<Camera>(scene, "UiCamera");
            game.InventoryCamera = Add<Camera>(scene, "InventoryCamera");
            game.WorldMapCamera = Add<Camera>(scene, "WorldMapCamera");
            game.CurrentCamera = Add<DefaultPlayerCamera>(game.GameCamera.gameObject, "PlayerCamera");

            game.Player = Add<DefaultPlayerController>(scene, "Player");
            game.Player.gameObject.tag = Tags.Player;
            game.Player.gameObject.AddComponent<Animator>();
            game.Player.gameObject.AddComponent<NavMeshAgent>();
            Add<EquipmentSlot3DController>(game.Player.gameObject, "Weapon").SlotId = "EQ1";

            Wire(game, 0);
            scene.SetActive(true);
            return game;
        }

        /// <summary>
        /// Fields that point at a window: the scene points them at the one window of that type
        /// </summary>
        private static readonly List<KeyValuePair<Component, FieldInfo>> WindowReferences = new List<KeyValuePair<Component, FieldInfo>>();

        private static T Add<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return (T)Wire(AddComponent(child, typeof(T)), 0);
        }

        private static Component AddComponent(GameObject target, Type type)
        {
            return (Component)typeof(GameObject).GetMethod("AddComponent", Type.EmptyTypes).MakeGenericMethod(type).Invoke(target, null);
        }

        /// <summary>
        /// Sets what the scene would have set on a component: each empty field of a component type gets
        /// a child object with that component, each prefab a blank object that carries the component
        /// its name tells of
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

                    if (typeof(BaseWindow).IsAssignableFrom(field.FieldType))
                    {
                        WindowReferences.Add(new KeyValuePair<Component, FieldInfo>(component, field));
                    }
                    else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.FieldType != typeof(Transform))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.parent = component.transform;
                        field.SetValue(component, Wire(AddComponent(child, field.FieldType), depth + 1));
                    }
                    else if (field.FieldType == typeof(Transform))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.parent = component.transform;
                        field.SetValue(component, child.transform);
                    }
                    else if (field.FieldType == typeof(GameObject))
                    {
                        var child = new GameObject(field.Name);
                        child.transform.parent = component.transform;
                        foreach (Type carried in PrefabComponents(field.Name))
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
            return component;
        }

        /// <summary>
        /// The components a prefab carries: the ones its callers take from it after they instantiate it
        /// </summary>
        private static readonly Dictionary<string, Type[]> Prefabs = new Dictionary<string, Type[]>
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
        };

        /// <summary>
        /// The objects a scene holds under a component that finds them among its children
        /// </summary>
        private static readonly Dictionary<Type, Type[]> Children = new Dictionary<Type, Type[]>
        {
            { typeof(WindowSkills), new[] { typeof(AbilityGridController), typeof(SkillGridController), typeof(TabButton), typeof(TabButton) } },
            { typeof(HUDController), new[] { typeof(InGameAbilitySlotsController), typeof(InGameEquipmentController) } },
            { typeof(InGameAbilitySlotsController), new[] { typeof(InGameSingleAbilitySlotController), typeof(InGameSingleAbilitySlotController), typeof(InGameSingleAbilitySlotController) } },
            { typeof(TabButton), new[] { typeof(UILabel) } },
            { typeof(UIButton), new[] { typeof(UILabel) } },
            { typeof(ShopTabController), new[] { typeof(UIGrid), typeof(UIScrollView) } },
            { typeof(AbilityGridController), new[] { typeof(UITable) } },
            { typeof(SkillGridController), new[] { typeof(UITable) } },
        };

        /// <summary>
        /// The components of a prefab field: the listed ones, else the one its name tells of ("ShopItemPrefab" carries a
        /// ShopItemController, "LoginButtonPrefab" a LoginButton)
        /// </summary>
        private static Type[] PrefabComponents(string fieldName)
        {
            Type[] listed;
            if (Prefabs.TryGetValue(fieldName, out listed))
            {
                return listed;
            }

            string name = fieldName.Replace("Prefab", string.Empty);
            var types = typeof(GameController).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            return types.Where(t => t.Name == name || t.Name == name + "Controller").Take(1).ToArray();
        }
    }
}
