/*
 * Stores the version list for one API type as an asset and maps it to and from ApiInfo, using the
 * ApiType name as its lookup key.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Core.Entities;
using com.cyvonex.Core.Entities.App;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class ApiInfoConfig : ScriptableObject, IDbObject
    {
        public ApiType Api;
        public List<ApiVersionsList> Versions;

        #region Implements IDbObject
        public string Identifier
        {
            get {
                return Api.ToString();
            }
        }

        public IModelObject ToModel()
        {
            ApiInfo info = new ApiInfo();
            info.Api = Api;
            // Assigns the same list object, so the model and the asset share one Versions list.
            info.Versions = Versions;
            return info;
        }

        public IDbObject FromModel(IModelObject model)
        {
            ApiInfo info = (model as ApiInfo);
            return new ApiInfoConfig() {
                Api = info.Api,
                Versions = info.Versions
            };
        }
        #endregion
    }
}
