using UnityEngine;
using UnityEngine.EventSystems;
using Jalbelio.Base;

/// <summary>
/// Turns pointer events into touch and drag callbacks. With the default threshold of 0.2, a drag
/// begun at time 5.0 and ended unaccepted by 5.2 is passed on as a touch.
/// </summary>
public class SmarterDragAndTouch : MHBehaviour, IPointerClickHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{

	private float dragAsTouchTime;
	public float dragTimeThreshold = 0.2f;

	// flag that you are in drag mode to filter out bad OnPointerClick calls.
	public bool isInDrag { get; private set; }

	public  void OnPointerClick (PointerEventData e)
	{
		MHPointerEventData ev = new MHPointerEventData (e);

		// ignore clicks that arrive while dragging.
		if (isInDrag) {
			return;
		}


		if (CanTouch ()) {
			Log ("SmarterDrag", "Direct touch");
			// immediate touch, no drag involved.
			AtTouch (ev);
		}
	}

	
	public void OnBeginDrag (PointerEventData e)
	{

		// sometimes when you drag around you get endDrag and beginDrag calls every frame for a single finger drag.
		MHPointerEventData ev = new MHPointerEventData (e);

		if (!CanDrag()) {
			return;
		}


		if (IsInWaitingDrag ()) {
			// ignore it this has been found to be an endDrag followed by a beginDrag on the same finger.
			return;
		}

		// There is a multi-finger OnBeginDrag.
		if (isInDrag) {
			// discontinue the "beginDrag" to emulate single touch and drag.
			// A second finger's begin ends the current drag and is itself dropped. isInDrag is
			// cleared before AtEndDrag, as in OnEndDrag, so no later drag call reaches the ended drag.
			isInDrag = false;
			AtEndDrag (new MHPointerEventData (new PointerEventData (EventSystem.current)));
			return;
		}

		// make it possible that we can reclassify this as a touch if the drag is small.
		dragAsTouchTime = Time.time + dragTimeThreshold;

		// this is the standard way of telling the rest of the system that the drag has begun 
		AtBeginDrag (ev);


		isInDrag = true;
	}


	public void OnEndDrag (PointerEventData e)
	{

		MHPointerEventData ev = new MHPointerEventData (e);
		if (!CanDrag()) {
			// Cleared even when dragging is refused, so later clicks are not swallowed by the
			// isInDrag check.
			isInDrag = false;
			return;
		}
	

		bool endDragWasAccepted=false;

		if (isInDrag) {
			Log("SmarterDrag", "AtEndDrag");
			// Cleared before AtEndDrag, so the subclass already sees the drag as over.
			isInDrag = false;
			endDragWasAccepted = AtEndDrag (ev);
		}
		
		// a drag that was not accepted and ended within the threshold time is treated as a touch.
		if (!endDragWasAccepted && IsInWaitingDrag()) {
			if(CanTouch()) {
				Log("SmarterDrag", "Treat OnEndDrag as a click too");
				AtTouch (ev);
			} else {
				Logger.Warn("Try to touch as small drag but CanTouch is false");
			}
			return;
		}
	}

	public void OnDrag (PointerEventData e)
	{
		MHPointerEventData ev = new MHPointerEventData (e);
		if (!CanDrag()) {
			return;
		}



		if (isInDrag) {
			AtDrag (ev);
		}
	}

	bool IsInWaitingDrag() {
		// Inclusive, so an end exactly at the threshold time still counts as a touch candidate.
		return (Time.time <= dragAsTouchTime);
	}

	protected virtual bool CanDrag() {
		return true;
	}
	protected virtual bool CanTouch() {
		return true;
	}

	protected virtual void AtTouch(MHPointerEventData e) {
		Logger.Warn(GetType().Name + " does not implement SmarterDragAndTouch.AtTouch");
	}
	protected virtual void AtBeginDrag(MHPointerEventData e) {
		Logger.Warn(GetType().Name + " does not implement SmarterDragAndTouch.AtBeginDrag");
	}
	protected virtual void AtDrag(MHPointerEventData e) {
		Logger.Warn(GetType().Name + " does not implement SmarterDragAndTouch.AtDrag");
	}
	/// <summary>
	/// Returning true means the drop was handled and stops the touch fallback.
	/// </summary>
	protected virtual bool AtEndDrag(MHPointerEventData e) {
		Logger.Warn(GetType().Name + " does not implement SmarterDragAndTouch.AtEndDrag");
		return false;
	}

}
