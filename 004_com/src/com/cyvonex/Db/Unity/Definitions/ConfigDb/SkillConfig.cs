/*
 * Describes one skill as an asset and maps its type, texts, icon name and upgrade data to a Skill
 * entity and back. There is no separate id field: the SkillType value serves as the key.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Upgrades;
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    [Serializable]
    public class SkillConfig:ScriptableObject, IDbObject
    {
        public Shared.Types.Player.SkillType Type;
        public string Name;
        public string Description;
        public string IconName;

        /// <summary>
        /// Handed to and from the entity by reference, not copied.
        /// </summary>
        public List<SkillUpgradeInfo> UpgradeData;
        
        /// <summary>
        /// The enum member's name is the identifier, so configs with the same SkillType cannot be
        /// told apart by key.
        /// </summary>
        public string Identifier => Type.ToString();

        public IModelObject ToModel()
        {
            Skill skill = new Skill
            {
                Type = Type,
                Name = Name,
                Description = Description,
                IconName = IconName,
                UpgradeData = UpgradeData
            };
            return skill;
        }

        public IDbObject FromModel(IModelObject model)
        {
            // Must be a Skill, or this is null and the reads below throw.
            var skill = model as Skill;
            return new SkillConfig
            {
                Type = skill.Type,
                Name = skill.Name,
                Description = skill.Description,
                IconName = skill.IconName,
                UpgradeData = skill.UpgradeData
            };
        }
    }
}
