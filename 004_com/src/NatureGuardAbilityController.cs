/*
 * Nature Guard ability with empty Enable, Disable and Cast, so activating it changes nothing
 * through this class.
 */
using com.cyvonex.Client.Pooling;
using UnityEngine;

public class NatureGuardAbilityController : AbstractAbilityController
{
    public NatureGuardAbilityController()
    {
    }

    public override void Enable()
    {
    }

    public override void Disable()
    {
    }

    public override void Cast()
    {
    }
}
