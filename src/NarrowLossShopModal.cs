/*
 * A single-offer modal shown after a narrow tournament loss. When its open animation ends, it
 * announces itself as opened, allows closing, and runs InitShop. InitShop fills the bubble text
 * with the loss margin, wires the buy button and requests package status. The status callback
 * takes the model's first package, and FinishedLoading then fills in magic, time and price and
 * enables buying. BuyProduct starts at most one purchase until a PurchaseEnd arrives. That event
 * finishes the modal as purchased on success or notValid, and as not purchased otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalbelio.Events;
using Jalbelio.Currencies;
using Jalbelio;
using MHIAP;
using CrossPromo;
using AlraVex;

public class NarrowLossShopModal : ShopModal
{

    ShopModel model;
    CurrencyPackage package;
    /// <summary>
    /// Blocks further purchase starts until PurchaseEnd clears it on a failed result.
    /// </summary>
    bool alreadyPurchased = false;
    public Text bubbleText;
    public GameObject buyButton;
    public Text magicText;
    public Text timeText;
    public Text priceText;
    bool stillLoading = true;

    void InitShop()
    {
        // Built with PayingStatus.any, so it is not filtered by the user's paying status.
        model = new ShopModel(ShopType.narrowLoss, OfferType.none, PayingStatus.any);

        int pointDifference = 0;
        // pointDifference is read right after this call. It holds the loss margin only if the
        // provider answers synchronously; otherwise it stays 0 and the warning below fires.
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<BaseTournamentManager>>(this, (ev) =>
            {
                EndGameResult egr = (EndGameResult)ev.instance.GetGameResult();
                if (egr != null)
                {
                    pointDifference = egr.GetLossPointDifference();
                }
            });

        if (pointDifference == 0 && enabledLogging)
        {
            Logger.Warn("Opening narrow loss shop with point difference 0!");
        }        
        System.Collections.Generic.Dictionary<string,string> parms = new System.Collections.Generic.Dictionary<string, string>();
        parms.Add("score_diff", pointDifference.ToString());
        // score_diff fills the localized bubble text; a loss by 2 points passes "2".
        bubbleText.text = Language.Get("NARROW_LOSS_BUBBLE_TEXT", parms);

        Button button = buyButton.GetComponent<Button>();
        if (button == null)
        {
            throw new UnityException("narrowLoss - buy button - missing Button component");
        }
        button.onClick.AddListener(BuyProduct);

        EventBus.Instance.Publish<IAPChannel.PackagesStatus>(new IAPChannel.PackagesStatus(this, delegate()
            {
                if (model.GetPackages().Count == 0)
                {
                    // Thrown inside the status callback, so FinishedLoading is never reached.
                    // stillLoading then stays true and BuyProduct ignores clicks.
                    throw new UnityException("Couldn't find package for narrow loss shop!");
                }
                else
                {
                    package = model.GetPackages()[0];
                }

                FinishedLoading();
            }));
    }

    void FinishedLoading()
    {
        stillLoading = false;

        // The package must contain both a MagicProduct and an InGameTimeProduct for these two
        // lines.
        magicText.text = package.GetProduct<MagicProduct>().GetQuantity().ToString() + " " + Language.Get("MAGIC_TEXT").ToLower();
        timeText.text = package.GetProduct<InGameTimeProduct>().GetExtraTimeAmount().ToString() + " " + Language.Get("END_GAME_TIMER_MINUTES").ToLower();

        // Hides the spinner and shows the label, the same switch
        // CurrencyPackageVM.ShouldBeLoading(false) makes.
        buyButton.transform.Find("Loading").gameObject.SetActive(false);
        buyButton.GetComponent<Button>().enabled = true;
        buyButton.transform.Find("Text").gameObject.SetActive(true);
        
        priceText.text = package.displayPrice;
    }

    public void BuyProduct()
    {
        if (stillLoading)
        {
            return;
        }

        if (alreadyPurchased)
        {
            return;
        }

        alreadyPurchased = true;
        EventBus.Instance.Publish<IAPChannel.PurchaseStart>(new IAPChannel.PurchaseStart(package));
    }

    public override void AtModalAttach(Jalbelio.Events.ModalChannel.AtModalAttach e)
    {
        base.AtModalAttach(e);
    }

    public override void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e)
    {
        EventBus.Instance.Publish<ShopChannel.ShopModalOpened>(new ShopChannel.ShopModalOpened(ShopType.narrowLoss, transform.parent));
        // The prefab needs a CloseButtonPosition child. Without it, Find returns null and reading
        // .position throws.
        myModalView.MoveCloseButtonToPosition(transform.Find("CloseButtonPosition").position);
        canClose = true;
        InitShop();

        // Subscribed after InitShop. Any PurchaseEnd on the bus, for any package, ends this modal.
        EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
    }

    void AtPurchaseEnd(IAPChannel.PurchaseEnd e)
    {
        // notValid is treated the same as success: the modal finishes as purchased.
        if (e.result == PurchaseResult.success || e.result == PurchaseResult.notValid)
        {
            // Removing all listeners also drops the provider listener that InitShop added.
            EventBus.Instance.RemoveAllListeners(this);
            FinishModal(true);
        }
        else
        {
            // Clears the flag so a later BuyProduct can start a purchase; FinishModal(false)
            // reports that nothing was bought.
            alreadyPurchased = false;
            FinishModal(false);
        }
    }
}
