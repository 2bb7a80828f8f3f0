/*
 * Drives a shop modal through its lifecycle events. AtModalAttach keeps the modal view, adds a
 * game-finished listener, shows the close button and sets the title. When the in-animation ends,
 * the currency-animation listeners are added and ShowModal attaches the info bubble, the magic
 * balance and the product list prefabs one frame apart, then publishes that the shop opened.
 * canClose stays false until AfterModalShowIsDone, so close taps during setup are ignored, and
 * hide or exit clears it again. A close tap and a finished currency animation with closeModal set
 * both end in FinishModal.
 */
using UnityEngine;
using Jalbelio.Base;
using Jalbelio.Coins;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Modals;
using CrossPromo;
using Jalbelio.Currencies;

public partial class ShopModal : MHBehaviour, IModalEventListener {
	[HideInInspector] public ModalViewModel myModalView;

	public MHIAP.ShopType shopType;

	protected bool canClose;

	public string titlei18nKey = "GET_MAGIC";
	public bool hasInfoBubble = true;

	public virtual void AtModalAttach(AtModalAttach e)
	{
		this.myModalView = e.modalViewModel;

		EventBus.Instance.AddListener<GameChannel.TheGameHasFinished>(this, AtTheGameHasFinished);

		this.myModalView.ShowCloseButton();

		// The title is optional: when the prefab has no TitleRibbon/RibbonText child, the key in
		// titlei18nKey is never looked up and the prefab keeps its own text.
		var title = transform.Find("TitleRibbon/RibbonText");

		if (title != null)
		{
			title.GetComponent<UnityEngine.UI.Text>().text = Language.Get(titlei18nKey);
		}
	}

	public void AtModalShow(AtModalShow e) {
	}

	System.Collections.IEnumerator ShowModal() {

		// Each yield waits one frame, so the prefabs are attached in successive frames rather than
		// all in one.
		yield return null;

		if (hasInfoBubble)
		{
			EventBus.Instance.Publish(
				new SlotChannel.AttachPrefab(
					"ShopModals",
					"InfoBubble",
					"slot_info_bubble",
					(go) =>{
						var infoBubble = go.GetComponentInChildren<InfoBubbleClickHandler>();
						if (infoBubble != null)
						{
							// The attached bubble receives this modal's shopType; a prefab without
							// an InfoBubbleClickHandler child is left as it is.
							infoBubble.SetParentShop(this.shopType);
						}
					},
					this.gameObject,
					false
				)
			);
		}

		yield return null;

		//attach magic balance
		EventBus.Instance.Publish(
			new SlotChannel.AttachPrefab(
				"MagicBalance",
				"MagicBalancePrefab",
				"slot_magic_balance",
				(go) =>{
					var coinsBalance = go.GetComponent<CoinsBalanceVM>();
					if (coinsBalance != null)
					{
						coinsBalance.ChangeState(false);
						coinsBalance.forceNoTimer = true;
					}
				},
				this.gameObject,
				false
			)
		);

		// The welcome shop gets no product list prefab here; every other shop type gets one.
		if (shopType != MHIAP.ShopType.welcomeShop)
		{
			yield return null;

			//attach shop products
			EventBus.Instance.Publish(new SlotChannel.AttachPrefab("ShopModals", "ShopProductsListViewPrefab", "slot_shop_products_list", null, null, false));
		}

		//shop modal opened event
		EventBus.Instance.Publish(new ShopChannel.ShopModalOpened(this.shopType, transform.parent));

		//set if the user can close this modal
		AfterModalShowIsDone();
	}

	protected virtual void AfterModalShowIsDone()
	{
		this.canClose = true;
	}

	public void AtModalClickOverlay(AtModalClickOverlay e) {
	}

	public void AtModalClickClose(AtModalTouchClose e) {

		// Taps that come before ShowModal has finished, or after hide, exit or FinishModal cleared
		// the flag, are logged and dropped.
		if (!this.canClose)
		{
			Logger.Info("Ignoring touch close");

			return;
		}

		FinishModal(false);

		// The after-close interstitial is skipped for the narrowLoss shop, and for other shops it
		// is shown only when the cross-promo reports a valid one for this placement.
		if ((shopType != MHIAP.ShopType.narrowLoss)
			&& (MHCrossPromo.GetInstance().HasAnyValidInterstitials(MHxPromo.PlacementZone.INTERSTITIAL_AFTER_SHOP_CLOSED)))
		{
			MHCrossPromo.GetInstance().ShowAnyInterstitialType(MHxPromo.PlacementZone.INTERSTITIAL_AFTER_SHOP_CLOSED);
		}

	}

	public void AtModalHide(AtModalHide e) {

		this.canClose = false;
	}

	public void AtModalDetach(AtModalDetach e) {
	}

	public void AtTheGameHasFinished(GameChannel.TheGameHasFinished e)
	{
	}

	/// <summary>
	/// Call this function if the pack received animation just finished.
	/// It is coded this way because some animations are long and
	/// the player can close the window.
	/// </summary>
	private void AtMagicAnimationFinished(ShopChannel.CurrencyAnimationFinished<Currency.Magic> e)
	{
		if (e.closeModal)
		{
			FinishModal(true);
		}
	}

	private void AtCoinsAnimationFinished(ShopChannel.CurrencyAnimationFinished<Currency.Coins> e)
	{
		if (e.closeModal)
		{
			FinishModal(true);
		}
	}

	protected void FinishModal(bool purchased)
	{
		// Listeners are removed last, so after this no later currency animation event reaches this
		// object and calls FinishModal a second time.
		this.myModalView.Finish();

		EventBus.Instance.Publish(new ShopChannel.ShopModalFinished(this.shopType, purchased));

		this.canClose = false;

		EventBus.Instance.RemoveAllListeners(this);
	}

	public void AtModalEnter(AtModalEnter e) {
	}

	public void AtModalExit(AtModalExit e) {

		this.canClose = false;
	}

	public virtual void AtModalInAnimationFinished(AtModalInAnimationFinished e) {

		// These are added only after the in-animation, so a currency animation that finishes
		// earlier does not close the modal.
		EventBus.Instance.AddListener<ShopChannel.CurrencyAnimationFinished<Currency.Magic>>(this, AtMagicAnimationFinished);
		EventBus.Instance.AddListener<ShopChannel.CurrencyAnimationFinished<Currency.Coins>>(this, AtCoinsAnimationFinished);

		StartCoroutine(ShowModal());
	}

	public void AtModalOutAnimationFinished(AtModalOutAnimationFinished e) {
	}
}
