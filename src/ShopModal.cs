/*
 * Enables logging for shop modals at Awake; NarrowLossShopModal checks this flag before its zero
 * point difference warning.
 */
using UnityEngine;
using Jalbelio;
using Jalbelio.Navigation;
using Jalbelio.Events;
using static Jalbelio.Navigation.Manager;
using MHIAP;
using CrossPromo;

public partial class ShopModal
{
    void Awake()
    {
        enabledLogging = true;
    }
}
