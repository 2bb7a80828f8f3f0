/*
 * Stores the slot, banners, placement zone and callbacks passed to Setup, then attaches the slot.
 * AttachView publishes a SlotChannel.AttachGameObject event carrying slotGO's Insertable and
 * slotName, then runs the CustomAttaches hook. After that, Setup resets slotGO's local transform
 * and applies GameObjectHelper.SetStretched to it. Unlike BaseBannerAttacher, it keeps the
 * caller's banner list as given, builds no banner views and starts no coroutine. Show, Hide and
 * Release only log a warning.
 */
using Jalbelio.Base;
using System.Collections.Generic;
using UnityEngine;
using Jalbelio.MHResources;
using Jalbelio.Events;
using MHxPromo;

namespace CrossPromo
{
    public abstract class AdsBannerAttacher : MHModel, IBannerAttacher
    {
        protected List<Banner> banners;
		protected PlacementZone placementZone;
        protected MHxPromoCallback callbacks;
        protected GameObject parentBannerGO;
        protected GameObject slotGO;
		protected string slotName;

        protected AdsBannerAttacher()
        {
        }

        protected virtual void AttachView()
        {
            EventBus.Instance.Publish<SlotChannel.AttachGameObject>(new SlotChannel.AttachGameObject(slotGO.GetComponent<Insertable>(), slotName));
			CustomAttaches ();
        }

		protected virtual void CustomAttaches()
		{
            
		}

		public virtual void Setup(GameObject parentBannerGO, GameObject slotGO, string slotName, List<Banner> banners, PlacementZone placementZone, MHxPromoCallback callbacks)
        {
			this.parentBannerGO = parentBannerGO;
            this.slotGO = slotGO;
            this.banners = banners;
			this.placementZone = placementZone;
            this.callbacks = callbacks;
			this.slotName = slotName;

            AttachView();

			GameObjectHelper.ResetLocalPositionScaleRotation (this.slotGO, true);
			GameObjectHelper.SetStretched (this.slotGO);
		}

		public virtual void Show()
		{
			Logger.Warn ("Not implemented yet");
		}

		public virtual void Hide()
		{
			Logger.Warn ("Not implemented yet");
		}

		public virtual void Release()
		{
			Logger.Warn ("Not implemented yet");
		}
    }
}
