using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.cyvonex.Client.Pooling
{
    /// <summary>
    /// A pool of reusable instances: Spawn reuses a despawned instance of the prefab (or instantiates one), places and
    /// activates it; Despawn deactivates it and keeps it under the pool, at once or after a delay. Prefabs given by name
    /// are loaded from the Resources folder PrefabFolder. Instances are grouped by prefab name.
    /// </summary>
    public class Pool : MonoBehaviour
    {
        public PoolType Type;
        public string PrefabFolder;

        private readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private readonly Dictionary<string, List<GameObject>> _despawned = new Dictionary<string, List<GameObject>>();
        private readonly Dictionary<GameObject, string> _keys = new Dictionary<GameObject, string>();
        private readonly Dictionary<GameObject, int> _spawnCounts = new Dictionary<GameObject, int>();
        private Transform _holder;

        /// <summary>
        /// An inactive child: new instances are made under it so that they wake only once placed
        /// </summary>
        private Transform Holder
        {
            get
            {
                if (_holder == null)
                {
                    GameObject tmpHolder = new GameObject("Inactive");
                    tmpHolder.SetActive(false);
                    tmpHolder.transform.parent = transform;
                    _holder = tmpHolder.transform;
                }
                return _holder;
            }
        }

        #region Spawn

        public GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation)
        {
            return Spawn(LoadPrefab(prefabName), null, position, rotation);
        }

        public GameObject Spawn(string prefabName, Transform transform, Vector3 position, Quaternion rotation)
        {
            return Spawn(LoadPrefab(prefabName), transform, position, rotation);
        }

        public GameObject Spawn(string prefabName, Transform parent)
        {
            return Spawn(LoadPrefab(prefabName), parent);
        }

        public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return Spawn(prefab, null, position, rotation);
        }

        public GameObject Spawn(GameObject prefab, Transform parent, Vector3 position, Quaternion rotation)
        {
            GameObject tmpInstance = Take(prefab, parent);
            tmpInstance.transform.position = position;
            tmpInstance.transform.rotation = rotation;
            tmpInstance.SetActive(true);
            return tmpInstance;
        }

        /// <summary>
        /// Spawns under the parent at the prefab's local position and rotation
        /// </summary>
        public GameObject Spawn(GameObject prefab, Transform parent)
        {
            GameObject tmpInstance = Take(prefab, parent);
            tmpInstance.transform.localPosition = prefab.transform.localPosition;
            tmpInstance.transform.localRotation = prefab.transform.localRotation;
            tmpInstance.SetActive(true);
            return tmpInstance;
        }

        #endregion

        #region Despawn

        public void Despawn(GameObject instance)
        {
            if (instance == null)
            {
                return;
            }

            string tmpKey;
            if (!_keys.TryGetValue(instance, out tmpKey))
            {
                tmpKey = KeyOf(instance);
                _keys[instance] = tmpKey;
            }

            List<GameObject> tmpList = GetDespawned(tmpKey);
            if (tmpList.Contains(instance))
            {
                return;
            }

            instance.SetActive(false);
            instance.transform.parent = transform;
            tmpList.Add(instance);
        }

        public void Despawn(GameObject instance, float delay)
        {
            Despawn(instance, delay, null);
        }

        /// <summary>
        /// Despawns after the delay and then calls onDespawned; nothing happens if the instance was despawned and
        /// spawned again in the meantime
        /// </summary>
        public void Despawn(GameObject instance, float delay, Action onDespawned)
        {
            if (delay <= 0 || !isActiveAndEnabled)
            {
                Despawn(instance);
                if (onDespawned != null)
                {
                    onDespawned();
                }
                return;
            }

            StartCoroutine(DespawnDelayed(instance, delay, onDespawned));
        }

        private IEnumerator DespawnDelayed(GameObject instance, float delay, Action onDespawned)
        {
            int tmpSpawnCount = SpawnCountOf(instance);
            yield return new WaitForSeconds(delay);

            if (instance != null && SpawnCountOf(instance) == tmpSpawnCount)
            {
                Despawn(instance);
                if (onDespawned != null)
                {
                    onDespawned();
                }
            }
        }

        #endregion

        #region Private

        /// <summary>
        /// A despawned instance of the prefab, or a new one made under the inactive holder; inactive and under the parent
        /// (under the pool when no parent is given)
        /// </summary>
        private GameObject Take(GameObject prefab, Transform parent)
        {
            if (prefab == null)
            {
                throw new ArgumentNullException("prefab", "Pool " + Type + ": no prefab to spawn");
            }

            string tmpKey = KeyOf(prefab);
            List<GameObject> tmpList = GetDespawned(tmpKey);
            tmpList.RemoveAll(x => x == null);

            GameObject tmpInstance;
            if (tmpList.Count > 0)
            {
                tmpInstance = tmpList[tmpList.Count - 1];
                tmpList.RemoveAt(tmpList.Count - 1);
            }
            else
            {
                tmpInstance = Instantiate(prefab, Holder);
                tmpInstance.SetActive(false);
                _keys[tmpInstance] = tmpKey;
            }

            tmpInstance.transform.parent = parent != null ? parent : transform;
            _spawnCounts[tmpInstance] = SpawnCountOf(tmpInstance) + 1;
            return tmpInstance;
        }

        private GameObject LoadPrefab(string prefabName)
        {
            GameObject tmpPrefab;
            if (_prefabs.TryGetValue(prefabName, out tmpPrefab) && tmpPrefab != null)
            {
                return tmpPrefab;
            }

            string tmpPath = string.IsNullOrEmpty(PrefabFolder) ? prefabName : PrefabFolder.TrimEnd('/') + "/" + prefabName;
            tmpPrefab = Resources.Load<GameObject>(tmpPath);
            if (tmpPrefab == null)
            {
                Debug.LogWarning("Pool " + Type + ": prefab '" + tmpPath + "' not found in Resources, a blank one is used");
                tmpPrefab = new GameObject(prefabName);
                tmpPrefab.transform.parent = Holder;
            }

            _prefabs[prefabName] = tmpPrefab;
            return tmpPrefab;
        }

        private List<GameObject> GetDespawned(string key)
        {
            List<GameObject> tmpList;
            if (!_despawned.TryGetValue(key, out tmpList))
            {
                tmpList = new List<GameObject>();
                _despawned.Add(key, tmpList);
            }
            return tmpList;
        }

        private int SpawnCountOf(GameObject instance)
        {
            int tmpCount;
            return _spawnCounts.TryGetValue(instance, out tmpCount) ? tmpCount : 0;
        }

        /// <summary>
        /// The prefab name of a prefab or of an instance (instances may be passed back as prefabs)
        /// </summary>
        private string KeyOf(GameObject go)
        {
            string tmpKey;
            if (_keys.TryGetValue(go, out tmpKey))
            {
                return tmpKey;
            }

            string tmpName = go.name;
            while (tmpName.EndsWith("(Clone)"))
            {
                tmpName = tmpName.Substring(0, tmpName.Length - "(Clone)".Length).TrimEnd();
            }
            return tmpName;
        }

        #endregion
    }
}
