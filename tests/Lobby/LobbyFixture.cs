using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UserProfile;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Server;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace com.cyvonex.Tests.Lobby
{
    /// <summary>
    /// Starts the lobby as the program joins it: a GameController in the scene, the local API, a
    /// temporary PlayerPrefs folder; Restart drops every cached server and database as a new run would
    /// </summary>
    public class LobbyFixture : IDisposable
    {
        public readonly string PrefsDir = Path.Combine(Path.GetTempPath(), "lobby-tests-" + Guid.NewGuid().ToString("N"));
        public readonly List<BaseEventArgs> Events = new List<BaseEventArgs>();

        public LobbyFixture()
        {
            Directory.CreateDirectory(PrefsDir);
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", PrefsDir);
            Restart();
        }

        public LobbyAPI Lobby { get { return LobbyAPI.Instance; } }

        public void Restart()
        {
            ResetStatics();
            GameObject host = new GameObject("GameController");
            host.AddComponent<GameController>().App = (ApplicationType)3; // the standalone desktop app
            foreach (HookType hook in Enum.GetValues(typeof(HookType)))
                EventManager.Subscribe(hook, Events.Add);
        }

        /// <summary>
        /// Drops the engine's objects and every cached server, database and API, as a new run starts
        /// </summary>
        public static void ResetStatics()
        {
            EngineLoop.Reset();
            Assembly game = typeof(LobbyAPI).Assembly;
            foreach (Type type in game.GetTypes())
                foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                    if (!type.IsGenericTypeDefinition && (field.Name == "_instance" || field.Name.EndsWith("Db") || field.Name == "_dbInstance"))
                        field.SetValue(null, null);
            ((System.Collections.IDictionary)typeof(EventManager).GetField("_handlers", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)).Clear();
            BaseAPI.Mode = APIMode.Local;
        }

        public InGamePlayerDTO SignInAndRegister()
        {
            UserProfileData profile = null;
            new DefaultProfileProvider().SignIn().Then(p => { profile = p; });
            InGamePlayerDTO session = null;
            Lobby.Register(profile).Then(s => { session = s; });
            return session;
        }

        /// <summary>
        /// The signed-in player as the server keeps it
        /// </summary>
        public PlayerInstance Player()
        {
            return PlayerServer.Instance.GetPlayer(Lobby.SessionData.PlayerId);
        }

        /// <summary>
        /// Buys a shop item through the Internal gateway; the status the purchase event reports
        /// </summary>
        public RequestStatus Buy(string itemId, Currency currency)
        {
            Lobby.InitializePurchase(Lobby.SessionData.ShopSession.Items.Single(i => i.Id == itemId), currency, PaymentGatewayType.Internal);
            return Last<ItemTryPurchaseEventArgs>().Status;
        }

        public T Last<T>() where T : BaseEventArgs
        {
            for (int i = Events.Count - 1; i >= 0; i--)
                if (Events[i] is T) return (T)Events[i];
            return null;
        }

        public void Dispose()
        {
            ResetStatics();
            Environment.SetEnvironmentVariable("UNITY_PLAYERPREFS_DIR", null);
            try { Directory.Delete(PrefsDir, true); } catch (IOException) { }
        }
    }
}
