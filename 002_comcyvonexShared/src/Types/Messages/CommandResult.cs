using com.cyvonex.Shared.RequestResults;

namespace com.cyvonex.Shared.Types.Messages
{
    /// <summary>
    /// The outcome of a player command on the server, numbered as <see cref="RequestStatus"/> so the client reads it back
    /// </summary>
    public enum CommandResult
    {
        Successful = (int)RequestStatus.Success,
        CantPerform = (int)RequestStatus.GeneralFailure,
        NotPossible = (int)RequestStatus.NoCostData,
        NotAllowed = (int)RequestStatus.NotLearned,
        HardError = (int)RequestStatus.GeneralFailure,
        MissingData = (int)RequestStatus.NoUpgradeData,
        NotEnoughCurrency = (int)RequestStatus.NotEnoughMoney,
        HeroRequirements = (int)RequestStatus.NotEnoughExperience,
        MaxLevelReached = (int)RequestStatus.MaxUpgradeReached,
        MaximumEquippedCap = (int)RequestStatus.ItemLimitReached
    }
}
