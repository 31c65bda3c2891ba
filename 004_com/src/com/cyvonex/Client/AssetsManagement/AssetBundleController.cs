/*
 * Downloads, caches and serves the game's Unity asset bundles from a versioned server.
 * StartDownloadingBundles chains coroutines through callbacks. First the version file fills
 * _bundleHashes. Then the hierarchy file fills SceneBundlesDependencyHierarchy, sets the fixed
 * mandatory list and creates one AssetBundleReference per hashed bundle. Finally the mandatory
 * bundles download in order and hand off to a pass over every other bundle. Each reference carries
 * the download state (IsDownloading, IsDownloaded, ErrorDownloading, progress) that lets the
 * background pass and DownloadBundleAndDependencies skip or wait on each other, and the load and
 * unload methods work on the AssetBundle it holds.
 */
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using System.IO;
using System.Text;
using System;
using System.Linq;
using System.Collections;

namespace com.cyvonex.Client.AssetsManagement
{
    /// <summary>
    /// GameController.Instance must exist before construction, because the constructor reads its
    /// config and every coroutine here is started on it.
    /// </summary>
    public class AssetBundleController
    {

        #region Public fields

        /// <summary>
        /// The mandatory events pass the index into the mandatory list, 0 to 3 as filled by
        /// SetMandatoryBundles. SingleBundleDownloadStart passes the index into the array given to
        /// OnBundleHierarchyDownloadStart, where 0 is the requested bundle and later indexes are
        /// its dependencies.
        /// </summary>
        public delegate void MandatoryBundleDownloadStartedEvent(int bundleIndex, AssetBundleReference bundle);
        public delegate void MandatoryBundleDownloadSuccessEvent(int bundleIndex);
        public delegate void MandatoryBundleDownloadFailureEvent(int bundleIndex, string errorMessage);
        public delegate void BundleHierarchyDownloadStartEvent(AssetBundleReference[] bundles);
        public delegate void SingleBundleDownloadStart(int index);

        public event MandatoryBundleDownloadStartedEvent OnMandatoryBundleDownloadStarted;
        public event MandatoryBundleDownloadSuccessEvent OnMandatoryBundleDownloadSuccess;
        public event MandatoryBundleDownloadFailureEvent OnMandatoryBundleDownloadFailure;
        public event BundleHierarchyDownloadStartEvent OnBundleHierarchyDownloadStart;
        public event SingleBundleDownloadStart OnSingleBundleDownloadStart;

        /// <summary>
        /// Zero until a hierarchy file has been read, since SetMandatoryBundles fills the list only
        /// at that point.
        /// </summary>
        public int MandatoryBundlesCount
        {
            get { return _mandatoryBundleNames.Count; }
        }
        #endregion Public fields


        #region Private fields

        /// <summary>
        /// The platform name is prefixed to both names, so on Android the server and cache files
        /// are AndroidAssetBundlesInfo.txt and AndroidAssetBundlesHierarchy.txt.
        /// </summary>
        private const string _versionFileName = "AssetBundlesInfo.txt";
        private const string _dependenciesFileName = "AssetBundlesHierarchy.txt";

        /// <summary>
        /// Bundle server base URL. Depends on Bundle version
        /// </summary>
        public readonly string BundlesServerBaseUrl = "https://cdn.example/game/bundles/{BUNDLES_VERSION}/";

        /// <summary>
        /// Environment variable that, when set, replaces the bundle server base URL above (e.g. "http://localhost:5081/"
        /// for the stand-in BundleServer); "{BUNDLES_VERSION}/" is appended unless the value contains it
        /// </summary>
        public const string BundlesServerUrlVariable = "CYVONEX_BUNDLES_URL";

        /// <summary>
        /// Dictionary which holds information about hierarchy of a certain bundle (dependencies)
        /// </summary>
        public Dictionary<string, string[]> SceneBundlesDependencyHierarchy;

        /// <summary>
        /// All stored asset bundles (AssetBundleReference)
        /// </summary>
        public Dictionary<string, AssetBundleReference> StoredAssetBundles;

        /// <summary>
        /// All bundles containing their current 128 bit hash version
        /// </summary>
        private Dictionary<string, string> _bundleHashes;

