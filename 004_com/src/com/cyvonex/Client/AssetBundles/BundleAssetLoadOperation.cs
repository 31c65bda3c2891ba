/*
 * Resolves one asset through AssetBundleManager's bundle lookup, polling until the bundle's
 * download ends. Update, called by LoadAssetAsync and again by IsDone, checks the bundle state
 * afresh each time until it settles. After that the result is fixed, and GetAsset reads it.
 */
using System;
using UnityEngine;

namespace com.cyvonex.Client.AssetBundles
{
    /// <summary>
    /// Loads one asset from a bundle of AssetBundleManager: waits while the bundle downloads, then takes the asset from
    /// it; when the bundle is not downloading nor downloaded, or has no such asset, a blank placeholder. Advances itself
    /// when asked IsDone.
    /// </summary>
    public class BundleAssetLoadOperation : AssetBundleLoadAssetOperation
    {
        protected string m_AssetBundleName;
        protected string m_AssetName;
        protected Type m_Type;
        protected UnityEngine.Object m_Asset;
        protected bool m_IsDone;

        public BundleAssetLoadOperation(string bundleName, string assetName, Type type)
        {
            m_AssetBundleName = bundleName;
            m_AssetName = assetName;
            m_Type = type;
        }

        public override LoadOperationType OperationType
        {
            get { return LoadOperationType.LoadAssetOperation; }
        }

        public override bool Update()
        {
            if (m_IsDone)
            {
                return false;
            }

            var tmpBundle = AssetBundleManager.GetBundleReference(m_AssetBundleName);
            // The bundle is still downloading and has no error, so it returns true to keep polling
            // without touching m_Asset.
            if (tmpBundle != null && tmpBundle.IsDownloading && !tmpBundle.IsDownloaded && !tmpBundle.ErrorDownloading)
            {
                return true;
            }

            // If the bundle is unknown, failed, or has no AssetBundle, nothing is loaded and
            // m_Asset stays null for the placeholder step.
            if (tmpBundle != null && tmpBundle.IsDownloaded && tmpBundle.AssetBundle != null)
            {
                m_Asset = tmpBundle.AssetBundle.LoadAsset(m_AssetName);
                tmpBundle.IsLoadedInMemory = true;
            }

            // An asset of the wrong type is also replaced. GetPlaceholder returns null for types
            // other than GameObject or Object, so m_Asset can still end up null.
            if (m_Asset == null || (m_Type != null && !m_Type.IsInstanceOfType(m_Asset)))
            {
                m_Asset = AssetBundleManager.GetPlaceholder(m_AssetName, m_Type);
            }

            // This is set even without an asset, so later Update calls return false at once.
            m_IsDone = true;
            return false;
        }

        public override bool IsDone()
        {
            if (!m_IsDone)
            {
                Update();
            }
            return m_IsDone;
        }

        public override float GetProgress()
        {
            if (m_IsDone)
            {
                return 1f;
            }

            var tmpBundle = AssetBundleManager.GetBundleReference(m_AssetBundleName);
            // Before completion, progress mirrors the bundle's download. It is 0 when the bundle
            // is not known.
            return tmpBundle != null ? tmpBundle.DownloadProgress : 0f;
        }

        public override T GetAsset<T>()
        {
            // This is null before completion or when the asset is not a T.
            return m_Asset as T;
        }
    }
}
