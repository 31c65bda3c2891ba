/*
 * Keeps the reward server's settings as an asset keyed by SettingsId and copies them one to one to
 * and from RewardServerSettings.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Rewards;
using com.cyvonex.Shared.DbManagement;
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    [Serializable]
    public class RewardServerConfig : ScriptableObject, IDbObject
    {
        public string SettingsId;
        /// <summary>
        /// Length of one reward cycle in hours, passed through to the entity unchanged.
        /// </summary>
        public int RewardCycleHours;
        public List<RewardsPackage> RewardCycle;
        /// <summary>
        /// The initial value of 2 only holds for a config made without FromModel; FromModel
        /// overwrites it with the entity's value.
        /// </summary>
        public int PlayerLevelOffset = 2;

        public string Identifier => SettingsId;

        public IModelObject ToModel()
        {
           return new RewardServerSettings
           {
               SettingsId = SettingsId,
               RewardCycleHours = RewardCycleHours,
               RewardCycle = RewardCycle,
               PlayerLevelOffset = PlayerLevelOffset
           };
        }

        public IDbObject FromModel(IModelObject model)
        {
            // Must be a RewardServerSettings, or this is null.
            RewardServerSettings settings = model as RewardServerSettings;
            return new RewardServerConfig
            {
                SettingsId = settings.SettingsId,
                RewardCycleHours = settings.RewardCycleHours,
                RewardCycle = settings.RewardCycle,
                PlayerLevelOffset = settings.PlayerLevelOffset
            };
        }
    }
}
