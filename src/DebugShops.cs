/*
 * Adds debug menu entries for the shop flows, in debug builds only. Start publishes six
 * AddDebugFunction events. Their delegates reset the welcome shop flag, widen the narrow loss
 * threshold, or open the narrow loss, default, zero-magic and welcome shops through navigation
 * events. None of them run until the debug menu invokes them.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalbelio;
using Jalbelio.Events;
using Jalbelio.MHResources;
using Jalbelio.Navigation;
using CrossPromo;
using MHIAP;
using AlraVex;
using Jalbelio.Base;

public class DebugShops : MHBehaviour
{
    string rewardCooldownKey = "rewardCooldownKey";
    int timeSecondsToWaitInCooldown = 24 * 60 * 60; // 24 hours

    void Start()
    {

        // This check comes before base.Start, so non-debug builds skip the base startup as well.
        if (!UnityEngine.Debug.isDebugBuild)
        {
            return;
        }
        base.Start();

        AddDebug();
    }

    protected void AddDebug()
    {
        eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction
            {
                name = "Set WelcomeShop Not Shown",
                function = delegate
                {
                    WelcomePackageShop.SetWelcomeShopModalShown(false);
                }
            });
        eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction
            {
                name = "Open narrow loss shop",
                function = delegate
                {
                    // Passes true, which is the boolean NarrowLossShopNode.IsValid accepts as a
                    // forced open. A forced open skips the magic and score checks but not the
                    // once-per-round flag.
                    eventBus.Publish<NavigationChannel.Open>(new NavigationChannel.Open(new AlraVex.MHNavigationChannel.NarrowLossShopScreen(Jalbelio.Navigation.Manager.ScreenType.Modal), true));
                }
            });
        eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction
            {
                name = "Narrow loss - ignore score",
                function = delegate
                {
                    // The field is static, so every NarrowLossShopNode will open for any loss of
                    // up to 1000 points, and nothing here resets it.
                    NarrowLossShopNode.maxPointDifference = 1000;
                }
            });
        eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction
            {
                name = "Open default shop",
                function = delegate
                {
                    // MagicShopNode.Attach casts non-null args to ShopType and opens that modal
                    // instead of asking the shop manager.
                    eventBus.Publish<NavigationChannel.Open>(new NavigationChannel.Open(new AlraVex.MHNavigationChannel.MagicShopScreen(Jalbelio.Navigation.Manager.ScreenType.Modal), ShopType.defaultShop));
                }
            });
        eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction
            {
                name = "Open zero shop",
                function = delegate
                {
                    eventBus.Publish<NavigationChannel.Open>(new NavigationChannel.Open(new AlraVex.MHNavigationChannel.MagicShopScreen(Jalbelio.Navigation.Manager.ScreenType.Modal), ShopType.zeroMagic));
                }
            });
        eventBus.Publish<DebugChannel.AddDebugFunction>(new DebugChannel.AddDebugFunction
            {
                name = "Open welcome shop",
                function = delegate
                {
                    eventBus.Publish<NavigationChannel.Open>(new NavigationChannel.Open(new AlraVex.MHNavigationChannel.MagicShopScreen(Jalbelio.Navigation.Manager.ScreenType.Modal), ShopType.welcomeShop));
                }
            });

    }
}
