/*
 * Shows the player's magic balance and animates gains. A positive quantity update makes the number
 * count up to the manager's current total (200 in fake-purchase mode), while pooled icons fly from
 * around the pack's position toward the counter. A pack-received event only records where the pack
 * sits and whether it came with the daily free; a later quantity update uses those values. One
 * second after the last flying icon lands, a finish event is published, in the daily-free case
 * only if a cross-promo interstitial is available and shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalbelio.Base;
using Jalbelio.Currencies;
using Jalbelio.Events;
using UnityEngine;
using UnityEngine.UI;

namespace AlraVex
{
  public class MagicBalanceVM : MHBehaviour
  {
    public GameObject iconAnimated;
    public GameObject parentForIcon;

    protected int currentAmount;
    protected int allMagic;
    protected List<GameObject> iconsGO;
    /// <summary>
    /// Holds one entry per icon still in flight. Only its count matters: each landing removes the
    /// first entry, and reaching zero schedules the finish handler.
    /// </summary>
    protected List<GameObject> finishedAnimatedGO;

    public Text amount;
    /// <summary>
    /// Icons start at a random local x between these two bounds, with the defaults from -150 to 90
    /// around the parent.
    /// </summary>
    public float maxLeftOffsetFromCenter = -150;
    public float maxRightOffsetFromCenter = 90;
    /// <summary>
    /// Half-width of the square around startPosition where the icon parent is placed; with 50 and a
    /// pack at (300, 200) the parent lands anywhere from (250, 150) to (350, 250).
    /// </summary>
    public float maxRandomIconsOffset = 50;

    protected bool isFromDailyFree;
    protected Vector3 startPosition;

    private MagicManager magicManager;

    public bool fakePurchaseTest;

    // Use this for initialization
    void Start()
    {
      base.Start();
      AttachListenersAndGetAmount();
      amount.text = currentAmount.ToString();
      CreateAnimatedIcons();
    }

    protected virtual void AttachListenersAndGetAmount()
    {
      // The next line reads magicManager straight away, so it depends on this provider listener
      // having already been called during AddListener.
      EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<MagicManager>>(this, (StickyChannel.ProviderRequestAsync<MagicManager> ev) =>
      {
        magicManager = ev.instance;
      });
      currentAmount = magicManager.GetAvailableMagic();

      EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>>(this, AtMagicQuantityUpdate);
      EventBus.Instance.AddListener<ShopChannel.CurrencyPackReceived<Currency.Magic>>(this, AtMagicPackReceived);

      // In debug builds this simulates a purchase from the world origin, and
      // AnimationForIconsFinished repeats it after every run so the animation loops.
      if (fakePurchaseTest && Debug.isDebugBuild)
      {
        startPosition = Vector3.zero;
        isFromDailyFree = false;
        AtMagicQuantityUpdate(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(200, CurrencyUpdateSource.Debug));
      }
    }

    protected void AtMagicPackReceived(ShopChannel.CurrencyPackReceived<Currency.Magic> e)
    {
      startPosition = e.packPosition;
      isFromDailyFree = e.withDailyFree;
    }

    protected void AtMagicQuantityUpdate(CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic> updateEv)
    {
      if (updateEv.quantity > 0)
      {
        // Animates the display from currentAmount up to the manager's total, or up to 200 in
        // fake-purchase mode.
        StartCoroutine(AddToQuantityText(updateEv.quantity, fakePurchaseTest ? 200 : magicManager.GetAvailableMagic()));
      }
      else
      {
        currentAmount = magicManager.GetAvailableMagic();
        amount.text = currentAmount.ToString();
      }
    }

    protected void CreateAnimatedIcons()
    {
      if (iconAnimated == null)
      {
        Logger.Error("iconAnimated is null!");
        return;
      }

      iconsGO = new List<GameObject>();
      finishedAnimatedGO = new List<GameObject>();

      // Ten icons cap how many can fly at once; when all are active, a further launch request
      // starts nothing.
      while (iconsGO.Count < 10)
      {
        iconsGO.Add(InitiateAnimatedIcon());
      }
    }

    protected IEnumerator AddToQuantityText(int magicToAdd, int allMagic)
    {
      Transform icon = transform.Find("MagicIcon");
      if (icon != null)
      {
        AnimationHelper.StartAllAnimationsInChildren(icon.gameObject, "StartAnimation");
      }
      yield return new WaitForSeconds(0.1f);

      Vector3 randPosition = new Vector3(UnityEngine.Random.Range(startPosition.x - maxRandomIconsOffset, startPosition.x + maxRandomIconsOffset), UnityEngine.Random.Range(startPosition.y - maxRandomIconsOffset, startPosition.y + maxRandomIconsOffset), 0);
      if (parentForIcon != null)
      {
        parentForIcon.transform.position = randPosition;
      }

      StartNextAvailableIconAnimation();

      float toWait = 0.5f;
      // Spreads the count-up over about one second: going from 100 to 120 gives 1/20 = 0.05 s per
      // step. When the totals already match, the 0.5 s default is kept and the loop below does not
      // run.
      if (allMagic != currentAmount)
      {
        toWait = 1f / (allMagic - currentAmount);
      }

      while (currentAmount < allMagic)
      {
        currentAmount++;
        amount.text = currentAmount.ToString();
        // Besides the launch before the loop, one more icon is launched at each multiple of five
        // reached. Going from 100 to 120 launches at 105, 110, 115 and 120, five icons in all.
        if (currentAmount%5==0)
        {
          StartNextAvailableIconAnimation();
        }

        yield return new WaitForSeconds(toWait);
      }
      yield return null;
    }

    protected void StartNextAvailableIconAnimation()
    {
      if (iconsGO == null)
        return;

      foreach (GameObject icon in iconsGO)
      {
        if (icon != null && !icon.activeInHierarchy)
        {
          ResetAnimationsForGO(icon);
          finishedAnimatedGO.Add(icon);
          break;
        }
      }
    }

    protected GameObject InitiateAnimatedIcon()
    {
      if (iconAnimated == null)
      {
        Logger.Error("iconAnimated is null!");
        return null;
      }

      if (parentForIcon == null)
      {
        Logger.Error("parentForIcon is null!");
        return null;
      }

      var icon = Instantiate(iconAnimated);
      icon.ResetLocalPositionScaleRotation();
      icon.gameObject.transform.SetParent(parentForIcon.transform);
      icon.transform.localScale = Vector3.one;
      icon.SetActive(false);
      return icon;
    }

    protected void ResetAnimationsForGO(GameObject icon)
    {
      icon.SetActive(true);
      icon.transform.localPosition = new Vector3(UnityEngine.Random.Range(maxLeftOffsetFromCenter, maxRightOffsetFromCenter), 0, 0);
      BoardChannel.AtFinish callback = (success) =>
      {
        icon.SetActive(false);
        // Removes by index rather than by icon, so the list works as a counter of icons still
        // moving.
        finishedAnimatedGO.RemoveAt(0);
        if (finishedAnimatedGO.Count == 0)
        {
          Invoke("AnimationForIconsFinished", 1f);
        }
      };

      // Icons fly to the world position of the icon parent's own parent, shifted 10 units right.
      var target = parentForIcon.transform.parent.transform.position;
      target.x += 10;

      TweenPositionAnimator animator = icon.GetComponent<TweenPositionAnimator>();
      var step = new TweenPositionAnimatorStep(target, 0.5f, Ease.Linear, 0);
      animator.AnimateAtPosition(step, callback, false);
      DOTween.Restart(icon, "FadeAnimationID");
    }

    protected virtual void AnimationForIconsFinished()
    {
      // The flag is cleared before publishing, so the event carries true here just as in the other
      // branch. In the daily-free case it is published only when an interstitial is available and
      // shown.
      if (isFromDailyFree)
      {
        isFromDailyFree = false;
        if (CrossPromo.MHCrossPromo.GetInstance().HasAnyValidInterstitials(CrossPromo.MHxPromo.PlacementZone.INTERSTITIAL_AFTER_MAGIC_FREE))
        {
          CrossPromo.MHCrossPromo.GetInstance().ShowAnyInterstitialType(CrossPromo.MHxPromo.PlacementZone.INTERSTITIAL_AFTER_MAGIC_FREE);
          EventBus.Instance.Publish(new ShopChannel.CurrencyAnimationFinished<Currency.Magic>(!isFromDailyFree));

        }
      }
      else
      {
        EventBus.Instance.Publish(new ShopChannel.CurrencyAnimationFinished<Currency.Magic>(!isFromDailyFree));
      }
      if (fakePurchaseTest && Debug.isDebugBuild)
      {
        AtMagicQuantityUpdate(new CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>(200, CurrencyUpdateSource.Debug));
      }
    }
    public void IconFinishedAnimations()
    {
    }

    protected void RemoveListeners()
    {
      if (parentForIcon != null)
      {
        parentForIcon.transform.ClearChildren(false);
      }
      EventBus.Instance.RemoveAllListeners(this);
    }

    private void OnDestroy()
    {
      RemoveListeners();
    }
  }
}
