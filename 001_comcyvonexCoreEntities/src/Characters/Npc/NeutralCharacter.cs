/*
 * Neutral character definition that adds nothing beyond the shared character fields.
 */
using System;

namespace com.cyvonex.Core.Entities.Characters.Npc {
    [Serializable]
    public class NeutralCharacter : BaseCharacter {
    }
}
