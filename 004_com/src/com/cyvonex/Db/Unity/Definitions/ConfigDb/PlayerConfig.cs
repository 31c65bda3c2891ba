/*
 * Describes the player character as a config asset and maps it to the PlayerCharacter entity and
 * back. Besides the inherited Id, Name, Description and ModelPrefab it carries levelling steps,
 * known abilities and skills, and the equipment and ability slots. Two lists change names:
 * Abilities maps to AbilitiesKnown and Skills to SkillsKnown.
 */
using com.cyvonex.Core.Entities.Characters;
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.Levels;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Player;
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class PlayerConfig : CharacterConfig
    {
        /// <summary>
        /// Each of these lists is assigned by reference, so the config and the entity built from it
        /// share the same list objects.
        /// </summary>
        public System.Collections.Generic.List<PlayerUpgradeInfo> Leveling;
        public System.Collections.Generic.List<AbilityInfo> Abilities;
        public System.Collections.Generic.List<SkillInfo> Skills;
        public System.Collections.Generic.List<EquipmentSlot> EquipmentSlots;
        public System.Collections.Generic.List<AbilitySlot> AbilitySlots;

        public override IModelObject ToModel()
        {
            PlayerCharacter character = new PlayerCharacter
            {
                Id = Id,
                Name = Name,
                Description = Description,
                ModelPrefab = ModelPrefab,
                EquipmentSlots = EquipmentSlots,
                AbilitiesKnown = Abilities,
                AbilitySlots = AbilitySlots,
                SkillsKnown = Skills,
                Leveling = Leveling
            };
            return character;
        }

        public override IDbObject FromModel(IModelObject model)
        {
            // Must be a PlayerCharacter, or the as-cast returns null and the reads below throw.
            var character = model as PlayerCharacter;
            return new PlayerConfig
            {
                Id = character.Id,
                Name = character.Name,
                Description = character.Description,
                ModelPrefab = character.ModelPrefab,
                EquipmentSlots = character.EquipmentSlots,
                AbilitySlots = character.AbilitySlots,
                Abilities = character.AbilitiesKnown,
                Skills = character.SkillsKnown,
                Leveling = character.Leveling
            };
        }
    }
}
