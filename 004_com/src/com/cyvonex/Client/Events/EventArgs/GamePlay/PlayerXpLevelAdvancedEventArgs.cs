/*
 * Event reporting an XP level advance; it holds the level reached, not the number of levels
 * gained.
 */
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class PlayerXpLevelAdvancedEventArgs : BaseEventArgs
    {
        public PlayerXpLevelAdvancedEventArgs(int newLevel)
            : base(HookType.PlayerXpLevelAdvanced)
        {
            NewLevel = newLevel;
        }

        public int NewLevel { get; private set; }
    }
}
