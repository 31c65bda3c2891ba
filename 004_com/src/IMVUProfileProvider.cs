/*
 * Signs a user in through the `Imvu` connection and turns the connected user's id and username
 * into a UserProfileData, which resolves a promise that BaseProfileProvider.SignIn then stores.
 * Once that promise is resolved, a second chain reconnects and fetches the player's transactions.
 * It keeps only those with Authorized status and hands them to a coroutine on
 * GameController.Instance, which sends one web request per transaction id, one after another.
 * Sign-out and connection state both go straight to the static `Imvu` API.
 */
using com.cyvonex.Client.UserProfile;
using com.cyvonex.Client.Promises;
using IMVU;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.cyvonex.Shared.Types.UserProfile;

public class IMVUProfileProvider : BaseProfileProvider
{
    public override ProfileProviderType ProviderType
    {
        get { return com.cyvonex.Shared.Types.UserProfile.ProfileProviderType.Imvu; }
    }

    /// <summary>
    /// The `Imvu` chain uses its own promise type (IMVU.Promise), so the result is bridged into a
    /// com.cyvonex Promise. That promise is returned at once and settled later from the chain's
    /// callbacks.
    /// </summary>
    protected override IPromise<UserProfileData> DoSignIn()
    {
        var promise = new com.cyvonex.Client.Promises.Promise<UserProfileData>();

        Imvu.Connect(true)
        .Then(connectionModel => connectionModel.GetUser())
        .Then((userModel) =>
        {
            var data = new UserProfileData
            {
                LoginData = new UserLoginMetaData
                {
                    ProviderType = ProviderType,
                    ProviderSpecificUserId = userModel.info.id,
                    ProviderSpecificName = userModel.info.username
                }
            };

            // Resolving comes before the transaction work starts, so sign-in completion never
            // waits for purchases to be processed.
            promise.Resolve(data);

            this.FinalizeAuthorizedTransactions();
        }, (err) => {
            // The chain's error callback rejects the returned promise with the same error object.
            promise.Reject(err);
        });

        return promise;
    }

    protected override void DoSignOut()
    {
        Imvu.Disconnect();
    }

    protected override bool IsConnected() {
        return Imvu.connected;
    }

    /// <summary>
    /// Works fire-and-forget: nothing is returned, and a failure anywhere in the chain is only
    /// logged.
    /// </summary>
    private void FinalizeAuthorizedTransactions() {

        Imvu.Connect(true)
        .Then((cm) => cm.GetPlayer())
        .Then((playerModel) => playerModel.GetTransactions(null, false))
        .Then((TransactionCollection purchases) =>
        {
            if (purchases != null) {
                if (purchases.info.items.Count > 0) {
                    // Waits for every transaction model in the collection before filtering, so a
                    // list with two pending models filters only after both settle.
                    IMVU.Promise<TransactionModel>.All(purchases.info.items)
                    .Then((transactions) => {

                        //filter only transaction with authorized status
                        var authorizedTransactions = transactions.Where(x => x.info.purchaseStatus == TransactionInfo.Status.Authorized).ToList();
						// This class is not a MonoBehaviour and cannot start coroutines itself, so
						// it borrows GameController.Instance to run them.
						GameController.Instance.StartCoroutine(this.DoFinalizeAuthorizedTransactions(authorizedTransactions));

                    });
                }
            }
        }, (err) => {
            Debug.LogError(err);
        });
    }

    /// <summary>
    /// Sends one request per transaction id in list order, yielding on each WWW so the next starts
    /// only after the previous one finishes. Responses are never read, and a null or empty list
    /// does nothing.
    /// </summary>
    private IEnumerator DoFinalizeAuthorizedTransactions(List<TransactionModel> transactions) {
        if (transactions != null && transactions.Count > 0) {
            // The first id is sent here and the loop starts at index 1, so each id goes out once;
            // with three transactions, index 0 is sent here and indices 1 and 2 in the loop.
            var www = new WWW("http://games.example/app/php_scripts/transactionprocessor.php?purchase_id=" + transactions[0].id);
            yield return www;

            if (transactions.Count > 1) {
                for (var i = 1; i < transactions.Count; i++) {
					www = new WWW("http://games.example/app/php_scripts/transactionprocessor.php?purchase_id=" + transactions[i].id);
                    yield return www;
                }
            }
        }
    }
}
