using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.cyvonex.Client.Pooling
{
    /// <summary>
    /// The pools' settings, read from Paths.PoolConfigPath: the Resources folder each pool loads its prefabs from by name
    /// </summary>
    public class PoolConfig : ScriptableObject
    {
        public List<PoolInfo> Pools;
    }

    [Serializable]
    public class PoolInfo
    {
        public PoolType Type;
        public string PrefabFolder;
    }
}
