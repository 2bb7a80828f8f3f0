/*
 * Drives one pooled shop row for a currency package. Init finds the row's child widgets once and
 * subscribes to purchase start and end events. AttachProductModel binds a package and shows a
 * loading state until the IAP layer answers a package status request, and ReleaseObject undoes
 * that binding before returning the object to the pool. The buy button and the clickable area both
 * lead into BuyProduct. BuyProduct refuses clicks while the row is loading or while a purchase
 * lock is held, and otherwise fires a throttled purchase start. The lock is a string that stays
 * non-empty between a PurchaseStart and the next PurchaseEnd.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalbelio;
using MHIAP;
using Jalbelio.Events;
using Jalbelio.Base;
using System;
using System.Collections.Generic;
using Jalbelio.MHResources;
namespace AlraVex
{
    public class CurrencyPackageVM : MHBehaviour, IPoolRelease
    {
        CurrencyPackage package;

        /// <summary>
        /// Built on the first accepted click and then reused, so repeated clicks pass through the
        /// same throttle; ReleaseObject sets it back to null.
        /// </summary>
        ThrottleCallback callback;

        Button buyButton;
        Button clickableArea;
        Image packImage;
        RawImage packImageTexture;
        GameObject packSeperator;
        GameObject buttonLoading;
        GameObject buttonBuyText;
        Text priceText;
        Text quantityText;
        GameObject bestValueTagGO;
        RawImage tagRawImage;
        Text bestValueTagText;

        bool initialized = false;
        /// <summary>
        /// Starts true, so BuyProduct ignores any click made before the package status callback has
        /// run.
        /// </summary>
        bool stillLoading = true;
        /// <summary>
        /// A non-empty value means a purchase is in flight. Empty is the only unlocked state, and
        /// BuyProduct tests it by length.
        /// </summary>
        string clickLock = string.Empty;

        public void Init()
        {

            // This guard lets AttachProductModel and ReleaseObject both call Init without
            // repeating the widget lookups or adding duplicate bus listeners.
            if (initialized)
            {
                return;
            }
            initialized = true;
            // Each lookup depends on the prefab's exact child names. If a child is missing,
            // transform.Find returns null and the chained call throws.
            buyButton = transform.Find("Button").GetComponent<Button>();
            clickableArea = transform.Find("ClickableArea").GetComponent<Button>();
            packImage = transform.Find("PackImage").GetComponent<Image>();
            // Both an Image and a RawImage are read from PackImage, one for each
            // SetProductImageSprite overload.
            packImageTexture = transform.Find("PackImage").GetComponent<RawImage>();
            packSeperator = transform.Find("PackSeparator").gameObject;
            buttonLoading = transform.Find("Button/Loading").gameObject;
            buttonBuyText = transform.Find("Button/BuyText").gameObject;
            priceText = transform.Find("Price").GetComponent<Text>();
            quantityText = transform.Find("TextQuantity").GetComponent<Text>();
            bestValueTagGO = transform.Find("TagBestValue").gameObject;
            tagRawImage = bestValueTagGO.GetComponent<RawImage>();
            bestValueTagText = bestValueTagGO.transform.Find("TagText").GetComponent<Text>();

            // These handlers receive purchase events for any package, not only this row's, so a
            // purchase started from another row also locks this one.
            EventBus.Instance.AddListener<IAPChannel.PurchaseStart>(this, AtPurchaseStart);
            EventBus.Instance.AddListener<IAPChannel.PurchaseEnd>(this, AtPurchaseEnd);
        }

        // ----------------------------------
        // PUBLIC METHODS
        // ----------------------------------

        public void AttachProductModel(CurrencyPackage product)
        {
            Init();

            package = product;
            // Draws price and quantity now; ShouldBeLoading(false) draws them again when the
            // status callback runs.
            Update_UI_ProductInfo();
            ShouldBeLoading(true);

            // The callback ends the loading state. Until the IAP layer invokes it, the buy button
            // stays disabled and stillLoading stays true.
            EventBus.Instance.Publish<IAPChannel.PackagesStatus>(new IAPChannel.PackagesStatus(this, delegate()
                {
                    ShouldBeLoading(false);
                }));

            // Every call adds another listener and only ReleaseObject clears them. A row must
            // therefore be released before it is attached to another package, or a single click
            // would call BuyProduct more than once.
            buyButton.onClick.AddListener(BuyProduct);
            clickableArea.onClick.AddListener(ClickArea);
        }

        public CurrencyPackage GetModel()
        {
            return package;
        }

        public void SetProductImageSprite(Sprite img)
        {
            packImage.sprite = img;
            packImage.SetNativeSize();
        }

        public void SetProductImageSprite(Texture img)
        {
            packImageTexture.texture = img;
            packImageTexture.SetNativeSize();
        }

        public void HideSeparatorLine(bool isLast)
        {
            packSeperator.SetActive(!isLast);
        }

        public void SetCustomSeparatorImage (Texture image)
        {
            packSeperator.GetComponent<RawImage>().texture = image;
        }

        public void ShouldBeLoading(bool isLoading)
        {

            // Unity's overloaded equality reports a destroyed object as null. A status callback
            // that arrives after the row was destroyed therefore returns here instead of touching
            // destroyed widgets.
            if (this == null)
            {
                return;
            }

            stillLoading = isLoading;

            buttonLoading.SetActive(isLoading);

            // Only the Button component is disabled, so the row stays visible. clickableArea stays
            // enabled, and BuyProduct's stillLoading check is what covers it.
            buyButton.enabled = !isLoading;
            buttonBuyText.SetActive(!isLoading);

            if (!isLoading)
            {
                Update_UI_ProductInfo();
            }
        }

        public void EnableTagOnProduct(ICollection<CurrencyPackage.TagType> types)
        {
            if (types == null || types.Count == 0)
            {
                return;
            }

            // There is only one tag object, so each call overwrites the one before it. For
            // example, [BestValue, MostPopular] ends up showing the MostPopular texture and text.
            foreach (var t in types)
            {
                EnableTagOnProduct(t);
            }
        }

        public void EnableTagOnProduct(CurrencyPackage.TagType type)
        {
			switch (type)
			{
				case CurrencyPackage.TagType.BestValue:
					tagRawImage.texture = ResourceLoader.GetSkinAsset<Texture>(new FeatureSkinElementSlugs("ShopModals", "TagBestValue"));
					bestValueTagText.text = Language.Get("BEST_VALUE");
					break;
				case CurrencyPackage.TagType.MostPopular:
					tagRawImage.texture = ResourceLoader.GetSkinAsset<Texture>(new FeatureSkinElementSlugs("ShopModals", "TagMostPopular"));
					bestValueTagText.text = Language.Get("MOST_POPULAR");
					break;
				// An unknown type logs an error but still reaches the SetActive below, which
				// leaves the tag's previous texture and text showing.
				default:
					Debug.LogError("EnableTagOnProduct doesn't know how to handle "+type);
					break;
			}

			bestValueTagGO.SetActive(true);
        }


        // ----------------------------------
        // PRIVATE METHODS
        // ----------------------------------

        void Update_UI_ProductInfo()
        {
            try
            {
                // The price is set before the product check. A package without a product still
                // shows its price, while the quantity keeps its old text.
                priceText.text = package.displayPrice;
                
                IAPProduct product = package.GetFirstProduct();
                if (product == null)
                {
                    throw new UnityException("Package " + package.ToString() + " does not have a product.");
                }

                quantityText.text = product.GetQuantity().ToString();
            }
            catch(Exception e)
            {
                // The exception is logged and not rethrown, so the caller (AttachProductModel or
                // ShouldBeLoading) carries on.
                Debug.LogException(e);
            }
        }

        public void ClickArea()
        {
            BuyProduct();
        }

        public void BuyProduct()
        {
            this.Log("buy product -> stillLoading : " + stillLoading);
            if (stillLoading)
            {
                return;
            }

            // This check comes after stillLoading, so a row that is still loading returns without
            // writing this info log.
            if (clickLock.Length > 0)
            {
                Logger.Info("Ignore click on buy - because we have lock " + clickLock);
                return;
            }

            if (callback == null)
            {
                // The delegate reads the package field when it fires, not when it is built.
                callback = new ThrottleCallback(delegate
                    {
                        EventBus.Instance.Publish<IAPChannel.PurchaseStart>(new IAPChannel.PurchaseStart(package));
                    }, "BuyProduct");
                callback.throttleTime = 1f;
            }

            callback.Trigger();
        }

        protected void AtPurchaseStart(IAPChannel.PurchaseStart e)
        {
            // Any PurchaseStart sets the lock, including one published by another row.
            clickLock = "PurchaseStart " + e.package.ToString();
        }

        protected void AtPurchaseEnd(IAPChannel.PurchaseEnd e)
        {
            clickLock = string.Empty;
        }

        public void ReleaseObject()
        {
            // Init runs first so that a row released before it was ever attached still has widget
            // references to reset.
            Init();

            // Puts the widgets back in the state ShouldBeLoading(false) produces: spinner off,
            // button enabled, label on. The tag is also hidden.
            stillLoading = false;
            package = null;
            callback = null;
            buyButton.onClick.RemoveAllListeners();

            clickableArea.onClick.RemoveAllListeners();
            bestValueTagGO.SetActive(false);
            buttonLoading.SetActive(false);
            buyButton.enabled = true;
            buttonBuyText.SetActive(true);
            clickLock = string.Empty;

            // Drops the purchase listeners added in Init before the object goes back to the pool.
            EventBus.Instance.RemoveAllListeners(this);
            PoolManager.ReleaseObject(gameObject);
        }
    }
}
