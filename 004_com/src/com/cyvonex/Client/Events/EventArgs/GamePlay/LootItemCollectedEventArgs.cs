/*
 * Event for one loot item collected by a character, carrying the character's id and the item
 * itself.
 */
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class LootItemCollectedEventArgs : BaseEventArgs
    {
        public LootItemCollectedEventArgs(string characterId, InGameLootItemDTO itemDto)
            : base(HookType.LootItemCollected)
        {
            CharacterId = characterId;
            Item = itemDto;
        }

        public string CharacterId { get; private set; }

        public InGameLootItemDTO Item { get; private set; }
    }
}
