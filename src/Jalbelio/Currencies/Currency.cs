namespace Jalbelio.Currencies
{
    /// <summary>
    /// The currencies, as type arguments of the currency and shop events.
    /// </summary>
    public abstract class Currency
    {
        public class Magic : Currency
        {
        }

        public class Coins : Currency
        {
        }

        public class TournamentWithoutCooldown : Currency
        {
        }
    }

    /// <summary>
    /// What a package or a product gives.
    /// </summary>
    public enum CurrencyName
    {
        Magic,
        Coins,
        InGameTime,
        TournamentWithoutCooldown
    }

    /// <summary>
    /// Why a balance changed.
    /// </summary>
    public enum CurrencyUpdateSource
    {
        Shop,
        Reward,
        Debug,
        InGame,
        StartingAmount,
        Purchase,
        ClearCooldown
    }
}
