/*
 * Builds a shop's product list from a ShopModel: AttachModel subscribes to purchase end and daily
 * free magic claims, then a coroutine spawns one pooled view per package, one per frame. Daily
 * free magic and coin packages get their own views; every other package gets a product view whose
 * sprite depends on its rank among product views. When a shown package's purchase ends, or daily
 * free magic is claimed, the matching view's position is published so the currency animation
 * starts there. OnDestroy removes the model's and this object's listeners and returns the spawned
 * views to the pool.
 */
using System.Collections;
using System.Collections.Generic;
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.ModalChannel;
using Jalbelio.Currencies;
using MHIAP;
using AlraVex;
using UnityEngine;
using Jalbelio.MHResources;

public class ShopViewModel : MHBehaviour, IShopListVM {

	public Sprite[] shopProductImages;

	protected ShopModel model;

	List<GameObject> packagesGO;
	GameObject dailyFreeGO = null;
	GameObject dailyFreeCoinsGO = null;

	int maxPackages = 5;

	public void AttachModel(ShopModel model)
	{
		this.model = model;

		EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
		EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<Rewards.FreeMagicCooldown>>(this, AtDailyFreeClaimed);

		StartCoroutine(CreateProductViews());
	}

	protected IEnumerator CreateProductViews()
	{
		packagesGO = new List<GameObject>();
		dailyFreeGO = null;
		dailyFreeCoinsGO = null;

		List<CurrencyPackage> packages = model.GetPackages();

		int productViewToHideIndex = -1; // don't hide

		switch (model.GetShopType ())
		{
		case ShopType.zeroMagic:
			// The zero-magic shop allows three packages and every other shop five; the limit only
			// decides whether one view is hidden.
			maxPackages = 3;
			break;
		default:
			maxPackages = 5;
			break;
		}

		// Above the limit one product view is hidden, in both cases the second cheapest: with six
		// packages an ascending list hides index 1, and a descending dolphin list hides index 4,
		// which is 6 - 2. Only one is hidden, so seven packages still show six. The index counts
		// all packages, so if it lands on a daily free package nothing is hidden.
		if (packages.Count > maxPackages)
		{
			if (model.GetUserPayingStatus() == MHIAP.PayingStatus.dolphin)
			{
				productViewToHideIndex = packages.Count - 2;
			}
			else
			{
				productViewToHideIndex = 1;
			}
		}

		// packageSpriteIndex counts only product views while i counts every package, so a daily
		// free entry uses up no sprite.
		int packageSpriteIndex = 0;
		for (int i = 0; i < packages.Count; i++)
		{
			// The magic check compares exact types, while the coin check uses is and also matches
			// subclasses.
			if (packages[i].GetType() == typeof(DailyFreeMagicPackage))
			{
				dailyFreeGO = AddDailyFreeViewForPackage(packages[i] as DailyFreeMagicPackage, i);
			}
			else if (packages[i] is DailyFreeCoinPackage)
			{
				dailyFreeCoinsGO = AddDailyFreeCoinsViewForPackage(packages[i] as DailyFreeCoinPackage, i);
			}
			else
			{
				packagesGO.Add(AddProductViewForPackage(packages[i], i, packageSpriteIndex));

				if (productViewToHideIndex != -1 && i == productViewToHideIndex)
				{
					packagesGO[packagesGO.Count - 1].SetActive(false);
				}

				packageSpriteIndex++;
			}

			yield return null;
		}
	}

	GameObject AddProductViewForPackage(CurrencyPackage package, int packageIndex, int packageSpriteIndex)
	{
		GameObject newProduct = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("ShopModals", "ShopProductPrefab"));
		newProduct.gameObject.transform.SetParent(this.transform);
		GameObjectHelper.ResetLocalPositionScaleRotation(newProduct);

		CurrencyPackageVM viewModel = newProduct.GetComponent<CurrencyPackageVM>();
		viewModel.AttachProductModel(package);

		// Dolphin lists are descending, so sprites are taken from the end: with five sprites and
		// five product views the first, most expensive view gets sprite 4 and the cheapest gets
		// sprite 0, as it would in an ascending list. The array needs at least as many sprites as
		// there are product views.
		if (model.GetUserPayingStatus() == MHIAP.PayingStatus.dolphin)
		{
			viewModel.SetProductImageSprite(shopProductImages[shopProductImages.Length - 1 - packageSpriteIndex]);
		}
		else
		{
			viewModel.SetProductImageSprite(shopProductImages[packageSpriteIndex]);
		}

