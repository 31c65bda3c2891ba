/*
 * Defines a character attribute descriptor and a static table of display names keyed by
 * AttributeType. Identifier turns the enum Id into its member name, so every descriptor for the
 * same type has the same identifier. The table is built once, when the class is first used.
 * Reading it through the dictionary indexer throws KeyNotFoundException for any AttributeType that
 * has no entry.
 */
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

        /// <summary>
        /// The parameterless constructor leaves every field at its default: Id holds the enum's
        /// zero value and the strings are null.
        /// </summary>
        public Attribute() { }
        /// <summary>
        /// This overload leaves Description null; only the three-argument overload sets it.
        /// </summary>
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

        /// <summary>
        /// Some types share a display name. HealthInGame and HealthMax both show as "Hitpoints",
        /// and RageAttackGain shows as "Attack", so a name alone does not identify the attribute.
        /// No entry here sets a Description.
        /// </summary>
        public static Dictionary<AttributeType, Attribute> List = new Dictionary<AttributeType, Attribute>
                            {
                                { AttributeType.Attack, new Attribute(AttributeType.Attack, "Attack") },
                                { AttributeType.AttackSpeed, new Attribute(AttributeType.AttackSpeed, "Attack Speed") },
                                { AttributeType.Defense, new Attribute(AttributeType.Defense, "Defense") },
                                { AttributeType.GoldMultiplier, new Attribute(AttributeType.GoldMultiplier, "Gold Increase") },
                                { AttributeType.HealthInGame, new Attribute(AttributeType.HealthInGame, "Hitpoints") },
                                { AttributeType.HealthMax, new Attribute(AttributeType.HealthMax, "Hitpoints") },
                                { AttributeType.ManaInGame, new Attribute(AttributeType.ManaInGame, "Mana") },
                                { AttributeType.ManaMax, new Attribute(AttributeType.ManaMax, "Mana") },
                                { AttributeType.OpponentSlowdown, new Attribute(AttributeType.OpponentSlowdown, "Slowdown") },                                
                                { AttributeType.PotionMultiplier, new Attribute(AttributeType.PotionMultiplier, "Potion Increase") },
                                { AttributeType.RageAttackGain, new Attribute(AttributeType.RageAttackGain, "Attack") },
                                { AttributeType.RageDefenseGain, new Attribute(AttributeType.RageDefenseGain, "Defense") },
                                { AttributeType.RageDuration, new Attribute(AttributeType.RageDuration, "Duration") },
                                { AttributeType.RageDurationGain, new Attribute(AttributeType.RageDurationGain, "Duration") },                                
                                { AttributeType.XPMultiplier, new Attribute(AttributeType.XPMultiplier, "XP Increase") }                
                            };
    }
}
