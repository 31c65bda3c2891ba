/*
 * Holds the server settings for a repeating reward cycle and a record of one handed-out reward
 * package. A package lists item ids, while a package instance holds the item instances that were
 * created for it.
 */
using com.cyvonex.Shared.DbManagement;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Rewards
{
    public class RewardServerSettings : IModelObject
    {
        public string Identifier { get { return SettingsId; } }

        public string SettingsId { get; set; }
        public int RewardCycleHours { get; set; }
        public List<RewardsPackage> RewardCycle { get; set; }
        public int PlayerLevelOffset { get; set; }
    }

    [Serializable]
    public class RewardsPackage
    {
        public List<string> Items;
    }

    [Serializable]
    public class RewardsPackageInstance
    {
        public DateTime? ClaimDate {get; set;}
        public List<Entities.Items.ItemInstance> ItemInstances { get; set; }
        /// <summary>
        /// A package counts as claimed exactly when ClaimDate has a value, so clearing ClaimDate
        /// makes it unclaimed again.
        /// </summary>
        public bool IsClaimed { get { return ClaimDate.HasValue; } }
    }
}