        /// <summary>
        /// Mandatory bundle names to be downloaded firstly.
        /// </summary>
        private List<string> _mandatoryBundleNames;

        private GameController _gameController;
        /// <summary>
        /// Set to Android in the constructor; its enum name is concatenated into every bundle URL
        /// as the folder segment and into both cached file names.
        /// </summary>
        private PlatformNames _platform;

        #endregion Private fields

        // public methods

        #region Constructors

        public AssetBundleController()
        {
            StoredAssetBundles = new Dictionary<string, AssetBundleReference>();
            SceneBundlesDependencyHierarchy = new Dictionary<string, string[]>();
            // An empty or unset variable keeps the built-in base URL.
            string tmpServerUrl = Environment.GetEnvironmentVariable(BundlesServerUrlVariable);
            if (!string.IsNullOrEmpty(tmpServerUrl))
            {
                // A value without the placeholder gets it appended after trimming trailing
                // slashes, so a value ending in "/base/" or "/base" both become
                // ".../base/{BUNDLES_VERSION}/".
                BundlesServerBaseUrl = tmpServerUrl.Contains("{BUNDLES_VERSION}") ? tmpServerUrl : tmpServerUrl.TrimEnd('/') + "/{BUNDLES_VERSION}/";
            }
            // Runs after the override, so either URL has its placeholder replaced by "v" plus the
            // configured version; for AssetBundlesVersion 3 the base ends in "/v3/".
            BundlesServerBaseUrl = BundlesServerBaseUrl.Replace("{BUNDLES_VERSION}", "v" + GameController.Instance.Config.AssetBundlesVersion);
            _bundleHashes = new Dictionary<string, string>();
            _mandatoryBundleNames = new List<string>();
            _gameController = GameController.Instance;
            _platform = PlatformNames.Android;
        }

        #endregion Constructors

        #region AssetBundle API - Download bundles

        /// <summary>
        /// Coroutine which will download mandatory bundles defined in _mandatoryBundleNames list
        /// </summary>
        /// <returns></returns>
        public IEnumerator DownloadMandatoryBundles()
        {
            string url = string.Empty;

            // LoadFromCacheOrDownload needs Unity's cache to be ready, so the coroutine waits a
            // frame at a time until it is.
            while (!Caching.ready) { yield return null; }

            WWW www = null;
            AssetBundleReference bundleRef = null;
            for (int i = 0; i < _mandatoryBundleNames.Count; ++i)
            {

                // The first mandatory bundle is read from the app's StreamingAssets folder; the
                // others come from the server's platform folder.
                if (i == 0)
                {
                    url = Application.streamingAssetsPath + "/" + _mandatoryBundleNames[i];
                }
                else
                {
                    url = BundlesServerBaseUrl + _platform + "/" + _mandatoryBundleNames[i];
                }

                // The hash from the version file acts as the cache version: an unchanged hash is
                // served from the local cache and a new one triggers a download. The dictionary
                // indexer throws if the version file has no entry for the name.
                www = WWW.LoadFromCacheOrDownload(url, Hash128.Parse(_bundleHashes[_mandatoryBundleNames[i]]));
                // The reference exists only if InitBundleReferences created it from the version
                // file, so a mandatory name missing there throws here.
                bundleRef = StoredAssetBundles[_mandatoryBundleNames[i]];
                // Marking the bundle as downloading makes DownloadBundleAndDependencies wait for
                // this request instead of starting a second one.
                bundleRef.IsDownloading = true;

                if (OnMandatoryBundleDownloadStarted != null)
                {
                    OnMandatoryBundleDownloadStarted(i, bundleRef);
                }

                // Progress is copied to the reference each frame so listeners of the started event
                // can poll it.
                while (!www.isDone)
                {
                    bundleRef.DownloadProgress = www.progress;
                    yield return null;
                }

                // An error stops the whole sequence: later mandatory bundles are not tried and the
                // non-mandatory pass is never started.
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (OnMandatoryBundleDownloadFailure != null)
                    {
                        OnMandatoryBundleDownloadFailure(i, www.error);
                    }
                    bundleRef.ErrorDownloading = true;
                    bundleRef.IsDownloading = false;
                    www.Dispose();
                    yield break;
                }

                // The loaded bundle is taken from the request before Dispose releases it.
                bundleRef.AssetBundle = www.assetBundle;
                www.Dispose();
                bundleRef.Url = url;
                bundleRef.IsDownloaded = true;
                bundleRef.IsDownloading = false;

                if (OnMandatoryBundleDownloadSuccess != null)
                {
                    OnMandatoryBundleDownloadSuccess(i);
                }
            }

