using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.DTO.Player
{
    /// <summary>
    /// This holds the ability slot for a player
    /// Initially the player has two ability slots where he/she can
    /// put his/her ability (only one ability for each slot)
    /// The reason for the difference is that the players wants to visually
    /// separate which abilities are aggregated, so each slot holds an ability
    /// of a different "group"
    /// </summary>
    public class AbilitySlotDTO
    {
        /// <summary>
        /// The id of this slot.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The id of the slot such as slot#1 etc
        /// </summary>
        public string SlotId { get; set; }

        /// <summary>
        /// The group of the ability
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// The actual ability held in this slot
        /// </summary>
        public AbilityDTO Ability { get; set; }
    }
}
