/*
 * Builds the Unity UI for cross-promotion banners inside a slot object and wires up their clicks.
 * Setup keeps the MHBanner entries and picks one version of each for the current orientation. It
 * then starts AttachView, which lays down the background color and gradient, a pooled banner
 * group, and for each banner a background image followed by its zones. AttachBackgroundImage sets
 * referenceWidth, referenceHeight and magicRatio, and AttachZones and AttachZoneText read them for
 * the same banner, so a banner's image must be attached before its zones. Release hands pooled
 * children back, and Show and Hide toggle the slot.
 */
using Jalbelio.Base;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalbelio.MHResources;
using Jalbelio.Events;
using MHxPromo;
using UnityEngine.UI;
using System;

namespace CrossPromo
{
    public abstract class BaseBannerAttacher : IBannerAttacher
    {
		protected List<Banner> banners;
		protected List<MHBannerVersion> versions;
		protected PlacementZone placementZone;
		protected MHxPromoCallback callbacks;
		protected GameObject parentBannerGO;
		protected GameObject slotGO;
		protected string slotName;
		/// <summary>
		/// The size, in UI units, that zone bounds and font sizes are converted against. It holds
		/// the last background image's texture size, reduced when that image had to be fitted.
		/// </summary>
		protected float referenceWidth;
		protected float referenceHeight;
		/// <summary>
		/// Scale for interstitial images and zone buttons; 0.8 while the last interstitial image
		/// was too large, else 1.
		/// </summary>
		protected float magicRatio = 1.0f;

		protected BaseBannerAttacher ()
		{
		}

		protected void SetStretched(GameObject gameObject)
		{
			GameObjectHelper.ResetLocalPositionScaleRotation (gameObject, true);
			GameObjectHelper.SetStretched (gameObject);
		}

		/// <summary>
		/// Pins the anchors and pivot to a single point given as percent from the left and from the
		/// top. The top value is flipped because UI anchors count upward from the bottom. For
		/// example, left 25 and top 10 give anchors and pivot (0.25, 0.9). Values are clamped to
		/// 0..100 first, so 150 acts as 100.
		/// </summary>
		protected void SetAnchor(GameObject gameObject, float zoneLeft, float zoneTop)
		{
			RectTransform rect = gameObject.GetComponent<RectTransform> ();
			zoneLeft = Mathf.Clamp (zoneLeft, 0, 100) / 100f;
			zoneTop = 1 - (Mathf.Clamp (zoneTop, 0, 100) / 100f);
			rect.anchorMin = new Vector2 (zoneLeft, zoneTop);
			rect.anchorMax = new Vector2 (zoneLeft, zoneTop);
			rect.pivot = new Vector2 (zoneLeft, zoneTop);
		}

		/// <summary>
		/// The body has no yield before its end, so StartCoroutine runs all of it at once,
		/// including each nested AttachZones, before Setup returns.
		/// </summary>
		protected virtual IEnumerator AttachView ()
		{
			// With no MHBanner entries, only the attach event, CustomAttaches and the slot stretch
			// happen.
			if (banners.Count > 0 && versions.Count > 0) {
				// Color and gradient come from the first version only. They are added to slotGO
				// before the banner group, so as earlier siblings they draw beneath it.
				AttachBackgroundColor (versions [0], banners [0]);
				AttachBackgroundGradient (versions [0], banners [0]);
				// create banner group
				// using pool
				var bannerGroupObject = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerGroup", "Common"));
				MarkPooledObjectAsUsed (bannerGroupObject, banners [0]);
				bannerGroupObject.transform.SetParent (slotGO.transform, false);
				SetStretched (bannerGroupObject);

				GameObject containerBackgroundSize;
				// Banner i pairs with version i. The image goes first because it sets the
				// reference size and magicRatio that this banner's zones then read.
				for ( int i = 0 ; i < banners.Count ; i++ ) {
					var banner = banners [i];
					var version = versions [i];
					
					containerBackgroundSize = AttachBackgroundImage (banner, version, bannerGroupObject);
					MHModel.mono.StartCoroutine(AttachZones (banner, version, containerBackgroundSize));
				}
			}

			// Published after every view is built, so subclass CustomAttaches hooks run with the
			// slot already filled.
			EventBus.Instance.Publish<SlotChannel.AttachGameObject>(new SlotChannel.AttachGameObject(slotGO.GetComponent<Insertable>(), slotName));
			CustomAttaches();

			SetStretched(slotGO);

			yield break;
		}

