/*
 * Runs a stationary boss unit whose death raises IsDestroyed; BabaYagaController uses that event
 * to start its second phase. Animation events call OnAttackHit with a leg index. That runs a
 * sphere overlap at the leg and damages and knocks back the player on any hit. It shares the HUD's
 * boss bar, shows it once the player is in chase range and keeps it in step with HP.
 */
using UnityEngine;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.Components.Collisions;
using com.cyvonex.Client.UI.Screens;

public class ChickenHouseController : EnemyController
{
    #region Variables

    //Attack Variables
    private Vector3 _hitPosition;
    [Header("Attack Variables")]
    public LayerMask HitLayerMask;
    public float HitRadius;
    public Transform LeftLeg;
    public Transform RightLeg;
    /// <summary>
    /// One slot is enough, since the hit check only needs to know whether any collider overlapped.
    /// </summary>
    private Collider[] _collidersHit = new Collider[1];

    //Events
    public delegate void Destroyed();
    public event Destroyed IsDestroyed;

    #region Floating Health Bar

    [HideInInspector]
    public GameObject FloatingHealthBarInstance;
    private UISlider _hpBarUI;


    #endregion

    #endregion

    #region Start, Update and Overridable Methods

    protected virtual void OnDestroyed()
    {
        if (IsDestroyed != null)
        {
            IsDestroyed();
        }
    }

    protected override void Die()
    {
        base.Die();
        // The base death handling runs before listeners are told the house is destroyed.
        OnDestroyed();
    }

    #endregion

    #region AI Variables and Methods

    #region Update Values Through Animator States

    /// <summary>
    /// Leg 0 uses the left leg and leg 1 the right; any other value reuses the last hit position.
    /// Damage and knockback go to the player whatever collider matched within HitLayerMask.
    /// </summary>
    public void OnAttackHit(int leg)
    {
        if (leg == 0)
        {
            _hitPosition = LeftLeg.position;
        }
        else if (leg == 1)
        {
            _hitPosition = RightLeg.position;
        }

        if (Physics.OverlapSphereNonAlloc(_hitPosition, HitRadius, _collidersHit, (int)HitLayerMask) > 0)
        {
            MakeDamage(GameController.Instance.Player.CharacterInstanceId);
            GameController.Instance.Player.Knockback();
        }
    }
    #endregion

    #region Health Bar

    /// <summary>
    /// Floting HP bar initialization.
    /// </summary>
    protected override void InitializeFloatingHealthBar()
    {
        // Takes over the HUD's single BossStats object and keeps it hidden until HPBar shows it in
        // chase range.
        FloatingHealthBarInstance = WindowInGame.Instance.Hud.BossStats;
        FloatingHealthBarInstance.GetComponentInChildren<UILabel>(true).text = EnemyId;
        _hpBarUI = FloatingHealthBarInstance.GetComponentInChildren<UISlider>(true);
        _hpBarUI.value = 1;
        FloatingHealthBarInstance.SetActive(false);
    }

    protected override void HPBar()
    {
        if (IsInChaseRange && !IsDied)
        {
            DisplayBossHPBar();
        }
    }

    private void DisplayBossHPBar()
    {
        FloatingHealthBarInstance.SetActive(true);
    }

    protected override void DoReceiveDamage(BaseCharacterController sender, float damage)
    {
        HPDisplayValue(_hpBarUI, HP / MaxHP);
    }

    private void HPDisplayValue(UISlider hpBar, float value)
    {
        hpBar.value = value;
    }

    #endregion

    #endregion
}
