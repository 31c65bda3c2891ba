/*
 * Stores the list of version entries for one application type as a ScriptableObject asset and
 * converts it to and from ApiCompatibilityInfo, keyed by the ApplicationType name.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Core.Entities.App;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class ApiCompatibilityConfig : ScriptableObject, IDbObject
    {
        public ApplicationType App;
        public List<AppVersionsList> Versions;

        #region Implements IDbObject
        public string Identifier
        {
            get {
                return App.ToString();
            }
        }

        public IModelObject ToModel()
        {
            ApiCompatibilityInfo info = new ApiCompatibilityInfo();
            info.App = App;
            // The Versions list is shared by reference between asset and model rather than copied.
            info.Versions = Versions;
            return info;
        }

        /// <summary>
        /// A model of any other type makes info null, and the property reads then throw
        /// NullReferenceException.
        /// </summary>
        public IDbObject FromModel(IModelObject model)
        {
            ApiCompatibilityInfo info = (model as ApiCompatibilityInfo);
            return new ApiCompatibilityConfig() {
                App = info.App,
                Versions = info.Versions
            };
        }
        #endregion
    }
}
