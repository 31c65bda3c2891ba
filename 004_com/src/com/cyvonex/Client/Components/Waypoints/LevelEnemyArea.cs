/*
 * Tracks the enemies listed for one trigger zone. The first trigger entry while the area is active
 * sets IsInArea and spawns one pooled UI indicator for each listed enemy. From then on, each frame
 * prunes destroyed enemies and clears IsActive once none remain. LevelWaypointSystemController
 * reads both flags to hide its arrow during the fight and to move on afterward.
 */
using System.Collections.Generic;
using UnityEngine;
using com.cyvonex.Client.Pooling;

namespace com.cyvonex.Client.Components.Waypoints
{
    [RequireComponent(typeof(SphereCollider))]
    public class LevelEnemyArea : MonoBehaviour
    {
        public bool IsInArea;

        public bool IsActive = true;

        public int AreaID;

        public GameObject EnemyIndicator;

        [HideInInspector]
        public List<EnemyController> EnemiesInArea;

        /// <summary>
        /// Stays false until the first trigger entry, so counting only starts once the player is
        /// inside.
        /// </summary>
        public bool CheckEnemies;

        // Update is called once per frame
        void Update()
        {
            if (CheckEnemies)
            {
                CheckForNumberOfEnemies();
            }
        }

        void OnTriggerEnter()
        {
            if (IsActive && !IsInArea)
            {
                CheckEnemies = true;
                IsInArea = true;

                for (int i = 0; i < EnemiesInArea.Count; i++)
                {
                    var indicator = PoolController.Instance.Pools[PoolType.UI].Spawn(EnemyIndicator, PoolController.Instance.Pools[PoolType.UI].transform);
                    indicator.GetComponent<IndicatorController>().Initialize(EnemiesInArea[i]);
                }
            }
        }

        void CheckForNumberOfEnemies()
        {
            for (int i = 0; i < EnemiesInArea.Count; i++)
            {
                // Destroyed Unity objects compare equal to null, so this check drops enemies that
                // have been killed.
                if (EnemiesInArea[i] == null)
                {
                    EnemiesInArea.Remove(EnemiesInArea[i]);
                }
            }

            if (EnemiesInArea.Count == 0)
            {
                IsActive = false;
            }
        }
    }
}
