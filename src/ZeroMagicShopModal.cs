/*
 * Opens the zero-magic shop: after showing, it allows closing, finds the child ShopViewModel and,
 * once a UserManager arrives, builds a zeroMagic model from its paying status and attaches it.
 */
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.StickyChannel;
using AlraVex;
using MHIAP;

public class ZeroMagicShopModal : ShopModal
{
	ShopViewModel viewModel;
	ShopModel model;

	void InitShop()
	{
		EventBus.Instance.AddListener<ProviderRequestAsync<UserManager> >(this, (ev) =>
		{
			UserManager userManager = ev.instance;

			if (userManager != null)
			{
				this.model = new ShopModel(ShopType.zeroMagic, OfferType.none, userManager.UserPayingStatus);
				this.viewModel.AttachModel(this.model);
			}
		});
	}
	
	public override void AtModalAttach(AtModalAttach e)
	{
		base.AtModalAttach(e);
	}

	protected override void AfterModalShowIsDone ()
	{
		// Setting canClose here has the same effect as the base method.
		canClose = true;
		this.viewModel = this.gameObject.GetComponentInChildren<ShopViewModel>();

		InitShop();
	}
}
