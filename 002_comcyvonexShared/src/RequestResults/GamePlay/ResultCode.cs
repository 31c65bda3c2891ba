namespace com.cyvonex.Shared.RequestResults.GamePlay
{
    /// <summary>
    /// The outcome of a play request on the server, numbered as <see cref="RequestStatus"/> so the client reads it back
    /// </summary>
    public enum ResultCode
    {
        OperationSuccessful = (int)RequestStatus.Success,
        OperationFailedUnknownError = (int)RequestStatus.GeneralFailure,
        OperationFailedInvalidData = (int)RequestStatus.GeneralFailure,
        OperationFailedMissingData = (int)RequestStatus.NoCostData,
        PlayerNotFound = (int)RequestStatus.UnknownObject,
        PlayerLevelLocked = (int)RequestStatus.LockedFeature,
        InsufficientFunds = (int)RequestStatus.NotEnoughMoney
    }
}