		public virtual void Setup(GameObject parentBannerGO, GameObject slotGO, string slotName, List<Banner> banners, PlacementZone placementZone, MHxPromoCallback callbacks)
		{
			// Read once, so every kept banner's version is chosen for the same orientation.
			MHBannerVersion.Orientation orientation = BannerManager.GetOrientation();

			this.parentBannerGO = parentBannerGO;
			this.slotGO = slotGO;
			// A new list, so the caller's list is left unchanged by the filtering below.
			this.banners = new List<Banner>();
			this.placementZone = placementZone;
			this.callbacks = callbacks;

			versions = new List<MHBannerVersion>();

			// Only MHBanner entries are kept, each with its version, so banners and versions pair
			// by index.
			foreach (var banner in banners) {
				if (banner is MHBanner) {
					var mhBanner = (MHBanner)banner;
					this.banners.Add (banner);
					versions.Add (mhBanner.GetRandomVersion (orientation));
				}
			}
			this.slotName = slotName;

			MHModel.mono.StartCoroutine(AttachView());
		}

		protected void AttachBackgroundColor(MHBannerVersion version, Banner banner)
		{
			if (slotGO == null) {
				throw new UnityException("BBA: go parent must not be NULL");
			}

			// A non-empty color string that fails to parse still produces a container, colored
			// black.
			if (version.backgroundColor != string.Empty)
			{
				var colorContainer = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerColor", "Common"));
				MarkPooledObjectAsUsed (colorContainer, banner);
				colorContainer.transform.SetParent (slotGO.transform, false);

				Color color;
				colorContainer.GetComponent<Image> ().color = ColorUtility.TryParseHtmlString (version.backgroundColor, out color) ? color : Color.black;

				SetStretched (colorContainer);
			}
		}

		protected void AttachBackgroundGradient (MHBannerVersion version, Banner banner){
			if (slotGO == null) {
				throw new UnityException("BBA: go parent must not be NULL");
			}

			// Both ends must be non-empty; an end that does not parse falls back to black.
			if (version.backgroundGradientStart != string.Empty && version.backgroundGradientEnd != string.Empty)
			{
				var gradientContainer = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerColor", "Common"));
				MarkPooledObjectAsUsed (gradientContainer, banner);
				gradientContainer.transform.SetParent (slotGO.transform, false);

				Color colorStart = ColorUtility.TryParseHtmlString (version.backgroundGradientStart, out colorStart) ? colorStart : Color.black;

				Color colorEnd = ColorUtility.TryParseHtmlString (version.backgroundGradientEnd, out colorEnd) ? colorEnd : Color.black;

				GenerateGradient gradient = new GenerateGradient (colorStart, colorEnd, 4);
				gradientContainer.GetComponent<Image> ().sprite = gradient.GenerateHorizontalGradient ();

				SetStretched (gradientContainer);
			}
		}


