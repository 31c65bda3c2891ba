/*
 * Converts a loot container config asset to the LootContainer entity and back, copying the
 * inherited Id, Name and Description plus the prefab, effect name, sound name and loot list, field
 * for field under the same names.
 */
using System;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.GamePlay;
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class LootContainerConfig : AbstractWorldObjectConfig
    {
        public string ModelPrefab;
        public String LootEffectName;
        public String SoundToPlayOnLoot;
        /// <summary>
        /// Shared by reference with the entity in both directions, so changes to the list on either
        /// side show on the other.
        /// </summary>
        public System.Collections.Generic.List<LootItem> Loots;
        
        public override IModelObject ToModel()
        {
            LootContainer lootContainer = new LootContainer
            {
                Id = Id,
                Name = Name,
                Description = Description,
                ModelPrefab = ModelPrefab,
                LootEffectName = LootEffectName,
                SoundToPlayOnLoot = SoundToPlayOnLoot,
                Loots = Loots
            };
            return lootContainer;
        }

        public override IDbObject FromModel(IModelObject model)
        {
            // Expects a LootContainer; for any other type the as-cast yields null and the member
            // reads below throw.
            var lootContainer = model as LootContainer;
            return new LootContainerConfig
            {
                Id = lootContainer.Id,
                Name = lootContainer.Name,
                Description = lootContainer.Description,
                ModelPrefab = lootContainer.ModelPrefab,
                LootEffectName = lootContainer.LootEffectName,
                SoundToPlayOnLoot = lootContainer.SoundToPlayOnLoot,
                Loots = lootContainer.Loots
            };
        }
    }
}
