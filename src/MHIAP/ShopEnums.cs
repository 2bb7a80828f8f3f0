namespace MHIAP
{
    /// <summary>
    /// How a purchase ended. notValid: the receipt did not validate; skippedFlow: granted without
    /// the store (free packages).
    /// </summary>
    public enum PurchaseResult
    {
        success,
        canceled,
        failed,
        notValid,
        skippedFlow
    }

    /// <summary>
    /// The player's paying tier; any stands for every tier in package queries.
    /// </summary>
    public enum PayingStatus
    {
        nonPayer,
        regular,
        dolphin,
        any
    }

    public enum ShopType
    {
        defaultShop,
        zeroMagic,
        welcomeShop,
        narrowLoss,
        sale,
        upsell
    }

    public enum OfferType
    {
        none
    }

    public enum NotificationType
    {
        CooldownCleared,
        Debug
    }
}
