/*
 * One-shot trigger volume. The first collider to enter shakes the camera, spawns Boulder at
 * SpawnPoint and plays clip 0. It then destroys this component, so OnTriggerEnter never runs a
 * second time.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class CloseLevelArea : MonoBehaviour
{
    public GameObject Boulder;
    public Transform SpawnPoint;
    public AudioController Audio;

    private void OnTriggerEnter(Collider other)
    {
        GameController.Instance.CurrentCamera.ShakeCamera(0.1f, 0.3f);
        Instantiate(Boulder, SpawnPoint.position, SpawnPoint.rotation);
        Audio.PlayAudioClip(0);
        Destroy(this);
    }
}
