/*
 * Checks the start of the local game and the systems around it. This covers the map and player
 * after start, bundle download and loading, download failure and retry, exception reporting, lobby
 * results reaching the windows, window transitions, the wait mask, and opening every window. Most
 * tests read state right after a call or after a fixed frame count. The download tests create
 * their own AssetBundleController and wait on its bundle flags.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.cyvonex.Client.AssetsManagement;
using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Components.Shop;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Client.UI.Transitions;
using com.cyvonex.Shared.UI;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using Xunit;

namespace com.cyvonex.Tests.Game
{
    public class StartTests
    {
        [Fact]
        public void TheStartReachesTheMapWithARegisteredPlayer()
        {
            using (var started = new StartedGame())
            {
                Assert.IsType<WindowMap>(started.Game.GUI.CurrentWindow);
                Assert.NotNull(started.Lobby.SessionData.PlayerId);
                Assert.Contains(started.Lobby.SessionData.Levels, l => l.LevelId == "L0" && l.IsUnlocked);
            }
        }

        [Fact]
        public void AssetsLoadAsABaseTypeAndLoadAllAndUnloadAllPassOverTheBundlesNotYetIn()
        {
            using (var started = new StartedGame())
            {
                var controller = new AssetBundleController();
                controller.StartDownloadingBundles();
                // Waiting for items.unity3d alone leaves other bundles unloaded, and the next
                // assertion needs at least one bundle whose AssetBundle is still null.
                started.Run(600, () => controller.StoredAssetBundles.Count > 0 && controller.StoredAssetBundles["items.unity3d"].IsDownloaded);
                Assert.Contains(controller.StoredAssetBundles.Values, b => b.AssetBundle == null);

                // Wolf is requested as the base Object type, and items.unity3d must hold exactly 3
                // assets. UnloadAll(false) must then clear the in-memory flag on every bundle.
                Assert.Equal("Wolf", controller.LoadAssetFromBundle<UnityEngine.Object>("characters.unity3d", "Wolf").name);
                Assert.Equal(3, controller.LoadAllAssetsFromBundle<UnityEngine.Object>("items.unity3d").Length);
                controller.LoadAll();
                Assert.True(controller.StoredAssetBundles["materials.unity3d"].IsLoadedInMemory);
                controller.UnloadAll(false);
                Assert.All(controller.StoredAssetBundles.Values, b => Assert.False(b.IsLoadedInMemory));
            }
        }

        [Fact]
        public void ASceneBundleThatFailsToDownloadEndsItsWaitersAndDownloadsOnRetry()
        {
            using (var started = new StartedGame())
            {
                // A separate server on a known port lets the test stop it mid-download and later
                // start a new one at the same address the controller was pointed to.
                int port = StartedGame.FreePort();
                var bundles = BundleServer.Start(port);
                Environment.SetEnvironmentVariable(AssetBundleController.BundlesServerUrlVariable, bundles.Url);
                var controller = new AssetBundleController();
                controller.StartDownloadingBundles();
                started.Run(600, () => controller.StoredAssetBundles.Count > 0 && controller.StoredAssetBundles["items.unity3d"].IsDownloaded);
                // Stopping the server once items.unity3d is in leaves some bundles undownloaded.
                // Last throws if no scene bundle is still missing at that point.
                bundles.Dispose();
                started.Run(600, () => !controller.StoredAssetBundles.Values.Any(b => b.IsDownloading));
                string scene = controller.SceneBundlesDependencyHierarchy.Keys.Last(k => !controller.StoredAssetBundles[k].IsDownloaded);

                var results = new List<bool>();
                // Two waiters on the same scene while the server is down must both be ended with
                // false, not left waiting.
                started.Game.StartCoroutine(controller.DownloadBundleAndDependencies(scene, results.Add));
                started.Game.StartCoroutine(controller.DownloadBundleAndDependencies(scene, results.Add));
                started.Run(600, () => results.Count == 2);
                // With a server back on the same port, a third request for that scene succeeds,
                // giving false, false, true in that order.
                using (BundleServer.Start(port))
                {
                    started.Game.StartCoroutine(controller.DownloadBundleAndDependencies(scene, results.Add));
                    started.Run(600, () => results.Count == 3);
                }

                Assert.Equal(new[] { false, false, true }, results);
            }
        }

        [Fact]
        public void ALoggedExceptionIsReportedToTheLobby()
        {
            using (var started = new StartedGame())
            {
                // The engine hands a log made while it reports a log to the console alone
                var console = new StringWriter();
                TextWriter output = Console.Out;
                Console.SetOut(console);
                try
                {
                    // The capture covers only this call, so the report line must be printed while
                    // LogException runs, not on a later frame.
                    UnityEngine.Debug.LogException(new InvalidOperationException("broken"));
                }
                finally
                {
                    Console.SetOut(output);
                }

                Assert.Contains("PROBLEM FOUND >> Exception | InvalidOperationException: broken | ", console.ToString());
            }
        }

        [Fact]
        public void ALobbyResultUpdatesTheSessionBeforeTheWindowsReadIt()
        {
            using (var started = new StartedGame())
            {
                var sword = started.Lobby.SessionData.ShopSession.Items.Single(i => i.Id == "RustySword");

                // No frames are run after the purchase. In local mode the wallet, the inventory
                // and the top bar's gold label must already show the result when the call returns.
                started.Lobby.InitializePurchase(sword, Currency.Gold, PaymentGatewayType.Internal);

                Assert.Equal(50, started.Lobby.SessionData.Wallet["Gold"]);
                Assert.Contains(started.Lobby.SessionData.InventorySlots, s => s.CurrentItem.Name == "Rusty Sword");
                Assert.Equal("50", started.Game.GUI.GetComponentsInChildren<TopBarController>(true)[0].GoldLabel.text);
            }
        }

        [Fact]
        public void AWindowZoomsInAndOut()
        {
            using (var started = new StartedGame())
            {
                UIController gui = started.Game.GUI;
                // The zoom transition needs frames to finish, so 90 frames are run after Show and
                // after Hide before the displayed state is read.
                gui.TransitionEngine = new ZoomTransition();

                gui.Show(WindowType.WindowShop);
                started.Run(90);
                Assert.IsType<WindowShopMenu>(gui.CurrentWindow);
                Assert.False(gui.GetComponentsInChildren<WindowMap>(true)[0].IsDisplayed);
                gui.Hide(WindowType.WindowShop);
                started.Run(90);

                Assert.False(gui.GetComponentsInChildren<WindowShopMenu>(true)[0].IsDisplayed);
                // Exceptions collects only messages logged with LogType.Exception, so an error
                // thrown during either transition would appear here.
                Assert.Empty(started.Exceptions);
            }
        }

        [Fact]
        public void TheMaskShownForAWhileGoesAfterIt()
        {
            using (var started = new StartedGame())
            {
                // A 1-second mask must still be up after 30 frames and gone after 90.
                started.Game.UIMask.Show("Please wait...", 1f);
                started.Run(30);
                Assert.True(started.Game.UIMask.gameObject.activeSelf);
                Assert.Equal("Please wait...", started.Game.UIMask.MessageLabel.text);

                started.Run(60);

                Assert.False(started.Game.UIMask.gameObject.activeSelf);
            }
        }

        [Fact]
        public void EachWindowOfTheSceneOpensAndHidesWithoutAnError()
        {
            using (var started = new StartedGame())
            {
                UIController gui = started.Game.GUI;
                // Playing L-1 first puts a campaign mode and its level play data in place. The
                // results window needs that data, and the cast below assumes that mode.
                gui.GetComponentsInChildren<LevelItemController>(true).Single(l => l.LevelId == "L-1").OnLevelClicked();
                started.Run(60);
                gui.GetComponentsInChildren<WindowCheckpoint>(true)[0].OnGameStartRequested();
                started.Run(60);
                foreach (BaseWindow window in gui.GetComponentsInChildren<BaseWindow>(true))
                {
                    var results = window as WindowLevelResults;
                    // The results window is shown with data instead of by type. Every other
                    // window, inactive ones included, is shown and hidden by its WindowType.
                    if (results != null)
                    {
                        results.Show(((CampaignGameMode)BaseGameMode.Instance).CurrentLevelPlayData);
                    }
                    else
                    {
                        gui.Show(window.WindowType);
                    }
                    started.Run(60);
                    gui.Hide(window.WindowType);
                    started.Run(60);
                }

                Assert.Empty(started.Exceptions);
                // The analytics progression line confirms that L-1 was started on Normal. Each
                // shop row must be active and hold exactly one ShopItemController.
                Assert.Contains("GameAnalytics: progression Start L-1:Normal:0", started.Logs);
                foreach (ShopTabController tab in gui.GetComponentsInChildren<ShopTabController>(true))
                {
                    Assert.All(tab.Items, row => Assert.True(row.gameObject.activeSelf && row.GetComponentsInChildren<ShopItemController>(true).Length == 1));
                }
            }
        }
    }
}
