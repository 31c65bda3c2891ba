/*
 * Base for ability components: Initialize stores the ability data, Enable and Disable are optional
 * hooks, and each subclass implements Cast.
 */
using com.cyvonex.Shared.DTO.Player;
using UnityEngine;

public abstract class AbstractAbilityController : MonoBehaviour
{
    public AbilityDTO Ability { get; private set; }

    public virtual void Initialize(AbilityDTO ability)
    {
        this.Ability = ability;
    }

    public virtual void Enable()
    {
    }

    public virtual void Disable()
    {
    }

    public abstract void Cast();
}
