/*
 * Adds a prefab name to the owned-object fields for item configs; the item subclasses copy it into
 * their models.
 */
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public abstract class AbstractItemConfig : AbstractOwnedObjectConfig
    {
        public string PrefabName;
    }
}
