/*
 * Holds one ability's settings as a Unity ScriptableObject asset and converts them to and from the
 * Ability model. ToModel and FromModel copy the same ten fields one to one. The asset is keyed by
 * the name of its AbilityType.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Upgrades;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class AbilityConfig : ScriptableObject, IDbObject
    {
        public AbilityType Type;
        public string Name;
        public string GroupId;
        public bool CharacterIsImmune;
        public int LockdownTime;
        public string Description;        
        public string IconName;
        public string PrefabName;
        public List<AbilityUpgradeInfo> UpgradeData;
        public bool IsRanged;

        #region Implements IDbObject
        /// <summary>
        /// The lookup key is the enum member's name as ToString gives it. Two assets with the same
        /// Type therefore share a key, and a by-key lookup returns whichever of them is loaded
        /// first.
        /// </summary>
        public string Identifier
        {
            get {
                return Type.ToString();
            }
        }

        public IModelObject ToModel()
        {
            Ability ability = new Ability();
            ability.Type = Type;
            ability.Name = Name;
            ability.Description = Description;
            ability.GroupId = GroupId;
            ability.CharacterIsImmune = CharacterIsImmune;
            ability.LockdownTime = LockdownTime;
            ability.IconName = IconName;
            ability.PrefabName = PrefabName;
            // The list is assigned by reference, so changing the model's UpgradeData also changes
            // the list this asset holds.
            ability.UpgradeData = UpgradeData;
            ability.IsRanged = IsRanged;
            return ability;
        }

        /// <summary>
        /// Builds a new config instead of filling this one. If the model is not an Ability, the
        /// as-cast gives null and the first field read throws NullReferenceException.
        /// </summary>
        public IDbObject FromModel(IModelObject model)
        {
            Ability ability = (model as Ability);
            return new AbilityConfig() {
                Type = ability.Type,
                Name = ability.Name,
                Description = ability.Description,
                GroupId = ability.GroupId,
                CharacterIsImmune = ability.CharacterIsImmune,
                LockdownTime = ability.LockdownTime,
                IconName = ability.IconName,
                PrefabName = ability.PrefabName,
                UpgradeData = ability.UpgradeData,
                IsRanged = ability.IsRanged
            };
        }
        #endregion
    }
}
