/*
 * Lists request outcomes with implicit values, so Success is 12 and the default 0 is
 * MaxUpgradeReached. An unset status therefore does not mean success.
 */
namespace com.cyvonex.Shared.RequestResults {
    public enum RequestStatus {
        MaxUpgradeReached,
        NotEnoughExperience,
        NotEnoughMoney,
        OutOfStock,
        UnknownObject,
        NotLearned,
        NoUpgradeData,
        NoCostData,
        CurrencyNotSupported,
        GeneralFailure,
        LockedFeature,
        SessionLimitReached,
        Success,
        ItemLimitReached,
        EquipmentSlotsFull,
        AbilityInLockdown,
        PurchaseAlreadyInProgress,
        UnsupportedPaymentGateway,
        UserAlreadyExists,
        BundlesMissing,
        ServerMaintenance,
        UnsupportedServerApi
    }
}
