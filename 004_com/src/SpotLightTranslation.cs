/*
 * On start, tweens the Light transform two units down over _time seconds.
 */
using UnityEngine;

public class SpotLightTranslation : MonoBehaviour
{
    public Transform Light;
    [SerializeField] private float _time;

    private void Start()
    {
        Go.to(Light, _time, new GoTweenConfig().position(Light.transform.position + new Vector3(0, -2f, 0)));
    }
}
