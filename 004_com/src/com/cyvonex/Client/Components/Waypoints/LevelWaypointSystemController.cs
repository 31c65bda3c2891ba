/*
 * Steers a pooled guide arrow that follows the player. Each frame the arrow is placed on the
 * player and turned toward the next waypoint of the active path group. When the player is within a
 * hidden spot's radius, it turns toward that spot's target instead, and it hides while the player
 * is in the current enemy area. GetClosestWaypoint sets the shared index and hidden-area state
 * that GetTargetWaypoint and the rotation code read, so it must run first. Path groups and enemy
 * areas are paired by index; once the paired area is inactive, both are disabled and the next
 * group becomes current.
 */
using System;
using UnityEngine;
using com.cyvonex.Client.Pooling;

namespace com.cyvonex.Client.Components.Waypoints
{
    public class LevelWaypointSystemController : MonoBehaviour
    {
        public GameObject WaypointIndicator;

        PlayerController _player;

        /// <summary>
        /// Index into both LevelWaypointGroups and EnemyAreasOnLevel, so both arrays need an entry
        /// for every value it reaches.
        /// </summary>
        int _activeWaypointGroup;

        public MainPathWaypointGroup[] LevelWaypointGroups;

        /// <summary>
        /// Compared against squared distances, so it acts as a squared range: a value of 4 means 2
        /// units.
        /// </summary>
        public float WaypointTriggerRange;

        Vector3 _closestWaypoint;

        Vector3 _targetWaypoint;

        int _closestWaypointIndex;

        int _targetWaypointIndex;

        public HiddenAreaWaypoint[] HiddenWaypoints;

        HiddenAreaWaypoint _closestHiddenWaypoint;

        bool _isInHiddenArea;

        public LevelEnemyArea[] EnemyAreasOnLevel;

        bool _isInEnemyArea;


        void Awake()
        {
            // GameController.Instance must already hold the player here, because the indicator
            // spawns at the player's position.
            _player = GameController.Instance.Player;
            SpawnWaypointIndicator();
        }

        // Update is called once per frame
        void Update()
        {
            SetIndicatorPosition();
            WaypointIndicatorControl();

            CheckEnemyAreas();
        }

        void WaypointIndicatorSwitch()
        {
            // Toggles only when the state and visibility disagree, so SetActive isn't called every
            // frame.
            if (_isInEnemyArea && WaypointIndicator.activeInHierarchy)
            {
                WaypointIndicator.SetActive(false);
            }
            else if (!_isInEnemyArea && !WaypointIndicator.activeInHierarchy)
            {
                WaypointIndicator.SetActive(true);
            }
        }

        void CheckEnemyAreas()
        {
            // The shown area code only ever sets IsInArea to true, so once entered, the arrow
            // stays hidden until the area reports inactive.
            if (EnemyAreasOnLevel[_activeWaypointGroup].IsInArea)
            {
                _isInEnemyArea = true;
            }

            if (!EnemyAreasOnLevel[_activeWaypointGroup].IsActive)
            {
                _isInEnemyArea = false;
                EnemyAreasOnLevel[_activeWaypointGroup].gameObject.SetActive(false);
                LevelWaypointGroups[_activeWaypointGroup].gameObject.SetActive(false);
                // Stops at the last group: with 3 groups, index 1 advances to 2, but index 2 stays
                // put.
                if (_activeWaypointGroup <= LevelWaypointGroups.Length - 2)
                {
                    _activeWaypointGroup++;
                }
            }
        }

        void SpawnWaypointIndicator()
        {
            // Replaces the prefab reference with the spawned instance, placed 0.2 units above the
            // player and facing the same way.
            WaypointIndicator = PoolController.Instance.Pools[PoolType.Player].Spawn(WaypointIndicator, new Vector3(_player.transform.position.x, _player.transform.position.y + 0.2f, _player.transform.position.z), _player.transform.rotation);
        }

        void SetIndicatorPosition()
        {
            if (_isInEnemyArea)
            {
                return;
            }
            else
            {
                WaypointIndicator.transform.position = _player.transform.position;
            }
        }

        void WaypointIndicatorControl()
        {
            if (LevelWaypointGroups == null || LevelWaypointGroups.Length == 0)
            {
                return;
            }
            
            WaypointIndicatorSwitch();

            if (!_isInHiddenArea && !_isInEnemyArea)
            {
                _closestWaypoint = GetClosestWaypoint(LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints);
                _targetWaypoint = GetTargetWaypoint(_closestWaypoint);

                // For targets strictly inside the path, the arrow aims along the segment from the
                // previous waypoint instead of from its own position. With 6 waypoints, this
                // applies to indices 1 to 3; indices 0, 4 and 5 aim from the arrow.
                if (_targetWaypointIndex > 0 && _targetWaypointIndex < LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints.Length - 2)
                {
                    var relativePosition = _targetWaypoint - LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints[_targetWaypointIndex - 1].position;
                    Quaternion newRot = Quaternion.LookRotation(relativePosition, Vector3.up);
                    // Slerp with Time.deltaTime turns only part of the way each frame, so the
                    // arrow eases toward the new heading.
                    WaypointIndicator.transform.rotation = Quaternion.Slerp(WaypointIndicator.transform.rotation, newRot, Time.deltaTime);
                }
                else
                {
                    var relativePosition = _targetWaypoint - WaypointIndicator.transform.position;
                    Quaternion newRot = Quaternion.LookRotation(relativePosition, Vector3.up);
                    WaypointIndicator.transform.rotation = Quaternion.Slerp(WaypointIndicator.transform.rotation, newRot, Time.deltaTime);
                }
            }
            else if (_isInHiddenArea && !_isInEnemyArea)
            {
                // Refreshes the hidden-area state so this branch is left once the player moves
                // outside the radius.
                _closestWaypoint = GetClosestWaypoint(LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints);

                var relativePosition = _closestHiddenWaypoint.PositionToPointTo.position - WaypointIndicator.transform.position;
                Quaternion newRot = Quaternion.LookRotation(relativePosition, Vector3.up);
                WaypointIndicator.transform.rotation = Quaternion.Slerp(WaypointIndicator.transform.rotation, newRot, Time.deltaTime);
            }
            else if (_isInEnemyArea)
            {
                return;
            }
        }

