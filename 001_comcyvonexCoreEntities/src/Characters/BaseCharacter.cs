/*
 * Common base for character definitions, adding a model prefab name.
 */
using System;

namespace com.cyvonex.Core.Entities.Characters {
    [Serializable]
    public abstract class BaseCharacter : AbstractWorldObject {
        public string ModelPrefab { get; set; }
    }
}
