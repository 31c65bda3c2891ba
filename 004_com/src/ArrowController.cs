/*
 * Pooled arrow that clears its owner and rotation when disabled, so reuse starts fresh.
 */
using UnityEngine;

public class ArrowController : BaseProjectileController {

    protected override void OnDisable()
    {
        Owner = null;
        transform.rotation = Quaternion.identity;
    }
}
