/// <summary>
/// Player combo steps, stored in PlayerController.CurrentAttackState (0 = not attacking).
/// </summary>
public static class AttackState
{
    public const int None = 0;
    public const int Attack_1 = 1;
    public const int Attack_2 = 2;
    public const int Attack_3 = 3;
}