		/// <summary>
		/// Spawns the background prefab for the banner type, loads the version image into it, and
		/// returns the object zones are laid out in. For interstitial and mobile sale types that is
		/// an extra layout container; otherwise it is the background itself. Any other type throws.
		/// </summary>
		protected GameObject AttachBackgroundImage (Banner banner, MHBannerVersion version, GameObject parentGroup)
		{
			if (parentGroup == null) {
				throw new UnityException("BBA: parentGroup must not be NULL");
			}

			GameObject backgroundImage = null;
			bool isInterstitialType = banner.type == MHxPromo.Type.INTERSTITIAL || banner.type == MHxPromo.Type.MOBILE_SALE;
			if(isInterstitialType) {
				backgroundImage = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoInterstitialBackground", "Common"));
			} else if (banner.type == MHxPromo.Type.FLOATING_BANNER || banner.type == MHxPromo.Type.TRIPPLE_INTERSTITIAL){
				backgroundImage = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoFloatingBannerBackground", "Common"));
			} else if (banner.type == MHxPromo.Type.BANNER) {
				backgroundImage = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerBackground", "Common"));
			}

			if (backgroundImage == null) {
				throw new UnityException("BBA: backgroundImage must not be NULL");
			}

			MarkPooledObjectAsUsed(backgroundImage, banner);

			GameObject containerForSizeCalculation;
			if(isInterstitialType) {
				containerForSizeCalculation = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoInterstitialBackgroundContainer", "Common"));
				containerForSizeCalculation.transform.SetParent (parentGroup.transform, false);
				backgroundImage.transform.SetParent(containerForSizeCalculation.transform, false);
				MarkPooledObjectAsUsed(containerForSizeCalculation, banner);
			}  else {
				containerForSizeCalculation = backgroundImage;
				backgroundImage.transform.SetParent(parentGroup.transform, false);
			}

			Image image = backgroundImage.GetComponent<Image> ();
			image.sprite = ImageUtil.LoadSpriteFromFile (version.image);

			// The canvas size stays 0 when no parent canvas is found, so any image then counts as
			// too large.
			float canvasWidth = 0;
			float canvasHeight = 0;
			if (parentBannerGO != null) {
				Canvas parentCanvas = parentBannerGO.transform.GetComponentInParent<Canvas> ();
				if (parentCanvas != null) {
					canvasWidth = parentCanvas.GetComponent<RectTransform> ().rect.width;
					canvasHeight = parentCanvas.GetComponent<RectTransform> ().rect.height;
				}
			}
			referenceWidth = image.sprite.texture.width;
			referenceHeight = image.sprite.texture.height;
			bool mustAdjust;
			// Interstitial example: on a 1080 x 1920 canvas, a 1000 x 1400 texture exceeds 972 in
			// width. magicRatio becomes 0.8 and the reference size becomes 800 x 1120, which is
			// also the container's preferred size.
			if (isInterstitialType) {
				mustAdjust = image.sprite.texture.width > canvasWidth * 0.9f || image.sprite.texture.height > canvasHeight * 0.7f;
				magicRatio = 1.0f;
				if (mustAdjust) {
					magicRatio = 0.8f;
					referenceWidth = image.sprite.texture.width * magicRatio;
					referenceHeight = image.sprite.texture.height * magicRatio;
				}
				// Set either way, so a pooled image shrunk for an earlier banner is not kept small.
				backgroundImage.transform.localScale = new Vector3 (magicRatio, magicRatio, magicRatio);
				containerForSizeCalculation.GetComponent<LayoutElement> ().preferredWidth = referenceWidth;
				containerForSizeCalculation.GetComponent<LayoutElement> ().preferredHeight = referenceHeight;
			} else {
				// Other types only fit the width and keep the aspect ratio. A 2000 x 500 texture
				// on a 1080-wide canvas gives a reference size of 1080 x 270.
				mustAdjust = image.sprite.texture.width > canvasWidth;
				if (mustAdjust) {
					referenceWidth = canvasWidth;
					referenceHeight = canvasWidth / ((float)image.sprite.texture.width / image.sprite.texture.height);
				}
			}

			bool hasAppInstalled = HasAppInstalled();

			// The background click has no zone, so it reports ZoneTextPressed.NONE and checks the
			// banner's own bundle id.
			AttachClicks(banner, version, backgroundImage, hasAppInstalled);

            return containerForSizeCalculation;
		}

