/*
 * Spins the object about its own up axis by rotationSpeed quarter turns per second, so
 * rotationSpeed 1 gives 90 degrees per second.
 */
using UnityEngine;

public class AbilityArmorRotation : MonoBehaviour
{
    public float rotationSpeed;

    private void Start()
    {
    }

    private void Update()
    {
        transform.RotateAround(transform.position, transform.up,
            rotationSpeed * Time.deltaTime * 90f);
    }
}
