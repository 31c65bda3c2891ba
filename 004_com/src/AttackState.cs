/// <summary>
/// Player combo steps, stored in PlayerController.CurrentAttackState (0 = not attacking; AttackBehaviour sets 1 to 3).
/// </summary>
public static class AttackState
{
    public const int None = 0;
    public const int Attack_1 = 1;
}
