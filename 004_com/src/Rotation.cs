/*
 * Yaws the object by RotationValue degrees per second. On disable it snaps back to a fixed Euler
 * orientation of 0, -120, 10.
 */
using UnityEngine;

public class Rotation : MonoBehaviour
{
    public float RotationValue;

    private void Start()
    {
    }

    private void Update()
    {
        transform.Rotate(0f, Time.deltaTime * RotationValue, 0);
    }

    private void OnDisable()
    {
        transform.rotation = Quaternion.Euler(0f, -120f, 10f);
    }
}
