/*
 * Moves this object into a shop modal while a shop of the matching type is open, and puts it back
 * when that shop finishes. On open it stores its parent, local scale and world rotation, reparents
 * under the modal's parent and fires OnMoveToShop. On close it restores those three values and
 * fires OnMoveBack. The listeners come from the behaviour's own event bus and are removed on
 * destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalbelio.Events;
using Jalbelio.Base;
using Jalbelio;

namespace AlraVex
{
	public class MoveMyselfInShop : MHBehaviour
	{
		public MHIAP.ShopType shopType;

		protected Transform originalParent;
		protected Vector3 originalScale;
		protected Quaternion originalRotation;

		public UnityEngine.Events.UnityEvent OnMoveToShop = new UnityEngine.Events.UnityEvent();
		public UnityEngine.Events.UnityEvent OnMoveBack = new UnityEngine.Events.UnityEvent();

		private void Start()
		{
			base.Start();
			eventBus.AddListener<ShopChannel.ShopModalOpened>(this, AtShopOpened);
			eventBus.AddListener<ShopChannel.ShopModalFinished>(this, AtShopClosed);
		}

		protected void AtShopOpened(ShopChannel.ShopModalOpened e)
		{
			if (e.shopType == shopType)
			{
				if(gameObject == null)
				{
					Debug.LogError("MoveMyselfInShop me GO is null");
				}

				if(e.modalParent.gameObject == null)
				{
					Debug.LogError("MoveMyselfInShop e.modalParent GO is null");
				}

				Log("MoveMyselfInShop ", this.gameObject.name + " move to " + e.modalParent.gameObject.name);
				this.originalParent = this.transform.parent;
				this.originalScale = this.transform.localScale;
				this.originalRotation = this.transform.rotation;
				// SetParent keeps the world position by default, so the object stays where it was
				// on screen.
				this.transform.SetParent(e.modalParent);
				OnMoveToShop.Invoke();
			}
		}

		protected void AtShopClosed(ShopChannel.ShopModalFinished e)
		{
			if (e.shopType == shopType)
			{
				Log("MoveMyselfInShop ", this.gameObject.name + " move back");
				// If a close arrives without a matching open, originalParent is still null and the
				// object moves to the scene root.
				this.transform.SetParent(this.originalParent);
				this.transform.localScale = this.originalScale;
				this.transform.rotation = this.originalRotation;
				OnMoveBack.Invoke();
			}
		}

		private void OnDestroy()
		{
			eventBus.RemoveAllListeners(this);
		}
	}
}
