using System;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Rewards
{
    /// <summary>
    /// The daily rewards "package"
    /// Each object holds all "rewards" packages of the user
    /// </summary>
    public class RewardSessionDTO
    {
        /// <summary>
        /// The id of the record that holds all the packages
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The current cycle the user is at
        /// </summary>
        public int CurrentRewardCycleIndex { get; set; }

        /// <summary>
        /// The maximum number of cycles the user can have
        /// After that the user must purchase more or wait depending on the
        /// business decision
        /// </summary>
        public int MaxRewardCycleIndex { get; set; }

        /// <summary>
        /// The number of hours between each reward package
        /// If the dev. wants a price pack every 12 hours then this value must be 12
        /// </summary>
        public int RewardCycleHours { get; set; }

        /// <summary>
        /// The rewards packages
        /// </summary>
        public List<RewardsPackageInstanceDTO> RewardPackages { get; set; }
    }

    /// <summary>
    /// A reward package
    /// </summary>
    [Serializable]
    public class RewardsPackageInstanceDTO
    {
        /// <summary>
        /// The date the user claimed the assests when the cycle is reached. 
        /// If null user still has not claimed the assets
        /// </summary>
        public Nullable<DateTime> ClaimDate { get; set; }

        /// <summary>
        /// The position of the package mostly to be used when rendering
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// If true we are the current reward day and user can "open" the package
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// Some packages can be waiting time. For example to say claim every 12 hours.
        /// In this case WaitHours=12
        /// </summary>
        public int WaitHours { get; set; }

        /// <summary>
        /// The actual items of this pacakge. The value must be > 1. That is
        /// not 0 or less because if the value is 0 then this is a wait day
        /// see <see cref="WaitHours"/>
        /// </summary>
        public List<RewardItemDTO> Items { get; set; }

        /// <summary>
        /// True if the package is claimed
        /// </summary>
        public bool IsClaimed
        {
            get
            {
                return ClaimDate.HasValue;
            }
        }
    }
}
