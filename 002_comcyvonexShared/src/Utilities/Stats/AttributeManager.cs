using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Types.Characters;

namespace com.cyvonex.Shared.Utilities.Stats
{
    /// <summary>
    /// Maps each attribute to the key it has in the attribute dictionaries of the characters
    /// and does the arithmetic on those dictionaries
    /// </summary>
    public static class AttributeManager
    {
        /// <summary>
        /// Key = attribute, Value = the name of the attribute in the attribute dictionaries
        /// </summary>
        public static Dictionary<AttributeType, string> AttributeNamesIndex { get; set; } = CreateNamesIndex();

        /// <summary>
        /// Adds the value of each modifier to its attribute
        /// </summary>
        public static void AddAttributes(Dictionary<string, float> attributes, List<AttributeValueModifier> modifiers)
        {
            if (modifiers == null)
                return;

            foreach (AttributeValueModifier modifier in modifiers)
            {
                string key = AttributeNamesIndex[modifier.Name];
                float value;
                attributes.TryGetValue(key, out value);
                attributes[key] = value + modifier.Value;
            }
        }

        /// <summary>
        /// Fills the health and the mana up to their maximum
        /// </summary>
        public static void ResetVitals(Dictionary<string, float> attributes)
        {
            attributes[AttributeNamesIndex[AttributeType.HealthInGame]] = attributes[AttributeNamesIndex[AttributeType.HealthMax]];
            attributes[AttributeNamesIndex[AttributeType.ManaInGame]] = attributes[AttributeNamesIndex[AttributeType.ManaMax]];
        }

        private static Dictionary<AttributeType, string> CreateNamesIndex()
        {
            var index = new Dictionary<AttributeType, string>();
            foreach (AttributeType type in Enum.GetValues(typeof(AttributeType)))
                index[type] = type.ToString();
            return index;
        }
    }
}
