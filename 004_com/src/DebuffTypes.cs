/// <summary>
/// Debuffs an enemy can put on the player (PlayerController.ApplyDebuff).
/// </summary>
public enum DebuffTypes
{
    None,
    AttackReduction,
    DefenceReduction,
    HPReduction,
    ManaReduction
}
