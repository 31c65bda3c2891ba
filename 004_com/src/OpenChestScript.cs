/*
 * From Start, waits the inspector-set delay, plays the "open" animation, waits for the length of
 * the component's default clip and then stops the animation.
 */
using System.Collections;
using UnityEngine;

public class OpenChestScript : MonoBehaviour
{
    private Animation _anim;

    public float delay;

    private void Awake()
    {
        _anim = GetComponent<Animation>();
    }

    private void Start()
    {
        StartCoroutine(OpenChestWithDelay(delay));
    }

    private IEnumerator OpenChestWithDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _anim.Play("open");
        yield return new WaitForSeconds(_anim.clip.length);
        _anim.Stop();
    }

}
