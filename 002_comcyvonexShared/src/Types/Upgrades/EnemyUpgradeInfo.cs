using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.GamePlay;

namespace com.cyvonex.Shared.Types.Upgrades
{
    /// <summary>
    /// One level of an enemy: its attributes, the experience and the loot the player gets for killing it
    /// </summary>
    [Serializable]
    public class EnemyUpgradeInfo
    {
        public int TargetLevel { get; set; }
        public List<AttributeValueModifier> Modifiers { get; set; }
        public int XPGainForKill { get; set; }
        public List<LootItem> KillRewards { get; set; }
    }
}
