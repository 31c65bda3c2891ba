/*
 * Skill definition identified by its SkillType name, with display text, an icon name, and upgrade
 * steps that give the highest reachable level.
 */
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Upgrades;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class Skill : IModelObject {
        public string Identifier { get { return Type.ToString(); } }
        public SkillType Type { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string IconName { get; set; }

        public List<SkillUpgradeInfo> UpgradeData { get; set; }

        /// <summary>
        /// Scans for the largest TargetLevel starting from 0, so null or empty data gives 0;
        /// targets 1, 4, 2 give 4.
        /// </summary>
        public int MaxLevel {
            get {
                int max = 0;
                if (UpgradeData == null)
                    return max;
                for (int i = 0; i < UpgradeData.Count; i++) {
                    if (UpgradeData[i].TargetLevel > max)
                        max = UpgradeData[i].TargetLevel;
                }
                return max;
            }
        }
    }
}
