/*
 * On start, shakes the assigned camera transform once, then tweens it over _time seconds to a
 * point 0.5 up and 5.5 along world z.
 */
using UnityEngine;

public class CameraZoom : MonoBehaviour
{
    public Transform MainCamera;
    [SerializeField] private float _time;

    private void Start()
    {
        MainCamera.shake(1f, new Vector3(1f, 1f), GoShakeType.Eulers, 1, false);
        Go.to(MainCamera, _time, new GoTweenConfig().position(MainCamera.transform.position + new Vector3(0, 0.5f, 5.5f)));
    }
}