        // Only the view of the last package in the full list, daily free ones included, hides its
        // separator line.
        viewModel.HideSeparatorLine(packageIndex == model.GetNumberOfPackages() - 1) ;
        viewModel.EnableTagOnProduct(package.GetTags());
		return newProduct;
	}

	GameObject AddDailyFreeViewForPackage(DailyFreeMagicPackage package, int packageIndex)
	{
		GameObject newProduct = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("DailyFreeInShop", "DailyFreePrefab"));
		newProduct.gameObject.transform.SetParent(this.transform);
		GameObjectHelper.ResetLocalPositionScaleRotation(newProduct);

		DailyFreeViewModel viewModel = newProduct.GetComponent<DailyFreeViewModel>();
		viewModel.AttachPackage(package);

        viewModel.HideSeparatorLine(packageIndex == model.GetNumberOfPackages() - 1) ;

		return newProduct;
	}

	/// <summary>
	/// The daily free coins have no store product: their own view shows them.
	/// </summary>
	GameObject AddDailyFreeCoinsViewForPackage(DailyFreeCoinPackage package, int packageIndex)
	{
		GameObject newProduct = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("DailyFreeInShop", "DailyFreeCoinsPrefab"));
		newProduct.transform.SetParent(this.transform);
		GameObjectHelper.ResetLocalPositionScaleRotation(newProduct);

		Rewards.DailyFreeCoinsVM viewModel = newProduct.GetComponent<Rewards.DailyFreeCoinsVM>();
		viewModel.AttachPackage(package);
		viewModel.HideSeparatorLine(packageIndex == model.GetNumberOfPackages() - 1);

		return newProduct;
	}

	#region Events

	void AtPurchaseEnd(IAPChannel.PurchaseEnd e)
	{
		// Only the first product view whose package is the purchased one publishes its position;
		// the daily free views are not in packagesGO and are not searched.
		if (e.result == PurchaseResult.success || e.result == PurchaseResult.notValid)
		{
			foreach (var packageGO in packagesGO)
			{
				if (packageGO != null)
				{
					CurrencyPackageVM pkgVM = packageGO.GetComponent<CurrencyPackageVM>();

					if (pkgVM.GetModel() == e.package)
					{
						SetMagicAnimationPositionForItem(packageGO);

						break;
					}
				}
			}
		}
	}

	void AtDailyFreeClaimed(CurrenciesChannel.RewardWasClaimed<Rewards.FreeMagicCooldown> e)
	{
		// A claim reactivates the view that CreateProductViews hid, then hides the daily free view
		// and starts the magic animation from its position with the daily free flag set.
		foreach (var packageGO in packagesGO)
		{
			if (!packageGO.activeSelf)
			{
				packageGO.SetActive(true);
			}
		}

		if (dailyFreeGO != null)
		{
			dailyFreeGO.SetActive(false);

			Vector3 actualPosition = dailyFreeGO.transform.position;

			EventBus.Instance.Publish(new ShopChannel.CurrencyPackReceived<Currency.Magic>(actualPosition, true));
		}
	}

	void SetMagicAnimationPositionForItem(GameObject item, bool isDailyFree = false)
	{
		Vector3 actualPosition = item.transform.position;

		EventBus.Instance.Publish(new ShopChannel.CurrencyPackReceived<Currency.Magic>(actualPosition, isDailyFree));
	}

	#endregion

	public void RemoveListeners()
	{
		EventBus.Instance.RemoveAllListeners(this);
	}

	void OnDestroy()
	{
		// remove events
		model.RemoveListeners();
		// The model's listeners are removed before model is cleared, since it cannot be reached
		// afterwards.
		RemoveListeners();

		model = null;

		for (int i = 0; i < packagesGO.Count; i++)
		{
			// Views without an IPoolRelease component are left as they are.
			var releaser = packagesGO[i].GetComponent<IPoolRelease>();

			if (releaser != null)
			{
				releaser.ReleaseObject();
			}
		}

		if (dailyFreeGO)
		{
			dailyFreeGO.GetComponent<IPoolRelease>().ReleaseObject();
		}

		if (dailyFreeCoinsGO)
		{
			dailyFreeCoinsGO.GetComponent<IPoolRelease>().ReleaseObject();
		}
	}
}
