/*
 * Toggles a shop help bubble when it is clicked. Clicks go through a 0.5 throttle into AtTouch.
 * AtTouch reads bubbleIsOpened to either restart every tween with the INFO_BUBBLE_IN id or every
 * tween with the INFO_BUBBLE_OUT id. While the bubble is open, the modal close button's
 * ModalCloseButton component is disabled. The out tweens enable it again when they complete.
 * Losing selection closes an open bubble.
 */
using DG.Tweening;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InfoBubbleClickHandler : MonoBehaviour,IPointerClickHandler,IDeselectHandler {

    private bool bubbleIsOpened;
    protected ThrottleCallback  eventTrigger;
    private GameObject myCloseButton;
    private MHIAP.ShopType shopType;

    private void Start()
    {
        myCloseButton = GameObject.Find("CloseModalButton");
        // Built in Start, so OnPointerClick depends on Start having run.
        eventTrigger = new ThrottleCallback(AtTouch, "InfoBubbleClickHandler");
        eventTrigger.throttleTime = 0.5f;
    }

    void StartInAnimations()
    {
        List<Tween> tweens  = DOTween.TweensById("INFO_BUBBLE_IN");
        foreach(var tween in tweens)
        {
           tween.Restart(true);
        }
        bubbleIsOpened = true;
        // Disabled while the bubble is open, so the modal close button cannot act over it.
        SetCloseButtonUninteractable();
    }

    void StartOutAnimations()
    {
        List<Tween> tweens  = DOTween.TweensById("INFO_BUBBLE_OUT");
        foreach(var tween in tweens)
        {
            tween.Restart(true);
            // Each out tween gets the re-enable callback. If no tweens have this id, the close
            // button stays disabled.
            tween.OnComplete(SetCloseButtonInteractable);
        }
        bubbleIsOpened = false;
    }

    void SetCloseButtonInteractable()
    {
        if (myCloseButton != null)
        {
            myCloseButton.GetComponent<ModalCloseButton>().enabled = true;
        }
    }

    void SetCloseButtonUninteractable()
    {
        if (myCloseButton != null)
        {
            myCloseButton.GetComponent<ModalCloseButton>().enabled = false;
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        eventTrigger.Trigger();
    }

    /// <summary>
    /// Opening publishes both the clicked event with true and the shop-specific opened event.
    /// Closing publishes only the clicked event with false.
    /// </summary>
    protected void  AtTouch() 
	{
        if (bubbleIsOpened)
        {
            EventBus.Instance.Publish(new TournamentChannel.ShopHelpBubbleClicked(false));
            StartOutAnimations();
        }
        else
        {
            EventBus.Instance.Publish(new TournamentChannel.ShopHelpBubbleClicked(true));
            EventBus.Instance.Publish(new ShopChannel.ShopHelpBubbleOpened(shopType));
            StartInAnimations();
        }
	}

    /// <summary>
    /// Closing on deselect skips the bus events that a click publishes.
    /// </summary>
    public void OnDeselect(BaseEventData eventData)
    {
        if (bubbleIsOpened)
        {
            StartOutAnimations();
        }

    }

    /// <summary>
    /// Supplies the shop type sent with the opened event. If it is never called, the enum default
    /// is used.
    /// </summary>
    public void SetParentShop(MHIAP.ShopType shop)
    {
        shopType = shop;
    }

}
