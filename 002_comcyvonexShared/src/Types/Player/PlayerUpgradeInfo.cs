using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Characters;

namespace com.cyvonex.Shared.Types.Player
{
    /// <summary>
    /// One experience level of a player character: the experience points it takes and the attributes it gives
    /// </summary>
    [Serializable]
    public class PlayerUpgradeInfo
    {
        public float TargetXpPoints { get; set; }
        public List<AttributeValueModifier> Modifiers { get; set; }
    }
}
