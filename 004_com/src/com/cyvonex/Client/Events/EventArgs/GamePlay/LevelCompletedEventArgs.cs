/*
 * Event carrying the play data of a level that has just been completed.
 */
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class LevelCompletedEventArgs : BaseEventArgs
    {
        /// <summary>
        /// LevelPlayDataDTO resolves with no using directive, so it must be declared in this
        /// namespace, an enclosing one, or the global one.
        /// </summary>
        public LevelCompletedEventArgs(LevelPlayDataDTO completedLevelData) 
            : base(HookType.LevelCompleted)
        {
            CompletedLevelData = completedLevelData;
        }

        public LevelPlayDataDTO CompletedLevelData { get; private set; }
    }
}
