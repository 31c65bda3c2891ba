/*
 * Checks that the status codes of several server result types and command results convert to the
 * matching shared RequestStatus value. Each result type has its own status values: some nested in
 * the type, some from ResultCode or CommandResult. A cast of the integer StatusCode, or of the
 * enum through int, has to land on the value the client expects.
 */
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.RequestResults.Rewards;
using com.cyvonex.Shared.RequestResults.Shop;
using com.cyvonex.Shared.Types.Messages;
using Xunit;

namespace com.cyvonex.Tests.Shared
{
    /// <summary>
    /// The server writes its outcomes under several names; the client reads them all back as RequestStatus
    /// </summary>
    public class StatusCodeTests
    {
        [Fact]
        public void ServerOutcomesReadBackAsTheSharedRequestStatus()
        {
            // Each purchase result type has its own nested RequestStatus enum, and its StatusCode
            // carries the shared integer value.
            Assert.Equal(RequestStatus.Success, (RequestStatus)new ItemPurchaseInitResult(null, 0, 0, "id", ItemPurchaseInitResult.RequestStatus.OK).StatusCode);
            Assert.Equal(RequestStatus.NotEnoughMoney, (RequestStatus)new ItemPurchaseInitResult(null, 0, 0, null, ItemPurchaseInitResult.RequestStatus.NotAbleToAfford).StatusCode);
            Assert.Equal(RequestStatus.OutOfStock, (RequestStatus)new ItemPurchaseInitResult(null, 0, 0, null, ItemPurchaseInitResult.RequestStatus.ItemOutOfStock).StatusCode);
            Assert.Equal(RequestStatus.Success, (RequestStatus)new ItemPurchaseFinalizeResult(null, null, 0, 0, null, ItemPurchaseFinalizeResult.RequestStatus.OK).StatusCode);
            Assert.Equal(RequestStatus.Success, (RequestStatus)new TryInitializePlayResult(null, ResultCode.OperationSuccessful).StatusCode);
            // A locked player level reads back as a locked feature.
            Assert.Equal(RequestStatus.LockedFeature, (RequestStatus)new TryInitializePlayResult(null, ResultCode.PlayerLevelLocked).StatusCode);
            // A rewards result built with null arguments still reports Success.
            Assert.Equal(RequestStatus.Success, (RequestStatus)new RewardsClaimedResult(null, null).StatusCode);
            Assert.Equal(RequestStatus.Success, (RequestStatus)(int)CommandResult.Successful);
            // Command results are cast through int; NotAllowed reads as NotLearned and
            // MaximumEquippedCap as ItemLimitReached.
            Assert.Equal(RequestStatus.NotLearned, (RequestStatus)(int)CommandResult.NotAllowed);
            Assert.Equal(RequestStatus.ItemLimitReached, (RequestStatus)(int)CommandResult.MaximumEquippedCap);
        }
    }
}
