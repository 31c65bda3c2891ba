/*
 * Ability definition identified by its AbilityType name, with display text, group, immunity and
 * lockdown settings, asset names, a ranged flag, and upgrade steps that give the highest reachable
 * level.
 */
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Upgrades;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class Ability : IModelObject {
        public string Identifier { get { return Type.ToString(); } }
        public AbilityType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string GroupId { get; set; }
        public bool CharacterIsImmune { get; set; }
        public int LockdownTime { get; set; }
        public string IconName { get; set; }
        public string PrefabName { get; set; }

        public List<AbilityUpgradeInfo> UpgradeData { get; set; }

        public bool IsRanged { get; set; }

        /// <summary>
        /// The leading 0 keeps Max off an empty sequence and floors the result at 0: targets 2, 5,
        /// 3 give 5, while empty or null UpgradeData gives 0.
        /// </summary>
        public int MaxLevel {
            get {
                return UpgradeData == null ? 0 : new int[]
                        { 0 }.Concat(UpgradeData.Select(t => t.TargetLevel)).Max();
            }
        }
    }
}
