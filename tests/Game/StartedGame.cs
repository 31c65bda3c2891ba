using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Waypoints;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Tests.Lobby;
using UnityEngine;

namespace com.cyvonex.Tests.Game
{
    /// <summary>
    /// The game as the start runs it: the first scene built by the start program, a bundle-server stand-in on this
    /// machine, a temporary PlayerPrefs folder, and the frame loop run until the map shows; in Remote mode the
    /// game-server stand-in runs too, as the client's proxy
    /// </summary>
    public class StartedGame : IDisposable
    {
        private readonly string _prefsDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
        private readonly BundleServer _bundles;
        private readonly GameServer _server;

        public readonly GameController Game;

        /// <summary>
        /// What the game logged, and the messages of the exceptions it logged
        /// </summary>
        public readonly List<string> Logs = new List<string>(), Exceptions = new List<string>();

        public StartedGame(bool remote = false)
        {
            Directory.CreateDirectory(_prefsDir);
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", _prefsDir);
            _bundles = BundleServer.Start(FreePort());
            Environment.SetEnvironmentVariable(AssetBundleController.BundlesServerUrlVariable, _bundles.Url);
            if (remote)
            {
                _server = GameServer.Start(FreePort());
                Environment.SetEnvironmentVariable("http_proxy", _server.Url);
                Environment.SetEnvironmentVariable("no_proxy", "localhost,127.0.0.1");
            }
            LobbyFixture.ResetStatics();
            Application.logMessageReceived += OnLog;
            Game = Program.FirstScene.Build();
            Game.Mode = remote ? APIMode.Remote : APIMode.Local;
            Run(3000, () => Game.GUI.CurrentWindow is WindowMap);
        }

        public LobbyAPI Lobby { get { return LobbyAPI.Instance; } }

        private void OnLog(string message, string stackTrace, LogType type)
        {
            (type == LogType.Exception ? Exceptions : Logs).Add(message);
        }

        public int Run(int frames, Func<bool> until = null)
        {
            return EngineLoop.Run(frames, until);
        }

        /// <summary>
        /// Picks the level on the map and pays to play it. Its scene is not written, so the scene's root is built as the
        /// level's input: named after the scene, with the LevelController, the tagged containers and the waypoints
        /// </summary>
        public LevelController PlayLevel(string levelId)
        {
            Game.GUI.GetComponentsInChildren<LevelItemController>(true).Single(l => l.LevelId == levelId).OnLevelClicked();
            Run(60);
            var root = new GameObject(levelId);
            root.SetActive(false);
            foreach (string container in new[] { Tags.LevelEnemiesContainer, Tags.LevelNeutralsContainer, Tags.LevelLootsContainer })
            {
                Child(root, container).tag = container;
            }
            var waypoints = Child(root, "Waypoints").AddComponent<LevelWaypointSystemController>();
            var prefabs = Child(root, "Prefabs");
            prefabs.SetActive(false);
            waypoints.WaypointIndicator = Child(prefabs, "WaypointIndicator");
            waypoints.LevelWaypointGroups = new[] { Child(waypoints.gameObject, "Path").AddComponent<MainPathWaypointGroup>() };
            waypoints.LevelWaypointGroups[0].LevelWaypoints = new[] { waypoints.LevelWaypointGroups[0].transform };
            waypoints.EnemyAreasOnLevel = new[] { Child(waypoints.gameObject, "EnemyArea").AddComponent<LevelEnemyArea>() };
            waypoints.EnemyAreasOnLevel[0].EnemyIndicator = Child(prefabs, "EnemyIndicator");
            waypoints.EnemyAreasOnLevel[0].EnemyIndicator.AddComponent<IndicatorController>();
            var level = root.AddComponent<LevelController>();
            root.SetActive(true);
            Game.GUI.GetComponentsInChildren<WindowCheckpoint>(true)[0].OnGameStartRequested();
            Run(600, () => Game.GUI.CurrentWindow is WindowInGame);
            return level;
        }

        /// <summary>
        /// What the engine does for a trigger that touches a collider, or for an animation event: it calls the method by name
        /// </summary>
        public static void Raise(Component target, string method, params object[] args)
        {
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(target, args);
        }

        private static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        public static int FreePort()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Application.logMessageReceived -= OnLog;
            EngineLoop.Reset();
            _bundles.Dispose();
            if (_server != null)
            {
                _server.Dispose();
                Environment.SetEnvironmentVariable("http_proxy", null);
                Environment.SetEnvironmentVariable("no_proxy", null);
            }
            Environment.SetEnvironmentVariable(AssetBundleController.BundlesServerUrlVariable, null);
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", null);
            try { Directory.Delete(_prefsDir, true); } catch (IOException) { }
        }
    }
}
