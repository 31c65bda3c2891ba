/*
 * Gathers tag and object-name strings as constants so every comparison uses one spelling; each
 * value equals its member name except AnimatorAttack.
 */
using UnityEngine;

public class Tags
{
    public const string Player = "Player";
    public const string PlayerWeapon = "PlayerWeapon";

    public const string Ability = "Ability";

    public const string Enemy = "Enemy";
    public const string EnemyBoss = "EnemyBoss";
    public const string EnemyWeapon = "EnemyWeapon";

    public const string Death = "Death";

    public const string LevelEnemiesContainer = "LevelEnemiesContainer";
    public const string LevelNeutralsContainer = "LevelNeutralsContainer";
    public const string LevelLootsContainer = "LevelLootsContainer";

    public const string PlayerSpawnPoint = "PlayerSpawnPoint";

    public const string PlayerInitPosition = "PlayerInitPosition";

    /// <summary>
    /// The member name and the string differ here, so searching the code for the literal "Attack"
    /// will not find uses made through this constant.
    /// </summary>
    public const string AnimatorAttack = "Attack";

    public const string Terrain = "Terrain";
}