		/// <summary>
		/// Fills a positioned zone object according to the zone type: a ribbon, a button with text,
		/// a close button, or a normal or new-package zone with an optional image. Other types are
		/// left as an empty zone.
		/// </summary>
		private void AttachZoneObjects (Banner banner, MHBannerVersion version, MHBannerVersionZone zone, GameObject zoneObject)
		{		
			bool hasAppInstalled = HasAppInstalled(zone);

			// The ribbon is instantiated rather than taken from the pool, and gets no click
			// handler.
			if (zone.type == MHBannerVersionZone.Type.RIBBON) {

				RibbonViewModel.Backgrounds bg = RibbonViewModel.Backgrounds.CrossPromo;

				var go = MonoBehaviour.Instantiate(ResourceLoader.LoadPrefab("TopRibbon", "Ribbon"));
				go.transform.SetParent(zoneObject.transform, false);
				GameObjectHelper.ResetLocalPositionScaleRotation(go);

				var viewModel = go.GetComponent<RibbonViewModel> ();
				viewModel.Init (zone.text, bg);
			}
			else if (zone.type == MHBannerVersionZone.Type.BUTTON) {
				var buttonObject = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerButton"));
				MarkPooledObjectAsUsed(buttonObject, banner);

				buttonObject.transform.SetParent(zoneObject.transform, false);
				SetStretched(buttonObject);

				AttachZoneText(zone, buttonObject, hasAppInstalled, banner);
				AttachClicks(banner, version, buttonObject, hasAppInstalled, zone);
			}
			else if (zone.type == MHBannerVersionZone.Type.CLOSE_BUTTON) {
				var closeButtonObject = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerCloseButton"));
				MarkPooledObjectAsUsed(closeButtonObject, banner);

				// The close button goes on slotGO, not inside the zone, and is anchored by the
				// zone's left and top percentages relative to the slot.
				closeButtonObject.transform.SetParent(slotGO.transform, false);
				SetAnchor(closeButtonObject, zone.bounds.left, zone.bounds.top);

				AttachClicks(banner, version, closeButtonObject, hasAppInstalled, zone);
			} 
			else if(zone.type == MHBannerVersionZone.Type.NORMAL || zone.type == MHBannerVersionZone.Type.NEW_PACKAGE) {
				bool showInnerImage = false;
				// The image is used only when it is both downloaded and named. Otherwise, text and
				// click go straight onto the zone object.
				if (zone.downloaded_normal && zone.image_normal != string.Empty) {
					showInnerImage = true;
				} 

				if (showInnerImage) {
					var zoneSizeContainer = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerButton"));
					MarkPooledObjectAsUsed (zoneSizeContainer, banner);

					zoneSizeContainer.transform.SetParent (zoneObject.transform, false);

					var button = zoneSizeContainer.GetComponent<Button>();
					var buttonImage = zoneSizeContainer.GetComponent<Image>();

					buttonImage.sprite = ImageUtil.LoadSpriteFromFile (zone.image_normal);
					buttonImage.SetNativeSize();

					// A sprite without a border is switched to Simple drawing.
					if (!buttonImage.hasBorder) {
						buttonImage.type = Image.Type.Simple;
					}

					button.targetGraphic = buttonImage;
					SetStretched(zoneSizeContainer);

					// define the pressed sprite, if there is any
					if (zone.downloaded_pressed && zone.image_pressed != string.Empty) {
						SpriteState spriteState = new SpriteState();
						spriteState.pressedSprite = ImageUtil.LoadSpriteFromFile (zone.image_pressed);
						button.spriteState = spriteState;
					} else {
						button.spriteState = new SpriteState();
					}

					// scale it like the background
					zoneSizeContainer.transform.localScale = new Vector3 (magicRatio, magicRatio, magicRatio);

					AttachZoneText (zone, zoneSizeContainer, hasAppInstalled, banner);
					AttachClicks (banner, version, zoneSizeContainer, hasAppInstalled, zone);

				} else {
					AttachZoneText (zone, zoneObject, hasAppInstalled, banner);
					AttachClicks (banner, version, zoneObject, hasAppInstalled, zone);
				}
			}
		}

