/*
 * Shows the welcome shop once per user: CanShowWelcomeShop allows it only while a stored flag is
 * unset and the session lifetime value is below 2, and the flag is set when the shop model is
 * built. Once the base modal finishes showing, the child WelcomeShopViewModel is looked up and the
 * shop waits for a UserManager, whose paying status selects the welcome-shop packages.
 */
using AlraVex;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using static Jalbelio.Events.StickyChannel;
using MHIAP;

public class WelcomePackageShop : ShopModal
{
	WelcomeShopViewModel viewModel;
	ShopModel model;
	UserManager userManager;

	private static string alreadyShownWelcomeShopKey = "alreadyShownWelcomeShopKey";
	
	public static bool CanShowWelcomeShop()
	{
		bool alreadyShownWelcomeShop = WasWelcomeShopModalShown();
		
		bool isAbleToShow = false;
		
		if (!alreadyShownWelcomeShop && MHSessionID.GetUserLifetime() < 2)
		{
			isAbleToShow = true;
		}
		
		return isAbleToShow;
	}
	
	
	public static bool WasWelcomeShopModalShown()
	{
		// The flag reads as false when nothing is stored yet.
		return (bool)MHPlayerPrefs.GetPref(PrefType.BOOL, alreadyShownWelcomeShopKey, false);
	}
	
	public static void SetWelcomeShopModalShown(bool wasShown)
	{
		MHPlayerPrefs.SetPref(PrefType.BOOL, alreadyShownWelcomeShopKey, wasShown);
	}

	/// <summary>
	/// The UserManager arrives through the listener; the model is built once it is set, and only
	/// then is the shop marked shown.
	/// </summary>
	void InitShop()
	{
		EventBus.Instance.AddListener<ProviderRequestAsync<UserManager>>(this, (ev) =>
		{
			userManager = ev.instance;

			// A null UserManager builds no model and leaves the flag unset, so CanShowWelcomeShop
			// still treats the shop as not shown.
			if (userManager != null)
			{
				model = new ShopModel(ShopType.welcomeShop, OfferType.none, userManager.UserPayingStatus);
				viewModel.AttachModel(model);
				SetWelcomeShopModalShown(true);
			}
		});
	}

	public override void AtModalAttach(AtModalAttach e)
	{
		base.AtModalAttach(e);
	}
	
	protected override void AfterModalShowIsDone()
	{
		base.AfterModalShowIsDone();
		viewModel = gameObject.GetComponentInChildren<WelcomeShopViewModel>();		

		InitShop();
	}

	void OnDestroy(){
		EventBus.Instance.RemoveAllListeners(this);
	}
}
