using System;
using com.cyvonex.Client.Promises;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.Types.GamePlay;

namespace com.cyvonex.Client.ServerAPI
{
    /// <summary>
    /// The play requests of a campaign level, made to the in-process server or a remote one
    /// </summary>
    public abstract class CampaignBasePlayAPI : BaseAPI
    {
        public abstract IPromise<TryInitializePlayResult> RequestLevelPlay(String levelId, PlayDifficulty difficulty);

        public abstract IPromise<TryPlayDataSaveResult> SavePlayData(LevelPlayDataDTO levelData, Boolean shouldSaveCollectedItems);
    }
}
