/*
 * Adds a model prefab name to world-object configs for characters; EnemyConfig copies it into its
 * model.
 */
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public abstract class CharacterConfig : AbstractWorldObjectConfig
    {
        public string ModelPrefab;
    }
}
