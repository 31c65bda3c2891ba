/*
 * Base asset class that gives every world-object config an Id, a name and a description, with Id
 * serving as its lookup key.
 */
using UnityEngine;
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public abstract class AbstractWorldObjectConfig : ScriptableObject, IDbObject
    {
        public string Id;
        public string Name;
        public string Description;

        #region Implements IDbObject
        public string Identifier
        {
            get {
                return Id;
            }
        }

        /// <summary>
        /// Returns null unless a subclass overrides it, so DoGetAll would store a null entry for
        /// such an asset.
        /// </summary>
        public virtual IModelObject ToModel()
        {
            return null;
        }

        public virtual IDbObject FromModel(IModelObject model)
        {
            return null;
        }
        #endregion
    }
}
