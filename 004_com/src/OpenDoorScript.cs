/*
 * Opens a door once on the first trigger entry, firing a fast or slow animator trigger by SlowOpen
 * and playing audio clip 0 either way.
 */
using UnityEngine;

public class OpenDoorScript : MonoBehaviour {
    public bool SlowOpen = false;
    private Animator _anim;
    private bool _isOpened = false;
    private AudioController _audio;

    void Awake()
    {
        _anim = GetComponent<Animator>();
        _audio = GetComponent<AudioController>();
    }

    private void OnTriggerEnter(Collider other)
    {
        // _isOpened is never cleared, so only the first entry counts.
        if(!_isOpened)
        {
            if (!SlowOpen)
            {
                _anim.SetTrigger(Hashes.OpenDoor);
                _audio.PlayAudioClip(0);
            }
            else
            {
                _anim.SetTrigger(Hashes.SlowOpenDoor);
                _audio.PlayAudioClip(0);
            }

            _isOpened = true;
        }
    }
}
