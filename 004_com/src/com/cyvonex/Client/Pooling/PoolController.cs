/*
 * Keeps one Pool per PoolType under a single controller object, reached through Instance.Pools. On
 * Awake the controller records itself as the instance and loads its config from Resources if none
 * was set. It then makes a child object with a Pool for each enum value. Each pool's prefab folder
 * comes from the first matching config entry, or is empty, so that pool loads prefabs by bare
 * name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.cyvonex.Client.Pooling
{
    /// <summary>
    /// The registry of the object pools: one child GameObject with a Pool per PoolType, configured from Paths.PoolConfigPath
    /// </summary>
    public class PoolController : MonoBehaviour
    {
        private static PoolController _instance;

        /// <summary>
        /// The controller in the scene; one is created when none has woken yet
        /// </summary>
        public static PoolController Instance
        {
            get
            {
                if (_instance == null)
                {
                    // AddComponent on a new active object runs Awake at once, and Awake sets
                    // _instance, so the next line returns this new controller.
                    new GameObject("PoolController").AddComponent<PoolController>();
                }
                return _instance;
            }
        }

        public PoolConfig Config;

        public Dictionary<PoolType, Pool> Pools { get; private set; }

        private void Awake()
        {
            // Any controller that wakes later replaces this one as the instance.
            _instance = this;
            if (Config == null)
            {
                Config = Resources.Load<PoolConfig>(Paths.PoolConfigPath);
            }

            Pools = new Dictionary<PoolType, Pool>();
            foreach (PoolType type in Enum.GetValues(typeof(PoolType)))
            {
                GameObject tmpPoolObject = new GameObject(type + "Pool");
                tmpPoolObject.transform.parent = transform;
                Pool tmpPool = tmpPoolObject.AddComponent<Pool>();
                tmpPool.Type = type;
                tmpPool.PrefabFolder = GetPrefabFolder(type);
                Pools.Add(type, tmpPool);
            }
        }

        private void OnDestroy()
        {
            // Only the current instance clears the reference, so destroying an older controller
            // leaves the newer one reachable.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        private string GetPrefabFolder(PoolType type)
        {
            if (Config != null && Config.Pools != null)
            {
                foreach (PoolInfo info in Config.Pools)
                {
                    // Null entries are skipped, and when two entries name the same type, the first
                    // one wins.
                    if (info != null && info.Type == type)
                    {
                        return info.PrefabFolder;
                    }
                }
            }
            return string.Empty;
        }
    }
}
