/*
 * Moves this object by addLocalOffset whenever something is attached to the slot named
 * watchSlotLabel. If searchRetroactive is set, it also moves once at startup when that slot
 * already holds a child.
 */
using UnityEngine;
using Jalbelio.Base;
using Jalbelio.Events;

public class ChangePositionAfterAttach : MHBehaviour {

	
	public string watchSlotLabel;
	public Vector3 addLocalOffset;
	protected Vector3 originalLocalPosition;

	public bool searchRetroactive = true;

	void Start () {
		base.Start();
		originalLocalPosition = transform.localPosition;
		eventBus.AddListener<SlotChannel.AfterAttach>(this, AtSlotAttach);
		if (searchRetroactive) {
			// apply the offset if the slot already has something in it
			eventBus.AddListener<StickyChannel.ProviderRequestAsync<SlotManager>>(this, (e) => {
				var slotManager = e.instance;
				var slotObject = slotManager.FindSlotByName(watchSlotLabel);
				// Any child under the slot transform counts as the slot being occupied.
				if(slotObject != null && slotObject.transform.childCount > 0) {
					ApplyOffset();
				}
			});
		}

	}

	void AtSlotAttach(SlotChannel.AfterAttach ev) {
		if(ev.parentSlotName != watchSlotLabel) {
			return;
		}
		ApplyOffset();
	}
	protected void ApplyOffset() {
		Log("Change my position with " + addLocalOffset.ToString() + " " + gameObject.name);
		// The offset is added, not set, so two attaches to the watched slot move the object twice:
		// with offset (0,1,0), a start at y=2 ends at y=4.
		transform.localPosition += addLocalOffset;
	}

	public void Revert() {
		// Subtracts the offset once, which undoes a single ApplyOffset.
		transform.localPosition -= addLocalOffset;
		Log("Revert my position with " + addLocalOffset.ToString() + " " + gameObject.name);
	}

	void OnDestroy() {
		// remove every listener registered by this object.
		eventBus.RemoveAllListeners(this);
	}
}
