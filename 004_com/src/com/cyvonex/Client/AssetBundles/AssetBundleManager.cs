using System;
using System.Collections.Generic;
using com.cyvonex.Client.AssetsManagement;
using UnityEngine;

namespace com.cyvonex.Client.AssetBundles
{
    /// <summary>
    /// The game's entry to the asset bundles: starts the download (AssetBundleController: versions, hierarchy, the
    /// mandatory bundles, then the others), tells when the mandatory bundles are in, loads assets from the downloaded
    /// bundles (a blank placeholder when a bundle or asset is not there) and loads scenes after their bundles
    /// </summary>
    public static class AssetBundleManager
    {
        private class SceneLoad
        {
            public bool IsDownloading;
            public LoadOperation Operation;
        }

        /// <summary>
        /// Drives the scene loads each frame and delivers a completion that was already over when subscribed to
        /// </summary>
        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                AssetBundleManager.Update();
            }
        }

        private static Action _mandatoryBundlesDownloadCompleted;
        private static bool _mandatoryBundlesDownloaded;
        private static bool _notifyPending;
        private static int _mandatoryBundlesSucceeded;
        private static AssetBundleController.AssetBundleReference _currentMandatoryBundle;
        private static readonly Dictionary<string, SceneLoad> _sceneLoads = new Dictionary<string, SceneLoad>();
        private static readonly Dictionary<string, GameObject> _placeholders = new Dictionary<string, GameObject>();
        private static Transform _placeholderHolder;
        private static Runner _runner;

        /// <summary>
        /// The bundle downloader, made by StartDownloadingBundles
        /// </summary>
        private static AssetBundleController Controller { get; set; }

        /// <summary>
        /// Raised once all mandatory bundles are downloaded. Subscribing starts the download if it has not started;
        /// a subscriber that comes after the download is notified on the next frame.
        /// </summary>
        public static event Action OnMandatoryBundlesDownloadCompleted
        {
            add
            {
                _mandatoryBundlesDownloadCompleted += value;
                if (_mandatoryBundlesDownloaded)
                {
                    _notifyPending = true;
                    EnsureRunner();
                }
                else
                {
                    StartDownloadingBundles();
                }
            }
            remove
            {
                _mandatoryBundlesDownloadCompleted -= value;
            }
        }

        #region Download

        /// <summary>
        /// Starts downloading the bundles (once); needs GameController.Instance and its Config
        /// </summary>
        public static void StartDownloadingBundles()
        {
            if (Controller != null)
            {
                return;
            }

            if (GameController.Instance == null || GameController.Instance.Config == null)
            {
                Debug.LogError("AssetBundleManager: the bundles can't be downloaded before GameController and its Config are there");
                return;
            }

            Controller = new AssetBundleController();
            Controller.OnMandatoryBundleDownloadStarted += (index, bundle) => _currentMandatoryBundle = bundle;
            Controller.OnMandatoryBundleDownloadSuccess += MandatoryBundleDownloaded;
            Controller.OnMandatoryBundleDownloadFailure += (index, error) =>
                Debug.LogError("AssetBundleManager: mandatory bundle " + index + " failed to download: " + error);
            Controller.StartDownloadingBundles();
        }

        public static float GetDownloadProgressForMandatoryBundles()
        {
            if (_mandatoryBundlesDownloaded)
            {
                return 1f;
            }

            if (Controller == null || Controller.MandatoryBundlesCount == 0)
            {
                return 0f;
            }

            float tmpCurrent = _currentMandatoryBundle != null && !_currentMandatoryBundle.IsDownloaded ? _currentMandatoryBundle.DownloadProgress : 0f;
            return Math.Min(1f, (_mandatoryBundlesSucceeded + tmpCurrent) / Controller.MandatoryBundlesCount);
        }

        private static void MandatoryBundleDownloaded(int bundleIndex)
        {
            _mandatoryBundlesSucceeded = bundleIndex + 1;
            if (_mandatoryBundlesSucceeded < Controller.MandatoryBundlesCount)
            {
                return;
            }

            _mandatoryBundlesDownloaded = true;
            if (_mandatoryBundlesDownloadCompleted != null)
            {
                _mandatoryBundlesDownloadCompleted();
            }
        }

        /// <summary>
        /// The downloaded bundle of that name, or null when it is unknown, failed or not downloaded
        /// </summary>
        public static AssetBundleController.AssetBundleReference GetBundleReference(string bundleName)
        {
            AssetBundleController.AssetBundleReference tmpReference;
            if (Controller == null || string.IsNullOrEmpty(bundleName) || !Controller.StoredAssetBundles.TryGetValue(bundleName, out tmpReference))
            {
                return null;
            }
            return tmpReference;
        }

        #endregion

        #region Assets

        /// <summary>
        /// Loads the asset from the bundle once the bundle is downloaded; a blank placeholder when the bundle is not
        /// downloading nor downloaded, or has no such asset
        /// </summary>
        public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type)
        {
            BundleAssetLoadOperation tmpOperation = new BundleAssetLoadOperation(assetBundleName, assetName, type);
            tmpOperation.Update();
            return tmpOperation;
        }

        /// <summary>
        /// A blank object standing for an asset that is not there (kept under an inactive holder, so its copies are active)
        /// </summary>
        internal static UnityEngine.Object GetPlaceholder(string assetName, Type type)
        {
            if (type != null && type != typeof(GameObject) && type != typeof(UnityEngine.Object))
            {
                Debug.LogWarning("AssetBundleManager: no placeholder for asset '" + assetName + "' of type " + type.Name);
                return null;
            }

            GameObject tmpPlaceholder;
            if (!_placeholders.TryGetValue(assetName ?? string.Empty, out tmpPlaceholder) || tmpPlaceholder == null)
            {
                if (_placeholderHolder == null)
                {
                    GameObject tmpHolder = new GameObject("AssetBundlePlaceholders");
                    tmpHolder.SetActive(false);
                    _placeholderHolder = tmpHolder.transform;
                }

                tmpPlaceholder = new GameObject(assetName ?? string.Empty);
                tmpPlaceholder.transform.parent = _placeholderHolder;
                _placeholders[assetName ?? string.Empty] = tmpPlaceholder;
            }
            return tmpPlaceholder;
        }

        #endregion

        #region Scenes

        /// <summary>
        /// Downloads the scene's bundle and its dependencies when they are known and not in yet, then loads the scene
        /// </summary>
        public static LoadOperation LoadLevelAsync(string sceneBundleName, string sceneName, bool isAdditive)
        {
            SceneLoad tmpLoad = new SceneLoad { Operation = new LoadLevelOperation(sceneName, isAdditive) };
            _sceneLoads[sceneName] = tmpLoad;

            AssetBundleController.AssetBundleReference tmpReference = GetBundleReference(sceneBundleName);
            if (tmpReference != null && Controller.SceneBundlesDependencyHierarchy.ContainsKey(sceneBundleName) && !Controller.CheckForNecessaryBundles(sceneBundleName))
            {
                tmpLoad.IsDownloading = true;
                GameController.Instance.StartCoroutine(Controller.DownloadBundleAndDependencies(sceneBundleName, success =>
                {
                    tmpLoad.IsDownloading = false;
                    if (!success)
                    {
                        Debug.LogWarning("AssetBundleManager: bundles of scene " + sceneName + " could not be downloaded");
                    }
                }));
            }

            EnsureRunner();
            return tmpLoad.Operation;
        }

        /// <summary>
        /// Half for downloading the scene's bundles, half for loading the scene
        /// </summary>
        public static float GetLoadProgressForScene(string sceneName, string sceneBundleName)
        {
            float tmpDownload = GetDownloadProgress(sceneBundleName);
            SceneLoad tmpLoad;
            if (sceneName == null || !_sceneLoads.TryGetValue(sceneName, out tmpLoad))
            {
                return tmpDownload * 0.5f;
            }

            if (tmpLoad.Operation.IsDone())
            {
                return 1f;
            }
            return tmpDownload * 0.5f + tmpLoad.Operation.GetProgress() * 0.5f;
        }

        private static float GetDownloadProgress(string bundleName)
        {
            AssetBundleController.AssetBundleReference tmpReference = GetBundleReference(bundleName);
            if (tmpReference == null)
            {
                return 1f;
            }

            List<string> tmpNames = new List<string> { bundleName };
            string[] tmpDependencies;
            if (Controller.SceneBundlesDependencyHierarchy.TryGetValue(bundleName, out tmpDependencies) && tmpDependencies != null)
            {
                tmpNames.AddRange(tmpDependencies);
            }

            float tmpSum = 0;
            foreach (string name in tmpNames)
            {
                AssetBundleController.AssetBundleReference tmpBundle = GetBundleReference(name);
                tmpSum += tmpBundle == null || tmpBundle.IsDownloaded ? 1f : tmpBundle.DownloadProgress;
            }
            return tmpSum / tmpNames.Count;
        }

        #endregion

        private static void EnsureRunner()
        {
            if (_runner == null)
            {
                _runner = new GameObject("AssetBundleManager").AddComponent<Runner>();
            }
        }

        private static void Update()
        {
            if (_notifyPending)
            {
                _notifyPending = false;
                if (_mandatoryBundlesDownloadCompleted != null)
                {
                    _mandatoryBundlesDownloadCompleted();
                }
            }

            foreach (SceneLoad load in new List<SceneLoad>(_sceneLoads.Values))
            {
                if (!load.IsDownloading && !load.Operation.IsDone())
                {
                    load.Operation.Update();
                }
            }
        }
    }
}
