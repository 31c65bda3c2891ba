using UnityEngine;

namespace com.cyvonex.Client.Components.Waypoints
{
    /// <summary>
    /// Marks a hidden area of a level: while the player is within AreaRadius of it, the waypoint
    /// arrow points at PositionToPointTo (this object itself when none is set)
    /// </summary>
    public class HiddenAreaWaypoint : MonoBehaviour
    {
        public float AreaRadius = 5f;

        [SerializeField]
        private Transform _positionToPointTo;

        public Transform PositionToPointTo
        {
            get { return _positionToPointTo != null ? _positionToPointTo : transform; }
            set { _positionToPointTo = value; }
        }
    }
}
