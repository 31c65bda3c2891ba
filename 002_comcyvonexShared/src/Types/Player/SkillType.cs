/*
 * Names player skills, and NotDefined is 0, the value of any unset skill.
 */
namespace com.cyvonex.Shared.Types.Player {
    public enum SkillType {
        NotDefined = 0,
        Assasin,
        Defender,
        ManaExpansion,
        HPExpansion,
        Rage,
        Lucky,
        Master,
        Productive
    }
}