		/// <summary>
		/// Adds a handler only when there is no zone or the zone is clickable. Mobile sale banners
		/// take the sale handler even on close-button zones. Each call adds a new component.
		/// </summary>
		protected void AttachClicks (Banner banner, MHBannerVersion version, GameObject zoneObject, bool hasAppInstalled, MHBannerVersionZone zone = null)
		{
			if (zone == null || (zone != null && zone.clickable)) {
				XPromoClickHandler clickHandler;

				if(banner.type == MHxPromo.Type.MOBILE_SALE){
					clickHandler = zoneObject.AddComponent<SaleClickHandler>();
				} else if(zone != null && zone.type == MHBannerVersionZone.Type.CLOSE_BUTTON) {
					clickHandler = zoneObject.AddComponent<XPromoCloseButtonClickHandler>();
				} else {
					clickHandler = zoneObject.AddComponent<XPromoClickHandler>();
				}

				clickHandler.callbacks = callbacks;
				clickHandler.banner = banner;
				clickHandler.version = version;
				clickHandler.zone = zone;
				clickHandler.placementZone = placementZone;
				if(zone == null) {
					clickHandler.zoneTextPressed = ZoneTextPressed.NONE;
				} else {
					// FIRST_TEXT when the shown text equals zone.text, otherwise SECOND_TEXT. With
					// the app installed and zone.text "Open", the result is FIRST_TEXT.
					clickHandler.zoneTextPressed = GetTextToUse(zone, hasAppInstalled) == zone.text ? ZoneTextPressed.FIRST_TEXT : ZoneTextPressed.SECOND_TEXT;
				}
				clickHandler.hasAppInstalled = hasAppInstalled;
			}
		}

		/// <summary>
		/// The useFirstText argument receives the install state and is passed to GetTextToUse. A
		/// null or empty result adds no text object.
		/// </summary>
		private void AttachZoneText (MHBannerVersionZone zone, GameObject zoneObject, bool useFirstText = false, Banner banner = null)
		{			
			string textToUse = GetTextToUse (zone, useFirstText);

			if (textToUse != null && textToUse != string.Empty) {
				var textObject = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerText"));
				MarkPooledObjectAsUsed(textObject, banner);
				textObject.transform.SetParent(zoneObject.transform, false);
				SetStretched(textObject);

				Text text = textObject.GetComponent<Text>();
				text.text = textToUse;

				Color color;
				text.color = ColorUtility.TryParseHtmlString(zone.color, out color) ? color : Color.black;
				// Size comes from zone.fontSize converted against referenceHeight. Best fit may
				// shrink the text to 80% but not below 20; a size of 40 allows 32 to 40.
				text.fontSize = (int)XPromoUtils.ConvertPercentToValue (zone.fontSize, referenceHeight);
				text.resizeTextForBestFit = true;
				text.resizeTextMinSize = Mathf.Max(20, Mathf.RoundToInt(text.fontSize * 0.8f));
				text.resizeTextMaxSize = text.fontSize;
			}
		}

		protected IEnumerator AttachZones (Banner banner, MHBannerVersion version, GameObject parentObject)
		{		
			if (parentObject == null) {
				throw new UnityException("BBA: parentObject must not be NULL");
			}
			var renderZones = version.zones;

			for ( int i = 0 ; i < renderZones.Count ; i++ ) {

				var zone = renderZones[i];
				
				var zoneObject = PoolManager.SpawnObject (ResourceLoader.LoadPrefab ("XpromoModalsAndBanners", "XPromoBannerZone", "Common"));
				MarkPooledObjectAsUsed (zoneObject, banner);
				// The world position is kept here, but the size and position are overwritten just
				// below.
				zoneObject.transform.SetParent (parentObject.transform, true);
				RectTransform rectTransform = zoneObject.GetComponent<RectTransform> ();
				if (zone.type != MHBannerVersionZone.Type.CLOSE_BUTTON) {
					float zoneWidth = XPromoUtils.ConvertPercentToValue (zone.bounds.width, referenceWidth);
					float zoneHeight = XPromoUtils.ConvertPercentToValue (zone.bounds.height, referenceHeight);
					float zoneLeft = XPromoUtils.ConvertPercentToValue (zone.bounds.left, referenceWidth);
					float zoneTop = XPromoUtils.ConvertPercentToValue (zone.bounds.top, referenceHeight);
					rectTransform.sizeDelta = new Vector2 (zoneWidth, zoneHeight);
					// Y is negated because top is measured downward, while UI y grows upward.
					rectTransform.anchoredPosition = new Vector2 (zoneLeft, -zoneTop);
				}
				else {
					// Close-button zones get only a size here; their position comes from the
					// SetAnchor percentages.
					float zoneWidth = XPromoUtils.ConvertPercentToValue (zone.bounds.width, referenceWidth);
					float zoneHeight = XPromoUtils.ConvertPercentToValue (zone.bounds.height, referenceHeight);
					rectTransform.sizeDelta = new Vector2 (zoneWidth, zoneHeight);
					SetAnchor(zoneObject, zone.bounds.left, zone.bounds.top);
				}
				
				AttachZoneObjects (banner, version, zone, zoneObject);
			}

			yield break;
		}

