/*
 * Event for a hit on a loot container, naming the character, the container id and instance id, its
 * position, and the items obtained.
 */
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Utilities;
using System.Collections.Generic;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class LootContainerHitEventArgs : BaseEventArgs
    {
        public LootContainerHitEventArgs(string characterId, string containerId, 
            string containerInstanceId, Vector3 containerPosition, List<InGameLootItemDTO> items)
            : base(HookType.LootContainerHit)
        {
            CharacterId = characterId;
            ContainerId = containerId;
            ContainerInstanceId = containerInstanceId;
            // This Vector3 comes from the shared utilities namespace, since UnityEngine isn't
            // imported in this file.
            ContainerPosition = containerPosition;
            ObtainedItems = items;
        }

        public string CharacterId { get; private set; }

        public string ContainerId { get; private set; }

        public string ContainerInstanceId { get; private set; }

        public Vector3 ContainerPosition { get; private set; }

        public List<InGameLootItemDTO> ObtainedItems { get; private set; }
    }
}
