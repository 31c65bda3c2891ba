/*
 * Exposes a public Speed value; its Start method takes no action.
 */
using UnityEngine;

public class WaitAndTranslation : MonoBehaviour
{
    public float Speed;

    private void Start()
    {
    }
}
