/*
 * Holds the shop server's settings as an asset keyed by SettingsId and copies the default stock
 * limit and reset period to and from ShopServerSettings.
 */
using System;
using com.cyvonex.Core.Entities.Shop;
using com.cyvonex.Shared.DbManagement;
using UnityEngine;
using ShopServerSettings = com.cyvonex.Core.Entities.Shop.ShopServerSettings;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    [Serializable]
    public class ShopServerConfig : ScriptableObject, IDbObject
    {
        public string SettingsId;

        /// <summary>
        /// These initial values, 10 items and 24 hours, stand only until FromModel or the inspector
        /// sets them; both conversions copy whatever is stored.
        /// </summary>
        public int DefaultMaxOnStock = 10;
        public int ResetHours = 24;

        public string Identifier => SettingsId;

        public IDbObject FromModel(IModelObject model)
        {
            // Must be a ShopServerSettings, or the as-cast gives null.
            ShopServerSettings settings = model as ShopServerSettings;
            return new ShopServerConfig
            {
                SettingsId = settings.SettingsId,
                DefaultMaxOnStock = settings.DefaultMaxOnStock,
                ResetHours = settings.ResetHours,
            };
        }

        public IModelObject ToModel()
        {
            ShopServerSettings settings = new ShopServerSettings
            {
                SettingsId = SettingsId,
                DefaultMaxOnStock = DefaultMaxOnStock,
                ResetHours = ResetHours
            };
            return settings;
        }
    }
}
