/*
 * Damage trigger for the sword bandit that, after the base hit handling, plays one of the enemy's
 * clips 3, 4 or 5 at random.
 */
using UnityEngine;
using com.cyvonex.Client.Components.Collisions;

public class BanditMeleeDamageController : BaseEnemyDamageController {

    protected override void OnTriggerEnter(Collider other)
    {
        base.OnTriggerEnter(other);
        // Range(0, 3) yields 0–2.
        int sfxRoll = Random.Range(0, 3);
        switch (sfxRoll)
        {
            case 0:
                _eCtrl.Audio.PlayAudioClip(3);
                break;
            case 1:
                _eCtrl.Audio.PlayAudioClip(4);
                break;
            case 2:
                _eCtrl.Audio.PlayAudioClip(5);
                break;
        }
    }

}