        /// <summary>
        /// Chooses between the closest waypoint and the one after it. The closest is kept only when
        /// the arrow is no nearer the next waypoint than the closest one is, and lies beyond the
        /// trigger range; otherwise the next becomes the target. Example: waypoints A at x=0 and B
        /// at x=10, range 1. With the arrow at x=-3, 100 &lt;= 169 and 9 &gt; 1, so the target is
        /// A. With the arrow at x=2, 64 &lt; 100, so the target is B.
        /// </summary>
        public Vector3 GetTargetWaypoint(Vector3 closestWaypoint)
        {
            Vector3 target = Vector3.zero;

            // The last waypoint has no successor, so it becomes its own target.
            if (_closestWaypointIndex == LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints.Length - 1)
            {
                target = _closestWaypoint;
                _targetWaypointIndex = _closestWaypointIndex;
            }
            else
            {
                float distanceToClosestWaypoint = (WaypointIndicator.transform.position - closestWaypoint).sqrMagnitude;
                float distanceToClosestNeighbourWaypoint = (WaypointIndicator.transform.position - LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints[_closestWaypointIndex + 1].position).sqrMagnitude;

                float closestToNeighbourWaypointDistance = (closestWaypoint - LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints[_closestWaypointIndex + 1].position).sqrMagnitude;

                if (closestToNeighbourWaypointDistance <= distanceToClosestNeighbourWaypoint && distanceToClosestWaypoint > WaypointTriggerRange)
                {
                    target = closestWaypoint;
                    _targetWaypointIndex = _closestWaypointIndex;
                }
                else if (closestToNeighbourWaypointDistance > distanceToClosestNeighbourWaypoint || distanceToClosestWaypoint <= WaypointTriggerRange)
                {
                    target = LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints[_closestWaypointIndex + 1].position;
                    _targetWaypointIndex = _closestWaypointIndex + 1;
                }
            }
            return target;
        }

        /// <summary>
        /// First finds the nearest hidden spot by squared distance. It sets _isInHiddenArea when
        /// the player is within that spot's AreaRadius, squaring the radius to match. It then scans
        /// the active group for the nearest waypoint and stores its index. Strict &lt; keeps the
        /// first of equally near waypoints.
        /// </summary>
        public Vector3 GetClosestWaypoint(Transform[] waypoints)
        {
            Vector3 closestWaypoint = Vector3.zero;
            float distance = Mathf.Infinity;

            float closestHiddenWaypointDistance = Mathf.Infinity;
            // Measures from the player, while GetTargetWaypoint measures from the arrow. The two
            // agree because the arrow is moved onto the player each frame outside enemy areas.
            Vector3 playerPosition = GameController.Instance.Player.transform.position;

            if (HiddenWaypoints != null && HiddenWaypoints.Length > 0)
            {
                for (int i = 0; i < HiddenWaypoints.Length; i++)
                {
                    float hiddenWaypointDistance = (HiddenWaypoints[i].transform.position - playerPosition).sqrMagnitude;
                    if (hiddenWaypointDistance < closestHiddenWaypointDistance)
                    {
                        _closestHiddenWaypoint = HiddenWaypoints[i];
                        closestHiddenWaypointDistance = hiddenWaypointDistance;
                    }
                }

                float playerHiddenAreaDistance = (_closestHiddenWaypoint.transform.position - playerPosition).sqrMagnitude;
                if (playerHiddenAreaDistance <= _closestHiddenWaypoint.AreaRadius * _closestHiddenWaypoint.AreaRadius)
                {
                    _isInHiddenArea = true;
                }
                else
                {
                    _isInHiddenArea = false;
                }

            }

            for (int i = 0; i < LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints.Length; i++)
            {
                float waypointDistance = (LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints[i].position - playerPosition).sqrMagnitude;

                if (waypointDistance < distance)
                {
                    closestWaypoint = LevelWaypointGroups[_activeWaypointGroup].LevelWaypoints[i].position;
                    distance = waypointDistance;
                    _closestWaypointIndex = i;
                }
            }
            return closestWaypoint;
        }
    }

    [Serializable]
    public class MainPathWaypointGroup : MonoBehaviour
    {
        public Transform[] LevelWaypoints;
    }
}
