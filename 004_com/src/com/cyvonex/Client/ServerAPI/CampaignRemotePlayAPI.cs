/*
 * Sends campaign play requests to the play service over HTTP: a GET with a query string to start a
 * level, and a POST of the session and collected items to save it. Both return the promise from
 * WebRequest, so the game mode handles either backend the same way.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Client.Promises;
using com.cyvonex.Client.Utilities.Net;
using com.cyvonex.Shared;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.Types.GamePlay;

namespace com.cyvonex.Client.ServerAPI
{
public class CampaignRemotePlayAPI : CampaignBasePlayAPI
{
  /// <summary>
  /// Base address of the play service; each request appends its endpoint name to it.
  /// </summary>
  const String PLAYAPI_URL_ROOT = "http://games.studio.example/svarog/api/play/";

  public CampaignRemotePlayAPI()
  {

  }

  public override IPromise<TryInitializePlayResult> RequestLevelPlay(String levelId, PlayDifficulty difficulty)
  {
    // Player id and level id are inserted into the query string as they are, and the difficulty is
    // sent as its integer value.
    String urlQuery = PLAYAPI_URL_ROOT + "requestlevelplay?player=" + LobbyAPI.Instance.SessionData.PlayerId 
                      + "&lvl=" + levelId + "&diff=" + (Int32)difficulty;

    return WebRequest.Get<TryInitializePlayResult>(urlQuery);
  }

  public override IPromise<TryPlayDataSaveResult> SavePlayData(LevelPlayDataDTO levelData,
    Boolean shouldSaveCollectedItems)
  {
    List<InGameLootItemDTO> collectedItems = levelData.CollectedItems;

    // Discarding works as in the local backend: each currency item's amount is subtracted from the
    // session wallet by currency name, and an empty item list is posted.
    if (shouldSaveCollectedItems == false)
    {
      if (collectedItems != null && collectedItems.Count > 0)
      {
        foreach (InGameLootItemDTO currentItem in collectedItems)
        {
          if (currentItem.Category == Shared.Types.Items.ItemCategory.Currency)
          {
            LobbyAPI.Instance.SessionData.Wallet[currentItem.Currency.ToString()] -= currentItem.AmountToCollect;
          }
        }
      }

      collectedItems = new List<InGameLootItemDTO>();
    }

    String urlQuery = PLAYAPI_URL_ROOT + "saveplaydata";

    // The POST body pairs the full session object under "player" with the collected item list
    // under "collectedItems".
    Dictionary<String, Object> postData = new Dictionary<String, Object>
        {
      { "player", LobbyAPI.Instance.SessionData },
      { "collectedItems", collectedItems }
    };

    return WebRequest.Post<TryPlayDataSaveResult>(urlQuery, postData);
  }

}
}