		protected virtual void CustomAttaches()
		{

		}

		/// <summary>
		/// Prefers text when installed and other_text when not, falling back to the other one if
		/// empty. Installed with an empty text and other_text "Install" gives "Install".
		/// </summary>
		private string GetTextToUse(MHBannerVersionZone zone, bool hasAppInstalled){
			string textToUse = hasAppInstalled ? zone.text : zone.other_text;

			if (textToUse == null || textToUse == string.Empty) {
				textToUse = hasAppInstalled ? zone.other_text : zone.text;
			}

			return textToUse;
		}

		/// <summary>
		/// Reads banners[0], so it needs at least one banner. Mobile sale returns false, and so
		/// does a missing bundle id, without querying the device. A zone's bundle id is used when a
		/// zone is given.
		/// </summary>
		protected bool HasAppInstalled(MHBannerVersionZone zone = null){
			bool hasAppInstallled = false;

			if (banners[0].type == MHxPromo.Type.MOBILE_SALE) {
				return false;
			}

			if (zone == null) {
				if (banners [0].bundle_id != null && banners [0].bundle_id != string.Empty) {
					hasAppInstallled = CheckApplicationOnDevice ();
				} 
			} else {
				if (zone.bundle_id != null && zone.bundle_id != string.Empty) {
					hasAppInstallled = CheckApplicationOnDevice (zone);
				} 
			}

			return hasAppInstallled;
		}

		/// <summary>
		/// Asks Android's PackageManager for a launch intent. A null intent or any exception gives
		/// false. The using declarations dispose the Java objects at the end of the method.
		/// </summary>
		private bool CheckApplicationOnDevice(MHBannerVersionZone zone = null){
			bool hasAppInstalled;
			if (banners [0].type == MHxPromo.Type.MOBILE_SALE) {
				return false;
			}

			using AndroidJavaClass up = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			using AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject> ("currentActivity");
			using AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject> ("getPackageManager");
			AndroidJavaObject intent = null;
			
			try {
				if (zone == null) {
					intent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", banners[0].bundle_id);
				} else {
					intent = packageManager.Call<AndroidJavaObject> ("getLaunchIntentForPackage", zone.bundle_id);
				}
				hasAppInstalled = intent != null;
				if (intent != null) {
					intent.Dispose ();
				}
			} catch (Exception){
				hasAppInstalled = false;
			}

			return hasAppInstalled;
		}

		/// <summary>
		/// Activates the spawned object and, when it carries XpromoModalPooledResource, records the
		/// banner on it.
		/// </summary>
		private void MarkPooledObjectAsUsed (GameObject go, Banner banner)
		{
			go.SetActive(true);
			var pooledGo = go.GetComponent<XpromoModalPooledResource> ();

			if (pooledGo != null) {
				pooledGo.SetUsed (banner);
			}
		}

		/// <summary>
		/// Show and Hide only change slotGO's active state; pooled children stay attached until
		/// Release.
		/// </summary>
		public void Show()
		{
			slotGO.gameObject.SetActive (true);
		}

		public void Hide()
		{
			slotGO.gameObject.SetActive (false);
		}

		public void Release()
		{
			// Returns only children marked with the pooled component, inactive ones too (a hidden
			// slot); items without it stay.
			var pooledGo = slotGO.GetComponentsInChildren<XpromoModalPooledResource> (true);
			if (pooledGo != null) {
				foreach (var p in pooledGo) {
					p.ReleaseObject();
				}
			}
		}
    }
}
