/*
 * Routes the lobby's event hooks to the GUI and keeps the session object held by LobbyAPI in step
 * with each result, besides holding the scene's shared objects. Awake publishes the instance;
 * Start sets the API mode, loads the config if the scene left it empty, subscribes the routes,
 * initializes the GUI and, once app settings come back, shows the asset-bundle loading window.
 * Each route is a typed handler wrapped in a cast and recorded, so OnDestroy can unsubscribe the
 * exact delegates it subscribed. Where a result edits the session, the edit comes before the GUI
 * handler, so the GUI reads the updated data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.Events.EventArgs.Wallet;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.UI;
using UnityEngine;

/// <summary>
/// The game's hub in the first scene: the objects the scene wires to it, the start (API mode, GUI, app
/// settings, first window), the routing of every event to the GUI's handler that waits for it, the
/// session copy kept current with each lobby result, and the host of the coroutines of the classes that
/// are not MonoBehaviours
/// </summary>
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Floating UI and the player reach the cameras, audio and GUI through this instance.
    /// </summary>
    public static GameController Instance { get; private set; }

    /// <summary>
    /// The application this build is, set in the scene
    /// </summary>
    public ApplicationType App;

    /// <summary>
    /// The version of this build, sent with the requests to the server
    /// </summary>
    public string Version;

    /// <summary>
    /// Whether the lobby and the play run on the in-process server or a remote one
    /// </summary>
    public APIMode Mode = APIMode.Local;

    /// <summary>
    /// When the scene leaves it empty, Start loads it from resources.
    /// </summary>
    public GameConfig Config;
    public UIController GUI;
    public UIMaskController UIMask;
    public MainAudioController GameAudio;
    public PlayerController Player;
    public Camera GameCamera;
    public Camera UiCamera;
    public Camera InventoryCamera;
    public Camera WorldMapCamera;
    public DefaultPlayerCamera CurrentCamera;

    /// <summary>
    /// Each hook paired with the exact wrapper delegate handed to EventManager, kept so OnDestroy
    /// can pass the same instance back.
    /// </summary>
    private readonly List<KeyValuePair<HookType, Action<BaseEventArgs>>> _routes = new List<KeyValuePair<HookType, Action<BaseEventArgs>>>();

    private void Awake()
    {
        // Set in Awake rather than Start, so other objects' Start methods already find it, since
        // every Awake in a scene runs before any Start.
        Instance = this;
    }

    private void Start()
    {
        // Set before the lobby call below, so GetAppSettings already runs in the chosen mode.
        BaseAPI.Mode = Mode;
        if (Config == null)
        {
            Config = Resources.Load<GameConfig>(Paths.GameConfigPath);
        }

        // Routes are subscribed before the GUI starts and before the first lobby request, so
        // events raised by them find their handlers.
        RouteEvents();
        GUI.Initialize();
        // The settings value is not read here; its arrival only opens the loading window.
        LobbyAPI.Instance.GetAppSettings().Then(settings =>
        {
            GUI.Show(WindowType.WindowLoadingAssetBundles, null);
        });
    }

    private void OnDestroy()
    {
        // The stored wrappers are passed back rather than new lambdas, because a new lambda would
        // be a different delegate instance.
        foreach (var route in _routes)
        {
            EventManager.Unsubscribe(route.Key, route.Value);
        }
    }

    #region Windows

    public void WindowChoosePlayerShow()
    {
        GUI.Show(WindowType.WindowChoosePlayer, null);
    }

    public void WindowMapShow()
    {
        GUI.Show(WindowType.WindowMap, null);
    }

    public void WindowCheckpointShow(LevelItemController level)
    {
        // The true argument also searches inactive children, so the window is found even while
        // disabled.
        GUI.gameObject.GetComponentInChildren<WindowCheckpoint>(true).Show(level);
    }

    public void WindowInGameShow()
    {
        GUI.Show(WindowType.WindowInGame, null);
    }

    public void WindowPauseShow()
    {
        GUI.Show(WindowType.WindowPause, null);
    }

    public void WindowReviveShow()
    {
        GUI.Show(WindowType.WindowPlayerRevive, null);
    }

    public void WindowReviveHide()
    {
        GUI.Hide(WindowType.WindowPlayerRevive);
    }

    /// <summary>
    /// Leaves the level: its objects go, the menu music comes back and the map shows
    /// </summary>
    public void BackToMap()
    {
        // Only the level's game object is destroyed; with no game mode or level, the music and map
        // still come back.
        if (BaseGameMode.Instance != null && BaseGameMode.Instance.CurrentLevel != null)
        {
            Destroy(BaseGameMode.Instance.CurrentLevel.gameObject);
        }

        InitializeAudio();
        WindowMapShow();
    }

    #endregion

    #region Audio

    /// <summary>
    /// Starts the menu music at the volume the player chose
    /// </summary>
    public void InitializeAudio()
    {
        // A volume the player never saved defaults to 0.5.
        GameAudio.SetMusicVolume(PlayerPrefs.GetFloat("MusicVolume", 0.5f));
        GameAudio.SetSoundVolume(PlayerPrefs.GetFloat("SoundVolume", 0.5f));
        GameAudio.PlayMainThemeMusic();
    }

    public void DisableDefaultAmbient()
    {
        GameAudio.StopWeatherAmbientSound();
    }

    #endregion

    #region Events

    private void Route<T>(HookType hook, Action<T> handler) where T : BaseEventArgs
    {
        // The cast expects the hook to carry a T; args of another type throw InvalidCastException
        // inside the handler.
        Action<BaseEventArgs> route = args => handler((T)args);
        _routes.Add(new KeyValuePair<HookType, Action<BaseEventArgs>>(hook, route));
        EventManager.Subscribe(hook, route);
    }

    /// <summary>
    /// The session copy is brought up to date first, then each event reaches the GUI handler that waits for it
    /// </summary>
    private void RouteEvents()
    {
        Route<SessionLoadedEventArgs>(HookType.SessionLoaded, args =>
        {
            // The GUI handles the loaded session before the player is initialized from the same
            // data.
            GUI.ProcessSessionLoaded(args);
            if (Player != null)
            {
                Player.Initialize(args.SessionData);
            }
        });
        Route<SessionUpdatedEventArgs>(HookType.SessionUpdated, GUI.ProcessSessionUpdated);
        Route<BalanceChangeEventArgs>(HookType.BalanceChange, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                var wallet = Session.Wallet;
                string key = args.Currency.ToString();
                float balance;
                // A currency missing from the wallet reads as 0, so a credit of 30 creates it at
                // 30; a debit of 30 from 100 leaves 70.
                wallet.TryGetValue(key, out balance);
                wallet[key] = args.ChangeType == BalanceChangeType.Debit ? balance - args.Amount : balance + args.Amount;
            }
            // The GUI is told even when the request failed, and the wallet is then left unchanged.
            GUI.ProcessBalanceChanged(args);
        });
        Route<ItemTryPurchaseEventArgs>(HookType.ItemTryPurchase, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                // The slot holding the bought item is put in, and the shop's entry for that item
                // is swapped for the server's copy.
                PutSlot(args.InventorySlot);
                Replace(Session.ShopSession.Items, x => x.Id == args.Item.Id, args.Item);
            }
            GUI.ProcessItemTryPurchase(args);
        });
        Route<ItemTrySellEventArgs>(HookType.ItemTrySell, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                PutSlot(args.Slot);
            }
            GUI.ProcessItemTrySell(args);
        });
        Route<SurpriseItemOpenedEventArgs>(HookType.SurpriseItemOpened, args =>
        {
            // The opened container's instance leaves the inventory before the slots holding its
            // contents are put in.
            TakeFromInventory(new List<string> { args.SurpriseContainer.InstanceId });
            args.InventorySlotsAffected.ForEach(PutSlot);
            GUI.ProcessSurpriseItemOpened(args);
        });
        Route<TryEquipmentSlotChangeEventArgs>(HookType.TrySlotChange, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                // Items now in the equipment slot leave their inventory slots, then the equipment
                // slot is replaced and the unequipped item's slot put back; PutSlot skips a null
                // one.
                TakeFromInventory(args.EquippedSlot.ItemInstances);
                Replace(Session.EquipmentSlots, x => x.Id == args.EquippedSlot.Id, args.EquippedSlot);
                PutSlot(args.UnequippedItemInventorySlot);
            }
            GUI.ProcessEquipmentSlotChange(args);
        });
        Route<AbilityTryUpgradeEventArgs>(HookType.AbilityTryUpgrade, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                // Abilities and skills are matched by Type, ability slots below by Id.
                Replace(Session.AbilitiesKnown, x => x.Type == args.Ability.Type, args.Ability);
            }
            GUI.ProcessAbilityUpgrade(args);
        });
        Route<AbilityTryAssignEventArgs>(HookType.AbilityTryAssign, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                Replace(Session.AbilitySlots, x => x.Id == args.Slot.Id, args.Slot);
            }
            GUI.ProcessAbilityAssign(args);
        });
        Route<SkillTryUpgradeEventArgs>(HookType.SkillTryUpgrade, args =>
        {
            if (args.Status == RequestStatus.Success)
            {
                Replace(Session.SkillsKnown, x => x.Type == args.Skill.Type, args.Skill);
            }
            GUI.ProcessSkillUpgrade(args);
        });
        Route<RewardsClaimedEventArgs>(HookType.RewardsClaimed, args =>
        {
            // The whole rewards session is swapped for the server's, then each affected inventory
            // slot is put.
            Session.RewardsSession = args.RewardSession;
            args.InventorySlotsAffected.ForEach(PutSlot);
            GUI.ProcessRewardsClaimed(args);
        });
        Route<BaseEventArgs>(HookType.AvatarLoaded, args => GUI.ProcessAvatarLoaded());
        // Marks each tutorial as skipped; no GUI handler runs for this hook.
        Route<BaseEventArgs>(HookType.TutorialsSkipped, args => Session.TutorialsSession.ForEach(x => x.IsSkipped = true));
        // The hooks from here on pass straight to the GUI with no session change.
        Route<AbilityTryCastEventArgs>(HookType.AbilityTryCast, GUI.ProcessAbilityCast);
        Route<TryInitializePlayEventArgs>(HookType.TryInitializePlay, GUI.ProcessTryInitializePlay);
        Route<LevelCompletedEventArgs>(HookType.LevelCompleted, GUI.ProcessLevelCompleted);
        Route<LootItemCollectedEventArgs>(HookType.LootItemCollected, GUI.ProcessLootItemCollected);
        Route<TryUseItemEventArgs>(HookType.TryUseItem, GUI.ProcessUseItem);
        Route<PlayerXpLevelAdvancedEventArgs>(HookType.PlayerXpLevelAdvanced, GUI.ProcessPlayerXpLevelAdvanced);
        Route<ReviveRequestedEventArgs>(HookType.ReviveRequested, GUI.ProcessReviveRequested);
    }

    private static InGamePlayerDTO Session
    {
        // Read anew on each use, so edits go to whatever session object LobbyAPI holds at that
        // moment.
        get { return LobbyAPI.Instance.SessionData; }
    }

    private static void Replace<T>(List<T> list, Func<T, bool> match, T value)
    {
        // Only the first match is replaced; with no match the list stays as it is and nothing is
        // added.
        int index = list.FindIndex(x => match(x));
        if (index >= 0)
        {
            list[index] = value;
        }
    }

    /// <summary>
    /// An inventory slot the server changed takes the place of the old one; an emptied one leaves
    /// </summary>
    private static void PutSlot(InventorySlotDTO slot)
    {
        if (slot == null)
        {
            return;
        }

        // Every slot with the same Id goes first, so no duplicate remains; a slot sold down to
        // OccupiedCapacity 0 is removed and not added back.
        Session.InventorySlots.RemoveAll(x => x.Id == slot.Id);
        if (slot.OccupiedCapacity > 0)
        {
            Session.InventorySlots.Add(slot);
        }
    }

    private static void TakeFromInventory(List<string> itemInstanceIds)
    {
        // Iterates a copy because slots are removed from the live list inside the loop, which
        // would otherwise throw during enumeration.
        foreach (var slot in Session.InventorySlots.ToList())
        {
            // Each listed instance id is removed from every slot, and a slot left at zero
            // occupancy is dropped.
            slot.ItemInstances.RemoveAll(itemInstanceIds.Contains);
            if (slot.OccupiedCapacity == 0)
            {
                Session.InventorySlots.Remove(slot);
            }
        }
    }

    #endregion
}
