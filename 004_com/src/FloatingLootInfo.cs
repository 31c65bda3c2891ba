/*
 * Loot text (amount and currency) shown over the player on a pickup: it rises and fades as a damage
 * number does, then goes back to the UI pool.
 */
public class FloatingLootInfo : FloatingDamageInfo
{
    public void UpdateValue(string value)
    {
        SetText(value);
    }
}
