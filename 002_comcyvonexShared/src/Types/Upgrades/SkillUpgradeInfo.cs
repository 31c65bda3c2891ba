using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.Types.Upgrades
{
    /// <summary>
    /// One level of a skill: what it takes to reach it and the attributes it gives
    /// </summary>
    [Serializable]
    public class SkillUpgradeInfo
    {
        public int TargetLevel { get; set; }
        public int RequiredHeroLevel { get; set; }
        public List<AttributeValueModifier> Modifiers { get; set; }
        public List<CostInfo> CostDetails { get; set; }
    }
}
