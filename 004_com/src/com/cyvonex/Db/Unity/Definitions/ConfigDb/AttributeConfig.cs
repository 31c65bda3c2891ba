/*
 * Maps a character attribute asset, with its type, name and description, to the Attribute entity
 * and back, keyed by the AttributeType name.
 */
using UnityEngine;
using System;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Characters;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class AttributeConfig : ScriptableObject, IDbObject
    {
        public AttributeType Id;
        public string Name;
        public string Description;

        #region Implements IDbObject
        public string Identifier
        {
            get
            {
                return Id.ToString();
            }
        }

        public IModelObject ToModel()
        {
            // The full global:: path is needed because with using System a bare Attribute means
            // System.Attribute, and the entity's namespace is not imported in this file.
            global::com.cyvonex.Core.Entities.Attribute attribute = new global::com.cyvonex.Core.Entities.Attribute();
            attribute.Id = Id;
            attribute.Name = Name;
            attribute.Description = Description;
            return attribute;
        }

        public IDbObject FromModel(IModelObject model)
        {
            global::com.cyvonex.Core.Entities.Attribute attribute = (model as global::com.cyvonex.Core.Entities.Attribute);
            return new AttributeConfig() {
                Id = attribute.Id,
                Name = attribute.Name,
                Description = attribute.Description
            };
        }
        #endregion
    }
}
