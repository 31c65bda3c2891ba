/*
 * Handles campaign play requests in-process by calling PlayServer.Instance directly and returning
 * each result in a promise resolved before it is returned, so the game mode chains Then exactly as
 * it does with the remote backend.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Client.Promises;
using com.cyvonex.Client.Utilities;
using com.cyvonex.Client.Utilities.Net;
using com.cyvonex.Server;
using com.cyvonex.Shared;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Levels;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.Types.GamePlay;

namespace com.cyvonex.Client.ServerAPI
{
public class CampaignLocalPlayAPI : CampaignBasePlayAPI
{
  public CampaignLocalPlayAPI()
  {

  }

  public override IPromise<TryInitializePlayResult> RequestLevelPlay(String levelId, PlayDifficulty difficulty)
  {
    Promise<TryInitializePlayResult> promise = new Promise<TryInitializePlayResult>();

    // The request is made for the player in the current lobby session.
    promise.Resolve(PlayServer.Instance.RequestLevelPlay(LobbyAPI.Instance.SessionData.PlayerId, 
      levelId, difficulty));

    return promise;
  }

  public override IPromise<TryPlayDataSaveResult> SavePlayData(LevelPlayDataDTO levelData, Boolean shouldSaveCollectedItems)
  {
    Promise<TryPlayDataSaveResult> promise = new Promise<TryPlayDataSaveResult>();

    List<InGameLootItemDTO> collectedItems = levelData.CollectedItems;

    // When collected items are to be discarded, each currency item's AmountToCollect is subtracted
    // from the session wallet under the currency's name, and an empty list is then saved instead.
    if (shouldSaveCollectedItems == false)
    {
      if (collectedItems != null && collectedItems.Count > 0)
      {
        foreach (InGameLootItemDTO currentItem in collectedItems)
        {
          if (currentItem.Category == Shared.Types.Items.ItemCategory.Currency)
          {
            LobbyAPI.Instance.SessionData.Wallet[currentItem.Currency.ToString()] 
              -= currentItem.AmountToCollect;
          }
        }
      }

      collectedItems = new List<InGameLootItemDTO>();
    }

    // The whole session object is sent along with the collected items as an array.
    promise.Resolve(PlayServer.Instance.SavePlayData(LobbyAPI.Instance.SessionData, 
      collectedItems.ToArray()));

    return promise;
  }
}
}
