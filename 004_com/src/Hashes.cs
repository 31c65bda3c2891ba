/*
 * Holds the animator state hashes and parameter hashes that animation code compares and sets, so
 * each name is hashed once, when the class is first used, rather than on every call. The state
 * values are meant for comparison with a state's fullPathHash, which is why they carry the layer
 * prefix; the parameter values go to the Animator setters.
 */
using UnityEngine;

/// <summary>
/// Animator parameter hashes and state fullPathHash values, computed with the engine's name hash.
/// </summary>
public static class Hashes
{
    #region States
    /// <summary>
    /// Full paths on the base layer; a state matches only when its fullPathHash equals one of
    /// these.
    /// </summary>
    public static readonly int AlaAttackAcidState = Animator.StringToHash("Base Layer.AttackAcid");
    public static readonly int AlaAttackBiteState = Animator.StringToHash("Base Layer.AttackBite");
    public static readonly int AlaAttackTakeDownState = Animator.StringToHash("Base Layer.AttackTakeDown");
    public static readonly int AlaAttackTakeOffState = Animator.StringToHash("Base Layer.AttackTakeOff");
    public static readonly int AlaFlyState = Animator.StringToHash("Base Layer.Fly");
    public static readonly int AlaIdleFlyState = Animator.StringToHash("Base Layer.IdleFly");
    /// <summary>
    /// DarkenedOne, Leshy and Swarmer left attacks hash the same path and hold equal values, as do
    /// their right attacks, so a check against one matches any of them.
    /// </summary>
    public static readonly int DarkenedOneLeftAttackState = Animator.StringToHash("Base Layer.LeftAttack");
    public static readonly int DarkenedOneRightAttackState = Animator.StringToHash("Base Layer.RightAttack");
    public static readonly int GiantRangeAttackComboState = Animator.StringToHash("Base Layer.AttackCombo");
    public static readonly int GiantRangeAttackOneState = Animator.StringToHash("Base Layer.AttackOne");
    public static readonly int GiantRangeAttackTwoState = Animator.StringToHash("Base Layer.AttackTwo");
    public static readonly int IdleReadyState = Animator.StringToHash("Base Layer.IdleReady");
    public static readonly int LeshyLeftAttackState = Animator.StringToHash("Base Layer.LeftAttack");
    public static readonly int LeshyRightAttackState = Animator.StringToHash("Base Layer.RightAttack");
    /// <summary>
    /// The player's three punch states of a combo.
    /// </summary>
    public static readonly int PlayerStateAttackFirst = Animator.StringToHash("Base Layer.Attack1");
    public static readonly int PlayerStateAttackSecond = Animator.StringToHash("Base Layer.Attack2");
    public static readonly int PlayerStateAttackThird = Animator.StringToHash("Base Layer.Attack3");
    public static readonly int RobberTankAttackState = Animator.StringToHash("Base Layer.TankAttack");
    public static readonly int RunState = Animator.StringToHash("Base Layer.Run");
    public static readonly int SpiderAttackRangedState = Animator.StringToHash("Base Layer.AttackRanged");
    public static readonly int SpiderBlackClimbDownState = Animator.StringToHash("Base Layer.ClimbDown");
    public static readonly int SpiderBlackSprintAttack = Animator.StringToHash("Base Layer.SprintAttack");
    public static readonly int SwarmerHeadAttackState = Animator.StringToHash("Base Layer.HeadAttack");
    public static readonly int SwarmerLeftAttackState = Animator.StringToHash("Base Layer.LeftAttack");
    public static readonly int SwarmerRightAttackState = Animator.StringToHash("Base Layer.RightAttack");
    #endregion

    #region Parameters
    /// <summary>
    /// Parameter names without a layer prefix, for SetTrigger, SetBool, SetFloat and SetInteger.
    /// </summary>
    public static readonly int AlaFlyAttack = Animator.StringToHash("FlyAttack");
    public static readonly int Attack = Animator.StringToHash("Attack");
    public static readonly int BabaYagaTeleport = Animator.StringToHash("Teleport");
    public static readonly int Die = Animator.StringToHash("Die");
    public static readonly int Idle = Animator.StringToHash("Idle");
    public static readonly int OpenDoor = Animator.StringToHash("OpenDoor");
    /// <summary>
    /// Integer the player sets to an AbilityType value, NotDefined when no ability plays.
    /// </summary>
    public static readonly int PlayerAbilites = Animator.StringToHash("Abilities");
    public static readonly int PlayerAttack = Animator.StringToHash("PlayerAttack");
    public static readonly int PlayerIdleMenu = Animator.StringToHash("IdleMenu");
    /// <summary>
    /// Float set to the clamped stick force, 0 while the hero stands.
    /// </summary>
    public static readonly int PlayerInputForce = Animator.StringToHash("InputForce");
    /// <summary>
    /// Bool set once the death animation time has passed and cleared on revive.
    /// </summary>
    public static readonly int PlayerIsDieFinished = Animator.StringToHash("IsDieFinished");
    /// <summary>
    /// Integer holding a HittedReaction value.
    /// </summary>
    public static readonly int Reactions = Animator.StringToHash("Reactions");
    public static readonly int ReaperAttackGround = Animator.StringToHash("AttackGround");
    public static readonly int Run = Animator.StringToHash("Run");
    public static readonly int SlowOpenDoor = Animator.StringToHash("SlowOpenDoor");
    #endregion
}
