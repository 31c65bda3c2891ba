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
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Tutorial;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.UI.Screens;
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
        int frames = args.Length > 0 ? int.Parse(args[0]) : 3000;
        GameController game = FirstScene.Build();
        EngineLoop.Run(frames, () => game.GUI.CurrentWindow is WindowMap);
        Debug.Log("Window shown: " + (game.GUI.CurrentWindow == null ? "none" : game.GUI.CurrentWindow.WindowType.ToString()));
        return game.GUI.CurrentWindow is WindowMap ? 0 : 1;
    }

    /// <summary>
    /// The first scene's objects, built inactive, wired, then woken together as a scene loads
    /// </summary>
    public static class FirstScene
    {
        public static GameController Build()
        {
            var scene = new GameObject("Scene");
            scene.SetActive(false);

            var game = Add<GameController>(scene, "GameController");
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
            var map = game.GUI.gameObject.GetComponentInChildren<WindowMap>(true);
            foreach (string level in MapLevels)
            {
                Add<LevelItemController>(map.gameObject, level).LevelId = level;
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

            scene.SetActive(true);
            return game;
        }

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

                    if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract && field.FieldType != typeof(Transform))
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
                        Type carried = PrefabComponent(field.Name);
                        if (carried != null)
                        {
                            Wire(AddComponent(child, carried), depth + 1);
                        }
                        field.SetValue(component, child);
                    }
                }
            }
            return component;
        }

        /// <summary>
        /// The component a prefab field names: "ShopItemPrefab" carries a ShopItemController, "LoginButtonPrefab" a LoginButton
        /// </summary>
        private static Type PrefabComponent(string fieldName)
        {
            string name = fieldName.Replace("Prefab", string.Empty);
            var types = typeof(GameController).Assembly.GetTypes().Where(t => typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            return types.FirstOrDefault(t => t.Name == name) ?? types.FirstOrDefault(t => t.Name == name + "Controller");
        }
    }
}
