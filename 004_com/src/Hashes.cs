/// <summary>
/// Animator parameter hashes and state fullPathHash values, computed the same way as the engine's name hash.
/// </summary>
public static class Hashes
{
    #region States
    public static readonly int AlaAttackAcidState = StringToHash("Base Layer.AttackAcid");
    public static readonly int AlaAttackBiteState = StringToHash("Base Layer.AttackBite");
    public static readonly int AlaAttackTakeDownState = StringToHash("Base Layer.AttackTakeDown");
    public static readonly int AlaAttackTakeOffState = StringToHash("Base Layer.AttackTakeOff");
    public static readonly int AlaFlyState = StringToHash("Base Layer.Fly");
    public static readonly int AlaIdleFlyState = StringToHash("Base Layer.IdleFly");
    public static readonly int DarkenedOneLeftAttackState = StringToHash("Base Layer.LeftAttack");
    public static readonly int DarkenedOneRightAttackState = StringToHash("Base Layer.RightAttack");
    public static readonly int GiantRangeAttackComboState = StringToHash("Base Layer.AttackCombo");
    public static readonly int GiantRangeAttackOneState = StringToHash("Base Layer.AttackOne");
    public static readonly int GiantRangeAttackTwoState = StringToHash("Base Layer.AttackTwo");
    public static readonly int IdleReadyState = StringToHash("Base Layer.IdleReady");
    public static readonly int LeshyLeftAttackState = StringToHash("Base Layer.LeftAttack");
    public static readonly int LeshyRightAttackState = StringToHash("Base Layer.RightAttack");
    public static readonly int PlayerStateAttackFirst = StringToHash("Base Layer.Attack1");
    public static readonly int PlayerStateAttackSecond = StringToHash("Base Layer.Attack2");
    public static readonly int PlayerStateAttackThird = StringToHash("Base Layer.Attack3");
    public static readonly int RobberTankAttackState = StringToHash("Base Layer.TankAttack");
    public static readonly int RunState = StringToHash("Base Layer.Run");
    public static readonly int SpiderAttackRangedState = StringToHash("Base Layer.AttackRanged");
    public static readonly int SpiderBlackClimbDownState = StringToHash("Base Layer.ClimbDown");
    public static readonly int SpiderBlackSprintAttack = StringToHash("Base Layer.SprintAttack");
    public static readonly int SwarmerHeadAttackState = StringToHash("Base Layer.HeadAttack");
    public static readonly int SwarmerLeftAttackState = StringToHash("Base Layer.LeftAttack");
    public static readonly int SwarmerRightAttackState = StringToHash("Base Layer.RightAttack");
    #endregion

    #region Parameters
    public static readonly int AlaFlyAttack = StringToHash("FlyAttack");
    public static readonly int Attack = StringToHash("Attack");
    public static readonly int BabaYagaTeleport = StringToHash("Teleport");
    public static readonly int Die = StringToHash("Die");
    public static readonly int Idle = StringToHash("Idle");
    public static readonly int OpenDoor = StringToHash("OpenDoor");
    public static readonly int PlayerAbilites = StringToHash("Abilities");
    public static readonly int PlayerAttack = StringToHash("PlayerAttack");
    public static readonly int PlayerIdleMenu = StringToHash("IdleMenu");
    public static readonly int PlayerInputForce = StringToHash("InputForce");
    public static readonly int PlayerIsDieFinished = StringToHash("IsDieFinished");
    public static readonly int Reactions = StringToHash("Reactions");
    public static readonly int ReaperAttackGround = StringToHash("AttackGround");
    public static readonly int Run = StringToHash("Run");
    public static readonly int SlowOpenDoor = StringToHash("SlowOpenDoor");
    #endregion

    /// <summary>
    /// 32-bit FNV-1a of the name, the same hash the Animator uses for string parameter names.
    /// </summary>
    public static int StringToHash(string name)
    {
        unchecked
        {
            uint h = 2166136261;
            foreach (char c in name ?? "") h = (h ^ c) * 16777619;
            return (int)h;
        }
    }
}
