/*
 * Describes one application type and the profile providers available to it, converting to and from
 * ApplicationSettings with the ApplicationType name as the key.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Core.Entities.App;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class ApplicationConfig : ScriptableObject, IDbObject
    {
        public ApplicationType Id;
        public List<AvailableProfileProviderInfo> AvailableProfileProviders;

        #region Implements IDbObject
        public string Identifier
        {
            get {
                return Id.ToString();
            }
        }

        public IModelObject ToModel()
        {
            ApplicationSettings settings = new ApplicationSettings();
            settings.Id = Id;
            // The provider list is passed by reference, so model and asset hold the same list.
            settings.AvailableProfileProviders = AvailableProfileProviders;
            return settings;
        }

        /// <summary>
        /// Returns a new config and leaves this one unchanged; a model that is not an
        /// ApplicationSettings ends in a NullReferenceException.
        /// </summary>
        public IDbObject FromModel(IModelObject model)
        {
            ApplicationSettings settings = (model as ApplicationSettings);
            return new ApplicationConfig() {
                Id = settings.Id,
                AvailableProfileProviders = settings.AvailableProfileProviders
            };
        }
        #endregion
    }
}
