using System;

namespace com.cyvonex.Shared.Types.Characters
{
    /// <summary>
    /// A value added to one attribute of a character
    /// </summary>
    [Serializable]
    public class AttributeValueModifier
    {
        public AttributeType Name { get; set; }
        public float Value { get; set; }
    }
}
