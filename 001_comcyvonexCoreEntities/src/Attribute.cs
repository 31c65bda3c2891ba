using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Characters;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities
{
    [Serializable]
    public class Attribute : IModelObject
    {
        public string Identifier { get { return Id.ToString(); } }
        public AttributeType Id;
        public string Name;        
        public string Description;

        public Attribute() { }
        public Attribute(AttributeType id, string name) 
        {
            Id = id;
            Name = name; 
        }
        public Attribute(AttributeType id, string name, string description)
        {
            Id = id;
            Name = name;
            Description = description;
        }

        public static Dictionary<AttributeType, Attribute> List = new Dictionary<AttributeType, Attribute>
                            {
                                { AttributeType.PlayerAttackPoints, new Attribute(AttributeType.PlayerAttackPoints, "Attack") },
                                { AttributeType.AttackSpeed, new Attribute(AttributeType.AttackSpeed, "Attack Speed") },
                                { AttributeType.PlayerDefensePoints, new Attribute(AttributeType.PlayerDefensePoints, "Defense") },
                                { AttributeType.GoldMultiplier, new Attribute(AttributeType.GoldMultiplier, "Gold Increase") },
                                { AttributeType.PlayerHitPoints, new Attribute(AttributeType.PlayerHitPoints, "Hitpoints") },
                                { AttributeType.HitPoints, new Attribute(AttributeType.HitPoints, "Hitpoints") },
                                { AttributeType.PlayerManaPoints, new Attribute(AttributeType.PlayerManaPoints, "Mana") },
                                { AttributeType.ManaPoints, new Attribute(AttributeType.ManaPoints, "Mana") },
                                { AttributeType.OpponentSlowdown, new Attribute(AttributeType.OpponentSlowdown, "Slowdown") },                                
                                { AttributeType.PotionMultiplier, new Attribute(AttributeType.PotionMultiplier, "Potion Increase") },
                                { AttributeType.RageAttackAddition, new Attribute(AttributeType.RageAttackAddition, "Attack") },
                                { AttributeType.RageDefenseAddition, new Attribute(AttributeType.RageDefenseAddition, "Defense") },
                                { AttributeType.RageDuration, new Attribute(AttributeType.RageDuration, "Duration") },
                                { AttributeType.RageDurationAddition, new Attribute(AttributeType.RageDurationAddition, "Duration") },                                
                                { AttributeType.XPMultiplier, new Attribute(AttributeType.XPMultiplier, "XP Increase") }                
                            };
    }
}
