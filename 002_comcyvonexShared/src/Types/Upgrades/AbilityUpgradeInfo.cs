using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.Types.Upgrades
{
    /// <summary>
    /// One level of an ability: what it takes to reach it and what the ability does at it
    /// </summary>
    [Serializable]
    public class AbilityUpgradeInfo
    {
        public int TargetLevel { get; set; }
        public int RequiredHeroLevel { get; set; }
        public float Cooldown { get; set; }
        public float Duration { get; set; }
        public float ManaCost { get; set; }
        public List<AttributeValueModifier> Modifiers { get; set; }
        public List<CostInfo> CostDetails { get; set; }
    }
}
