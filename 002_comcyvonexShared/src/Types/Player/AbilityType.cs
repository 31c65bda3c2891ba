/*
 * Names player abilities, and NotDefined is 0, so an unset value reads as no ability.
 */
namespace com.cyvonex.Shared.Types.Player {
    public enum AbilityType {
        NotDefined = 0,
        GustShift,
        MightyHammer,
        PerunsAxe,
        PerunsApples,
        WindDance,
        InnerSwiftness,
        NatureGuard,
        TanglingTrap,
        Cyclone
    }
}
