/*
 * Shows a single welcome package with a buy button and a decline button. AttachModel fills the
 * view from the model's packages, then listens for purchase end and for the shop modal finishing.
 * The buy button stays disabled behind a loading indicator until the package status request
 * answers. A purchase starts at most once, and only a purchase end other than success or not valid
 * allows another.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using Jalbelio.Modals;
using Jalbelio.Currencies;
using MHIAP;
using UnityEngine;
using Jalbelio.MHResources;
using UnityEngine.UI;
using UnityEngine.Events;

public class WelcomeShopViewModel : MonoBehaviour {
	public ShopModel shopModel;

	CurrencyPackage currencyPackageModel;
	bool alreadyPurchased;
	bool stillLoading = true;

	public void AttachModel(ShopModel model)
	{
		this.shopModel = model;

		CreateProductView();

		EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
		EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, AtModalFinished);
			}

	void CreateProductView()
	{
		foreach (var package in shopModel.GetPackages())
		{ 
			AddProductViewForPackage(package);
		}
	}

	void AddProductViewForPackage(CurrencyPackage package)
	{
		// Each package overwrites currencyPackageModel, so with several packages the last one in
		// the model's order is shown and bought.
		currencyPackageModel = package;

		Update_UI_ProductInfo();

		ShouldBeLoading(true);

		// The callback ends loading, which also refreshes the price text once the package status
		// has been received.
		EventBus.Instance.Publish(new IAPChannel.PackagesStatus(this, () =>
		{
			ShouldBeLoading(false);
		}));

		Button buyButton = transform.Find("BuyBtn").GetComponent<Button>();
		buyButton.onClick.AddListener(BuyProduct);

		Button missOutButton = transform.Find("MissOutBtn").GetComponent<Button>();
		missOutButton.onClick.AddListener(MissOut);
	}

	public void ShouldBeLoading(bool isLoading)
	{
		stillLoading = isLoading;
		transform.Find("BuyBtn/Loading").gameObject.SetActive(isLoading);
		transform.Find("BuyBtn").GetComponent<Button>().enabled = !isLoading;
		transform.Find("BuyBtn/Text").gameObject.SetActive(!isLoading);

		if (!isLoading)
		{
			Update_UI_ProductInfo();
		}
	}

	void Update_UI_ProductInfo()
	{
		Text productPriceText = transform.Find("BuyBtn/Price").GetComponent<Text>();
		productPriceText.text = currencyPackageModel.displayPrice;

		Text magicBonus = transform.Find("WelcomePackageImage/MagicPackage/MagicQty").GetComponent<Text>();
		magicBonus.text = currencyPackageModel.GetProduct<MagicProduct>().GetQuantity().ToString();
	}

	public void BuyProduct()
	{
		if (stillLoading) {
			return;
		}

		if (alreadyPurchased)
		{
			return;
		}

		alreadyPurchased = true;
		EventBus.Instance.Publish(new IAPChannel.PurchaseStart(currencyPackageModel));
	}

	private void MissOut()
	{
		// Declining publishes the magic animation finished event that ShopModal listens to;
		// whether the modal closes depends on that event's closeModal value.
		EventBus.Instance.Publish(new ShopChannel.CurrencyAnimationFinished<Currency.Magic>());
	}

	#region Events

	void AtPurchaseEnd(IAPChannel.PurchaseEnd e)
	{
		GameObject item = transform.Find("WelcomePackageImage/MagicPackage").gameObject;
		
		// On success or not valid for this package alreadyPurchased stays true, so it cannot be
		// bought again; any other result clears it to allow another try.
		if (e.result == PurchaseResult.success || e.result == PurchaseResult.notValid) 
		{
			if (item != null && currencyPackageModel == e.package) 
			{
				SetMagicAnimationPositionForItem(item);
				// the purchase was made or the package is not valid anymore (refunded, fulfilled or not bought)
				// can't buy anymore
				return;
			}     
		}
		else
		{
			alreadyPurchased = false;
		}

	}

	void SetMagicAnimationPositionForItem(GameObject item)
	{
		Vector3 actualPosition = item.transform.position;

		EventBus.Instance.Publish(new ShopChannel.CurrencyPackReceived<Currency.Magic>(actualPosition));
	}

	void AtModalFinished(ShopChannel.ShopModalFinished e)
	{
		// remove events
		RemoveListeners();
	}

	void RemoveListeners()
	{
		EventBus.Instance.RemoveAllListeners(this);
	}

	#endregion

	void OnDestroy()
	{
		// remove events
		if (shopModel != null)
		{
			shopModel.RemoveListeners();
		}
		RemoveListeners();
	}
}
