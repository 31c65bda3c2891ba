/// <summary>
/// Animator int values of Hashes.Reactions.
/// </summary>
public enum HittedReaction
{
    None = 0,
    Hit = 1,
    ShortKnockback = 2,
    Stun = 4,
    Electric = 5
}
