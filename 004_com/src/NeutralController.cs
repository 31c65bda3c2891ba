/*
 * Character controller for a neutral unit whose stats all come from the InGameNeutralDTO it is
 * given at initialization. Its mecanim, damage and death hooks do nothing.
 */
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.DTO.GamePlay;

public class NeutralController : BaseCharacterController
{
    public string NeutralId;
    private InGameNeutralDTO _neutralCharacter;

    public NeutralController()
    {
    }

    /// <summary>
    /// The setter writes into the DTO itself, so anything else holding that DTO sees the new HP.
    /// </summary>
    public override float HP
    {
        get
        {
            return this._neutralCharacter.HP;
        }

        set
        {
            this._neutralCharacter.HP = value;
        }
    }

    public override float MaxHP
    {
        get
        {
            return this._neutralCharacter.MaxHP;
        }
    }

    public override string CharacterInstanceId
    {
        get
        {
            return this._neutralCharacter.InstanceId;
        }
    }

    public override float OpponentSlowdown
    {
        get
        {
            return this._neutralCharacter.OpponentSlowdown;
        }
    }

    public override float TotalAttackPoints
    {
        get
        {
            return this._neutralCharacter.TotalAttackPoints;
        }
    }

    public override float TotalDefensePoints
    {
        get
        {
            return this._neutralCharacter.TotalDefensePoints;
        }
    }

    protected override void DoInitialize(InGameCharacterDTO neutral)
    {
        // If the DTO is not an InGameNeutralDTO, the field stays null, and every stat property
        // here then throws NullReferenceException. The same happens if a property is read before
        // DoInitialize runs.
        _neutralCharacter = neutral as InGameNeutralDTO;
    }

    protected override void InitializeMecanim()
    {
    }

    protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
    {
    }

    protected override void Die()
    {
    }
}
