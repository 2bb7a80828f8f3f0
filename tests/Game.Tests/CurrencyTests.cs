/*
 * Tests the daily free-coins cooldown and a tournament currency package. StartCoins boots the app
 * on a clean loop and bus and takes the CoinManager from its provider event. The package test only
 * creates packages and consumes purchase results, and it counts the currency updates they publish.
 */
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Coins;
using Jalbelio.Currencies;
using Jalbelio.Currencies.Rewards;
using Jalbelio.Events;
using MHIAP;
using UnityStandIn;
using Xunit;

public class CurrencyTests
{
    static CoinManager StartCoins()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        LorroVelBundle.Load(null).StartApp();
        CoinManager coins = null;
        // The provider request is sticky, so the bus calls this listener inside AddListener and
        // coins is already set when it is returned.
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<CoinManager>>(new object(), e => coins = e.instance);
        return coins;
    }

    [Fact]
    public void FreeCoinsBuildUpOneShareAnIntervalUpToTheMaximumAndAClaimTakesThemAll()
    {
        FreeCoinsCooldown daily = StartCoins().GetDailyCooldown();
        CurrenciesChannel.RewardWasClaimed<FreeCoinsCooldown> claimed = null;
        EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<FreeCoinsCooldown>>(this, e => claimed = e);
        // A fresh cooldown offers its full 15 coins.
        Assert.Equal(15, daily.GetQuantity());

        // Each row is the value given to SetLastClaim and the quantity expected: a share of 5
        // arrives every 14400, so 14399 gives 0, 39600 holds two shares (10), 43200 reaches the
        // cap of 15 and 64800 stays at 15.
        int[,] cases = { { 14399, 0 }, { 14400, 5 }, { 39600, 10 }, { 43199, 10 }, { 43200, 15 }, { 64800, 15 } };
        for (int i = 0; i < cases.GetLength(0); i++)
        {
            int quantity, second;
            do // the device clock: again if a second turned between setting and reading
            {
                second = DateTimeUtil.GetUnixTimestamp();
                daily.SetLastClaim(cases[i, 0]);
                quantity = daily.GetQuantity();
            } while (second != DateTimeUtil.GetUnixTimestamp());
            Assert.Equal(cases[i, 1], quantity);
        }

        // Claiming takes all 15, publishes RewardWasClaimed carrying this cooldown, and leaves no
        // interval available.
        daily.AtClaim(null);
        Assert.Same(daily, claimed.daily);
        Assert.Equal(15, daily.quantityLastClaimed);
        Assert.Equal(0, daily.GetAvailableIntervals());
    }

    [Fact]
    public void APackageTakesItsProductsFromTheSkuAndGrantsThemOnlyWhenPaid()
    {
        PlayerLoop.Reset();
        EventBus.Instance.ClearAllEventListeners();
        List<int> granted = new List<int>();
        EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.TournamentWithoutCooldown>>(this, e => granted.Add(e.quantity));
        List<ShopType> shops = new List<ShopType> { ShopType.defaultShop };

        // The quantity of 3 comes from the sku; the next lines show that a free package builds no
        // products and that a sku without a number throws.
        TournamentWithoutCooldownPackage package = new TournamentWithoutCooldownPackage("3_tournaments", PayingStatus.nonPayer, OfferType.none, shops);
        Assert.Equal(3, package.GetProduct<TournamentWithoutCooldownProduct>().GetQuantity());
        Assert.Equal(CurrencyName.TournamentWithoutCooldown, package.currencyType);
        Assert.Empty(new TournamentWithoutCooldownPackage("free_tournaments", PayingStatus.any, OfferType.none, shops, true).GetProducts());
        Assert.Throws<UnityEngine.UnityException>(() => new TournamentWithoutCooldownPackage("x_tournaments", PayingStatus.any, OfferType.none, shops));

        package.Consume(PurchaseResult.canceled);
        package.Consume(PurchaseResult.failed);
        Assert.Empty(granted);
        package.Consume(PurchaseResult.success);
        Assert.Equal(new[] { 3 }, granted);
    }
}
