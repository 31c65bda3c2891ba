/*
 * Holds a loot container placed in a level and the loot items it yields during play. The container
 * reaches its definition by casting the object passed to Initialize. Each loot item keeps the
 * definition it was built from and reads its ItemId through that definition.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Shared.Types.GamePlay;

namespace com.cyvonex.Core.Entities.GamePlay
{
    [Serializable]
    public class InGameLootContainer : InGameObject
    {
        public string LootContainerId;
        public bool CollectImmediately;
        public List<InGameLootItem> ItemInstances { get; set; }

        public LootContainer LootContainer
        {
            get { return (LootContainer)ObjectInGame; }
        }
    }
    
    public class InGameLootItem
    {
        public string InstanceId { get; set; }
        /// <summary>
        /// Reads through DefinitionData, so a null definition throws NullReferenceException here.
        /// </summary>
        public string ItemId { get { return DefinitionData.ItemId; } }
        public int AmountToCollect { get; set; }
        public int ItemLevel { get; set; }
        /// <summary>
        /// The setter is private, so the definition can only be set by the constructor.
        /// </summary>
        public LootItem DefinitionData { get; private set; }

        public InGameLootItem(LootItem definitionData)
        {
            DefinitionData = definitionData;
        }
    }
}
