/*
 * Holds the asset bundle loader's operation types and bookkeeping records. LoadLevelOperation is
 * polled through Update until it reports no more work: the first call starts an async scene load,
 * and later calls track its progress. LoadedAssetBundle pairs a loaded bundle with a reference
 * count, and AssetBundleInfo carries per-bundle flags.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.cyvonex.Client.AssetBundles
{
    public class LoadLevelOperation : LoadOperation
    {
        protected string m_LevelName;
        protected bool m_IsAdditive;
        protected AsyncOperation m_Request;

        public LoadLevelOperation(string levelName, bool isAdditive)
        {
            // Only the bare scene name is kept, so "Assets/Scenes/Forest.unity" becomes "Forest"
            // before it reaches SceneManager.
            m_LevelName = Path.GetFileNameWithoutExtension(levelName);
            m_IsAdditive = isAdditive;
        }

        public override LoadOperationType OperationType
        {
            get { return LoadOperationType.LoadLevelOperation; }
        }

        /// <summary>
        /// The first call starts the load and returns true; later calls return true while progress
        /// is below 1 and false once it reaches 1.
        /// </summary>
        public override bool Update()
        {
            if (m_Request != null)
                return GetProgress() < 1;

            if (m_IsAdditive)
                m_Request = SceneManager.LoadSceneAsync(m_LevelName, LoadSceneMode.Additive);
            else
                m_Request = SceneManager.LoadSceneAsync(m_LevelName);
           
            return true;
        }

        public override bool IsDone()
        {
            // Returns false until Update has started the load.
            return m_Request != null && m_Request.isDone;
        }

        public override float GetProgress()
        {
            return m_Request == null ? 0 : m_Request.progress;
        }
    }

    public abstract class AssetBundleLoadAssetOperation : LoadOperation
    {
        public abstract T GetAsset<T>() where T : UnityEngine.Object;
    }

    public class LoadedAssetBundle
    {
        public UnityEngine.AssetBundle m_AssetBundle;
        public int m_ReferencedCount;

        public LoadedAssetBundle(UnityEngine.AssetBundle assetBundle)
        {
            m_AssetBundle = assetBundle;
            // The count starts at 1 for the load that created this record.
            m_ReferencedCount = 1;
        }
    }

    public class AssetBundleInfo
    {
        public bool IsMandatory = false;
        public bool IsDownloaded = false;
        public bool KeepInMemoryAfterDownload = false;
    }
}
