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
        transform.rotation = new Quaternion(0, -120, 10f, 1);
    }
}
