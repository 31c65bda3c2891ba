/// <summary>
/// Enemy AI state (EnemyController.CurrentEnemyState).
/// </summary>
public enum CharacterStates
{
    None,
    Idle,
    Moving,
    Attacking,
    Flying,
    Reaction
}
