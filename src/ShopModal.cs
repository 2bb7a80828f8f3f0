using UnityEngine;
using Jalbelio;
using Jalbelio.Navigation;
using Jalbelio.Events;
using Jalbelio.InGamePurchase;
using static Jalbelio.Navigation.Manager;
using MHIAP;
using CrossPromo;

/// <summary>
/// Base for shop modals: once the open animation ends it reports the shop as opened, allows closing
/// and runs subclass setup.
/// </summary>
public class ShopModal : NavigableModal
{
    void Awake()
    {
        enabledLogging = true;
    }

    public override void AtModalAttach(Jalbelio.Events.ModalChannel.AtModalAttach e)
    {
        base.AtModalAttach(e);
    }

    public override void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e)
    {
        // Always reports defaultShop; subclasses that need their own type, such as
        // NarrowLossShopModal, override this method.
        eventBus.Publish<ShopChannel.ShopModalOpened>(new ShopChannel.ShopModalOpened(ShopType.defaultShop, transform.parent));

        if (myModalView != null)
        {
            myModalView.MoveCloseButtonToPosition(transform.Find("CloseButtonPosition").position);
        }
        else
        {
            this.LogError("There is no myModalView!");
        }

        this.Log("finished opening!");
        canClose = true;
        // Subclass setup runs after closing is enabled and before the loading screen is finished.
        AfterModalShowIsDone();

        FinishedLoadingScreen();
    }

    protected virtual void AfterModalShowIsDone()
    {

    }
}
