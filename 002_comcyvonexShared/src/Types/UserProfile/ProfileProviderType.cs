/*
 * Names user profile providers, and Default is 0, the value when none is set.
 */
namespace com.cyvonex.Shared.Types.UserProfile {
    public enum ProfileProviderType {
        Default,
        Imvu,
        GooglePlayGames,
        AppleGameCenter
    }
}