            // Reached only when every mandatory bundle succeeded; the background pass runs as its
            // own coroutine on the GameController.
            _gameController.StartCoroutine(DownloadNonMandatoryBundles());
        }

        /// <summary>
        /// Coroutine method which will be used for downloading other asset bundles (non-mandatory)
        /// </summary>
        /// <returns></returns>
        public IEnumerator DownloadNonMandatoryBundles()
        {
            string url = string.Empty;
            WWW www = null;
            AssetBundleReference bundleRef = null;
            Debug.Log("Starting download for non-mandatory bundles...");
            foreach (KeyValuePair<string, AssetBundleReference> entry in StoredAssetBundles)
            {
                // Mandatory names are skipped, as are bundles already downloaded or in flight
                // through DownloadBundleAndDependencies, so each bundle is requested once.
                if (!_mandatoryBundleNames.Contains(entry.Key))
                {
                    if (StoredAssetBundles[entry.Key].IsDownloaded)
                    {
                        continue;
                    }

                    if (StoredAssetBundles[entry.Key].IsDownloading)
                    {
                        continue;
                    }

                    // Checked again per bundle because the pass spans many frames.
                    while (!Caching.ready) { yield return null; }

                    url = BundlesServerBaseUrl + _platform + "/" + entry.Key;
                    bundleRef = entry.Value;
                    bundleRef.IsDownloading = true;

                    // Uses the Hash128 stored on the reference, which InitBundleReferences parsed
                    // from the same version file as _bundleHashes.
                    www = WWW.LoadFromCacheOrDownload(url, bundleRef.BundleHash);

                    while (!www.isDone)
                    {
                        bundleRef.DownloadProgress = www.progress;
                        // Yielding the WWW itself makes Unity resume the coroutine when the
                        // request finishes, so the loop body normally runs once.
                        yield return www;
                    }

                    // A failure ends the pass, leaving bundles later in the dictionary
                    // undownloaded until requested through DownloadBundleAndDependencies.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        bundleRef.ErrorDownloading = true;
                        bundleRef.IsDownloading = false;
                        www.Dispose();
                        yield break;
                    }

                    bundleRef.AssetBundle = www.assetBundle;
                    www.Dispose();
                    bundleRef.DownloadProgress = 1f; // Mark progress to 100%
                    bundleRef.Url = url;
                    bundleRef.IsDownloaded = true;
                    bundleRef.IsDownloading = false;
                }
            }
        }

        /// <summary>
        /// Coroutine method for downloading bundles - Scene specific
        /// </summary>
        /// <param name="bundleName"></param>
        /// <param name="onCompleted"></param>
        /// <returns></returns>
        public IEnumerator DownloadBundleAndDependencies(string bundleName, Action<bool> onCompleted)
        {
            // Init params
            bool tmpDownloadResult = false;
            string url = string.Empty;
            // The requested bundle comes first, then its dependencies in file order. bundleNames
            // and bundlesToDownload share indexes, which the URL and hash lookups below rely on.
            // An unknown bundleName throws from the hierarchy indexer.
            List<string> bundleNames = new List<string>();
            bundleNames.Add(bundleName);
            for (int i = 0; i < SceneBundlesDependencyHierarchy[bundleName].Length; ++i)
            {
                bundleNames.Add(SceneBundlesDependencyHierarchy[bundleName][i]);
            }
            List<AssetBundleReference> bundlesToDownload = new List<AssetBundleReference>();

            foreach (string name in bundleNames)
            {
                bundlesToDownload.Add(StoredAssetBundles[name]);
            }

            if (OnBundleHierarchyDownloadStart != null)
            {
                // Listeners get the whole list up front, then an index per bundle as each one
                // starts.
                OnBundleHierarchyDownloadStart(bundlesToDownload.ToArray());
            }

            WWW www = null;
            for (int i = 0; i < bundlesToDownload.Count; ++i)
            {
                AssetBundleReference bundle = bundlesToDownload[i];

                if (OnSingleBundleDownloadStart != null)
                {
                    OnSingleBundleDownloadStart(i);
                }

                // An already downloaded bundle counts as success and the loop moves on.
                if (bundle.IsDownloaded)
                {
                    tmpDownloadResult = true;
                }
                else
                {
                    // Another coroutine owns this download, so this one waits for it to finish and
                    // adopts its outcome rather than requesting the bundle twice.
                    if (bundle.IsDownloading)
                    {
                        while (bundlesToDownload[i].IsDownloading)
                        {
                            yield return null;
                        }

                        if (!bundle.ErrorDownloading)
                        {
                            tmpDownloadResult = true;
                            continue;
                        }
                        else
                        {
                            // A failed wait ends the loop with false, and the remaining
                            // dependencies are not attempted.
                            tmpDownloadResult = false;
                            break;
                        }
                    }

                    // Clearing ErrorDownloading lets a bundle that failed in an earlier pass be
                    // retried here.
                    bundle.IsDownloading = true;
                    bundle.ErrorDownloading = false;

                    while (!Caching.ready) { yield return null; }

                    url = BundlesServerBaseUrl + _platform + "/" + bundleNames[i];

                    www = WWW.LoadFromCacheOrDownload(url, Hash128.Parse(_bundleHashes[bundleNames[i]]));

                    while (!www.isDone)
                    {
                        bundle.DownloadProgress = www.progress;
                        yield return null;
                    }

                    // Stops on the first failure, so onCompleted receives false.
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        bundle.ErrorDownloading = true;
                        bundle.IsDownloading = false;
                        www.Dispose();
                        tmpDownloadResult = false;
                        break;
                    }

                    bundle.AssetBundle = www.assetBundle;
                    www.Dispose();
                    bundle.Url = url;
                    bundle.IsDownloaded = true;
                    bundle.IsDownloading = false;

                    tmpDownloadResult = true;
                }
            }

            // The loop only moves on after successes, so true means every bundle in the list is
            // downloaded. Example: a scene bundle with two dependencies where the second fails
            // breaks at index 2 and reports false.
            if (onCompleted != null)
            {
                onCompleted(tmpDownloadResult);
            }
        }

        /// <summary>
        /// This will start downloading bundles and also downloading bundle dependencies
        /// </summary>
        public void StartDownloadingBundles()
        {
            // Entry point of the startup chain: each step starts the next only when it succeeded,
            // and a failed step starts nothing further.
            _gameController.StartCoroutine(CheckForLatestBundleVersions(_versionFileName, OnBundleCheckCompleted));
        }

        private void OnBundleCheckCompleted(bool success)
        {
            if (success)
            {
                _gameController.StartCoroutine(CheckBundleDependencies(_dependenciesFileName, OnDependenciesCheckCompleted));
            }
        }

        private void OnDependenciesCheckCompleted(bool success, int mandatoryBundlesCount)
        {
            if (success)
            {
                GameController.Instance.StartCoroutine(DownloadMandatoryBundles());
            }
        }

        /// <summary>
        /// Reads the bundle versions from the server (or from the cached file when offline) into `_bundleHashes`
        /// </summary>
        /// <param name="versionFileName"></param>
        /// <param name="onCompleted"></param>
        /// <returns></returns>
        public IEnumerator CheckForLatestBundleVersions(string versionFileName, Action<bool> onCompleted)
        {
            bool tmpDownloadResult = false;
            // Platform enum name plus file name, e.g. "AndroidAssetBundlesInfo.txt".
            string fullVersionFileName = _platform + versionFileName;

            // Offline, the copy last written by the online branch is used; a missing or empty file
            // reports false and leaves _bundleHashes unchanged.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string cachedFilePath = Path.Combine(Application.persistentDataPath, fullVersionFileName);
                string fileContent = string.Empty;
                if (File.Exists(cachedFilePath))
                {
                    fileContent = File.ReadAllText(cachedFilePath);
                }

                if (string.IsNullOrEmpty(fileContent))
                {
                    tmpDownloadResult = false;
                }
                else
                {
                    _bundleHashes = ReadBundleDataFile(fileContent);
                    tmpDownloadResult = true;
                }

                if (onCompleted != null)
                {
                    onCompleted(tmpDownloadResult);
                }
                // The offline branch finishes synchronously; this single yield only makes the
                // method a valid coroutine after the callback has run.
                yield return null;
            }
            else
            {
                string url = BundlesServerBaseUrl + _platform + "/" + fullVersionFileName;
                // The using block disposes the request once its text has been parsed or its error
                // seen.
                using (WWW www = new WWW(url))
                {
                    while (!www.isDone) { yield return null; }

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        tmpDownloadResult = false;
                    }
                    else
                    {
                        // The downloaded versions replace the dictionary and are written to
                        // persistent data so a later offline start can read them.
                        _bundleHashes = ReadBundleDataFile(www.text);
                        string path = Path.Combine(Application.persistentDataPath, fullVersionFileName);
                        WriteBundleDataToCachedFile(_bundleHashes, path);
                        tmpDownloadResult = true;
                    }
                }

                if (onCompleted != null)
                {
                    onCompleted(tmpDownloadResult);
                }
            }
        }

        /// <summary>
        /// Reads the bundle dependency hierarchy from the server (or from the cached file when offline) and creates the bundle references
        /// </summary>
        /// <param name="dependencyFileName"></param>
        /// <param name="onCompleted"></param>
        /// <returns></returns>
        public IEnumerator CheckBundleDependencies(string dependencyFileName, Action<bool, int> onCompleted)
        {
            bool tmpDownloadResult = false;
            // Same prefixing as the version file, e.g. "AndroidAssetBundlesHierarchy.txt".
            string fullDependencyFileName = _platform + dependencyFileName;

            // Offline, the cached hierarchy is used; a missing or empty file reports false and no
            // references are created.
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                string cachedFilePath = Path.Combine(Application.persistentDataPath, fullDependencyFileName);
                string fileContent = string.Empty;
                if (File.Exists(cachedFilePath))
                {
                    fileContent = File.ReadAllText(cachedFilePath);
                }

                if (string.IsNullOrEmpty(fileContent))
                {
                    tmpDownloadResult = false;
                }
                else
                {
                    // InitBundleReferences builds references from _bundleHashes, so the version
                    // check must have completed first. StoredAssetBundles.Add throws on a name
                    // already present, so this step runs once per controller.
                    SceneBundlesDependencyHierarchy = ReadDependencyDataFile(fileContent);
                    SetMandatoryBundles();
                    tmpDownloadResult = true;
                    InitBundleReferences();
                }

                if (onCompleted != null)
                {
                    onCompleted(tmpDownloadResult, _mandatoryBundleNames.Count);
                }
                yield return null;
            }
            else
            {
                string url = BundlesServerBaseUrl + _platform + "/" + fullDependencyFileName;
                using (WWW www = new WWW(url))
                {
                    while (!www.isDone) { yield return null; }

                    if (!string.IsNullOrEmpty(www.error))
                    {
                        tmpDownloadResult = false;
                    }
                    else
                    {
                        // The hierarchy is cached before the references are built, so the next
                        // offline start sees the same file.
                        SceneBundlesDependencyHierarchy = ReadDependencyDataFile(www.text);
                        string path = Path.Combine(Application.persistentDataPath, fullDependencyFileName);
                        WriteDependencyDataToCachedFile(SceneBundlesDependencyHierarchy, path);
                        SetMandatoryBundles();
                        InitBundleReferences();
                        tmpDownloadResult = true;
                    }
                }

                if (onCompleted != null)
                {
                    onCompleted(tmpDownloadResult, _mandatoryBundleNames.Count + 1);
                }
            }
        }

        #endregion AssetBundle API - Download bundles


        #region AssetBundle API - Get AssetBundles

        /// <summary>
        /// Gets a specified AssetBundle by the given name
        /// </summary>
        /// <param name="name">Bundle name</param>
        /// <returns></returns>
        public AssetBundle GetAssetBundle(string name)
        {
            // Returns null both for an unknown name and for a known bundle not yet downloaded,
            // since AssetBundle stays null until then.
            AssetBundleReference tmpAssetBundleReference;

            if (StoredAssetBundles.TryGetValue(name, out tmpAssetBundleReference))
            {
                return tmpAssetBundleReference.AssetBundle;
            }

            return null;
        }

        #endregion AssetBundle API - Get AssetBundles

        #region AssetBundle API - Load Assets
        /// <summary>
        /// Throws for an unknown bundle name or a missing asset. IsLoadedInMemory is set as soon as
        /// LoadAsset runs, so a failed asset lookup still marks the bundle as loaded.
        /// </summary>
        public UnityEngine.Object LoadAssetFromBundle(string bundleName, string assetName)
        {
            AssetBundleReference tmpAssetBundleReference;

            if (StoredAssetBundles.TryGetValue(bundleName, out tmpAssetBundleReference))
            {
                UnityEngine.Object tmpAsset = tmpAssetBundleReference.AssetBundle.LoadAsset(assetName);
                tmpAssetBundleReference.IsLoadedInMemory = true;

                if (tmpAsset != null)
                {
                    tmpAssetBundleReference.IsLoadedInMemory = true;
                    return tmpAsset;
                }

                throw new Exception("Asset with the specified name does not exist.");
            }

            throw new Exception("Bundle with the specified name does not exist.");
        }
        /// <summary>
        /// Throws when the asset exists but is not a T; the cast goes through object because T has
        /// no constraint tying it to UnityEngine.Object.
        /// </summary>
        public T LoadAssetFromBundle<T>(string bundleName, string assetName)
        {
            AssetBundleReference tmpAssetBundleReference;

            if (StoredAssetBundles.TryGetValue(bundleName, out tmpAssetBundleReference))
            {
                UnityEngine.Object tmpAsset = tmpAssetBundleReference.AssetBundle.LoadAsset(assetName);
                tmpAssetBundleReference.IsLoadedInMemory = true;

                if (tmpAsset != null)
                {
                    tmpAssetBundleReference.IsLoadedInMemory = true;
                    if (tmpAsset is T)
                    {
                        return (T)(object)tmpAsset;
                    }

                    throw new Exception("Cannot convert the specified asset to required type.");
                }

                throw new Exception("Asset with the specified name does not exist.");
            }

            throw new Exception("Bundle with the specified name does not exist.");
        }
        /// <summary>
        /// Returns every asset in the bundle and throws only for an unknown bundle name.
        /// </summary>
        public UnityEngine.Object[] LoadAllAssetsFromBundle(string bundleName)
        {
            AssetBundleReference tmpAssetBundleReference;

            if (StoredAssetBundles.TryGetValue(bundleName, out tmpAssetBundleReference))
            {
                UnityEngine.Object[] tmpAssets = tmpAssetBundleReference.AssetBundle.LoadAllAssets();
                tmpAssetBundleReference.IsLoadedInMemory = true;
                return tmpAssets;
            }

            throw new Exception("Bundle with the specified name does not exist.");
        }
        /// <summary>
        /// Assets that are not a T are dropped without error; a bundle of three textures and one
        /// material returns three items for T as Texture2D.
        /// </summary>
        public T[] LoadAllAssetsFromBundle<T>(string bundleName)
        {
            AssetBundleReference tmpAssetBundleReference;

            if (StoredAssetBundles.TryGetValue(bundleName, out tmpAssetBundleReference))
            {
                UnityEngine.Object[] tmpAssets = tmpAssetBundleReference.AssetBundle.LoadAllAssets();
                List<T> tmpConvertedAssets = new List<T>();
                foreach (var tmpAsset in tmpAssets)
                {
                    if (tmpAsset is T)
                    {
                        tmpConvertedAssets.Add((T)(object)tmpAsset);
                    }
                }

                tmpAssetBundleReference.IsLoadedInMemory = true;
                return tmpConvertedAssets.ToArray();
            }

            throw new Exception("Bundle with the specified name does not exist.");
        }

        /// <summary>
        /// Loads all of the assets located in bundles (WARNING: IT can use lots of memory)
        /// </summary>
        public void LoadAll()
        {
            // Bundles not yet downloaded are skipped; the returned assets are discarded because
            // the call is made only to bring them into memory.
            foreach (KeyValuePair<string, AssetBundleReference> entry in StoredAssetBundles)
            {
                if (entry.Value.AssetBundle == null)
                {
                    continue;
                }

                // Invocation of LoadAllAssets method in the ram (load all assets from disk to RAM memory)
                entry.Value.AssetBundle.LoadAllAssets();
                entry.Value.IsLoadedInMemory = true;
            }
        }

        #endregion AssetBundle API - Load Assets

        #region AssetBundle API - UnloadingBundles
        /// <summary>
        /// Unloading the certain bundle
        /// </summary>
        /// <param name="name"></param>
        /// <param name="unloadAllObjects">Boolean flag - option for unloading all loaded objects</param>
        public void Unload(string name, bool unloadAllObjects)
        {
            // Unknown names and undownloaded bundles are ignored. With unloadAllObjects true Unity
            // also destroys objects already loaded from the bundle; false keeps them alive.
            AssetBundleReference tmpAssetBundleReference;
            if (StoredAssetBundles.TryGetValue(name, out tmpAssetBundleReference) && tmpAssetBundleReference.AssetBundle != null)
            {
                tmpAssetBundleReference.AssetBundle.Unload(unloadAllObjects);
                tmpAssetBundleReference.IsLoadedInMemory = false;
            }
        }

        /// <summary>
        /// Unloads all of the bundles
        /// </summary>
        /// <param name="unloadAllObjects">Boolean flag - optionfor unloading all loaded objects</param>
        public void UnloadAll(bool unloadAllObjects)
        {
            // Same rules as Unload, applied to every downloaded bundle.
            foreach (KeyValuePair<string, AssetBundleReference> entry in StoredAssetBundles)
            {
                if (entry.Value.AssetBundle == null)
                {
                    continue;
                }

                entry.Value.AssetBundle.Unload(unloadAllObjects);
                entry.Value.IsLoadedInMemory = false;
            }
        }

        #endregion AssetBundle API - UnloadingBundles

        #region AssetBundle API - Bundle checking methods

        /// <summary>
        /// Checks if all bundles are necessary to load the scene properly...
        /// </summary>
        /// <param name="sceneBundleName"></param>
        /// <returns></returns>
        public bool CheckForNecessaryBundles(string sceneBundleName)
        {
            // A null or empty name returns true. Otherwise the result is true only when the scene
            // bundle and every listed dependency are downloaded; unknown names throw from the
            // dictionary indexers.
            bool tmpResult = true;
            if (!string.IsNullOrEmpty(sceneBundleName))
            {
                if (StoredAssetBundles[sceneBundleName].IsDownloaded)
                {
                    for (int i = 0; i < SceneBundlesDependencyHierarchy[sceneBundleName].Length; ++i)
                    {
                        if (!StoredAssetBundles[SceneBundlesDependencyHierarchy[sceneBundleName][i]].IsDownloaded)
                        {
                            tmpResult = false;
                        }
                    }
                }
                else
                {
                    tmpResult = false;
                }
            }

            return tmpResult;
        }

        #endregion AssetBundle API - Bundle checking methods

        #region Asset Bundles - Private methods


        /// <summary>
        /// This will parse Assets Bundle JSON dictionary file from the server and return it as a dictionary
        /// </summary>
        private Dictionary<string, string> ReadBundleDataFile(string fileContent)
        {
            // The version file is a JSON object mapping bundle name to a hash string that
            // Hash128.Parse accepts.
            JsonReader tmpReader = new JsonReader(fileContent);
            Dictionary<string, string> tmpDict = tmpReader.Read(typeof(Dictionary<string, string>), false, false) as Dictionary<string, string>;

            return tmpDict;
        }

        /// <summary>
        /// This will parse Asset Bundles JSON dependencies hierarchy file from the server and return it as a dictionary
        /// </summary>
        private Dictionary<string, string[]> ReadDependencyDataFile(string fileContent)
        {
            JsonReader tmpReader = new JsonReader(fileContent);
            // Each value is the array of dependency bundle names for its key bundle.
            Dictionary<string, string[]> tmpDict = tmpReader.Read(typeof(Dictionary<string, string[]>), false, false) as Dictionary<string, string[]>;

            return tmpDict;
        }

        /// <summary>
        /// This will write bundle data (dictionary of all bundles comparend with version) to persistent storage.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="path"></param>
        private void WriteBundleDataToCachedFile(Dictionary<string, string> data, string path)
        {
            // Written back as JSON so the offline branch can read it with ReadBundleDataFile;
            // StreamWriter overwrites any earlier copy.
            StringBuilder tmpStringBuilder = new StringBuilder();
            JsonWriter tmpJsonWriter = new JsonWriter(tmpStringBuilder);
            tmpJsonWriter.Write(data);
            using (StreamWriter tmpStreamWriter = new StreamWriter(path))
            {
                tmpStreamWriter.Write(tmpStringBuilder.ToString());
            }
        }

        /// <summary>
        /// This will write bundle data (hierarchy of AssetBundles) to persistent storage.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="path"></param>
        private void WriteDependencyDataToCachedFile(Dictionary<string, string[]> data, string path)
        {
            // Same format as the hierarchy file, so ReadDependencyDataFile can read it back
            // offline.
            StringBuilder tmpStringBuilder = new StringBuilder();
            JsonWriter tmpJsonWriter = new JsonWriter(tmpStringBuilder);
            tmpJsonWriter.Write(data);
            using (StreamWriter tmpStreamWriter = new StreamWriter(path))
            {
                tmpStreamWriter.Write(tmpStringBuilder.ToString());
            }
        }

        /// <summary>
        /// Creates a bundle stored with all information for the specified asset bundle...
        /// </summary>
        private void InitBundleReferences()
        {
            // One reference per entry in the version file; bundles listed only in the hierarchy
            // file get no reference.
            foreach (KeyValuePair<string, string> entry in _bundleHashes)
            {
                AssetBundleReference storedAssetBundle = new AssetBundleReference(entry.Key, Hash128.Parse(entry.Value));
                StoredAssetBundles.Add(entry.Key, storedAssetBundle);
            }
        }

        /// <summary>
        /// Setting the mandatory bundles. Mandatory bundles are the bundles needed for the game to start playing properly.
        ///  - Materials, Environment, Characters, Items
        /// </summary>
        private void SetMandatoryBundles()
        {
            // Clearing makes repeated calls leave exactly four names. The order is the download
            // order, and index 0 is the bundle read from StreamingAssets.
            if (_mandatoryBundleNames.Count > 0)
            {
                _mandatoryBundleNames.Clear();
            }

            _mandatoryBundleNames.Add("materials.unity3d");
            _mandatoryBundleNames.Add("environment.unity3d");
            _mandatoryBundleNames.Add("characters.unity3d");
            _mandatoryBundleNames.Add("items.unity3d");
        }

        #endregion Asset Bundles - Private methods

        #region Nested types

        /// <summary>
        /// Holds the state and information of a single asset bundle
        /// </summary>
        public class AssetBundleReference
        {
            public string BundleName;
            public AssetBundle AssetBundle;
            public Hash128 BundleHash;
            public string Url;
            public float DownloadProgress;
            public bool IsDownloaded;
            /// <summary>
            /// The coroutines use IsDownloading and IsDownloaded to avoid requesting a bundle
            /// twice.
            /// </summary>
            public bool IsDownloading;
            /// <summary>
            /// Stays set until DownloadBundleAndDependencies retries the bundle.
            /// </summary>
            public bool ErrorDownloading;
            public bool IsLoadedInMemory;

            /// <summary>
            /// All flags start false and AssetBundle stays null until a download completes.
            /// </summary>
            public AssetBundleReference(string name, Hash128 hashVersionIn)
            {
                BundleName = name;
                BundleHash = hashVersionIn;
            }
        }

        #endregion Nested types
    }
}
