/*
 * Defines a loot container: the names of its model, effect and sound, and the loot item
 * definitions it can yield.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;

namespace com.cyvonex.Core.Entities.GamePlay
{
    [Serializable]
    public class LootContainer : AbstractWorldObject
    {
        public string ModelPrefab { get; set; }
        public string LootEffectName { get; set; }
        public string SoundToPlayOnLoot { get; set; }
        public List<LootItem> Loots { get; set; }        
    }
}
