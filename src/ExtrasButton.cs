/*
 * Drives a button that shows its DailyFreeIcon child when a free-magic cooldown has run out and
 * the magic module is enabled. A click opens the magic shop meta screen through a throttled
 * callback. The cooldown arrives through a MagicManager provider event, and the icon is
 * re-evaluated at Start and whenever a FreeMagicCooldown reward is claimed.
 */
using UnityEngine;
using Jalbelio.Currencies;
using Jalbelio.Events;
using Jalbelio.Navigation;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Base;
using Jalbelio.Currencies.Rewards;
using UnityEngine.EventSystems;
using AlraVex;

public class ExtrasButton : MHBehaviour, IPointerClickHandler
{
    GameObject freeIcon;
    ThrottleCallback callback;
    private bool pointerDownCalled;

    FreeMagicCooldown magicFreeCooldown;

    public void Start()
    {
        base.Start();
        AddListeners();

        // Transform.Find with a plain name searches only direct children, so the button needs a
        // child named DailyFreeIcon; otherwise .gameObject throws.
        freeIcon = transform.Find("DailyFreeIcon").gameObject;

        UpdateIcon();
    }

    void AddListeners()
    {
        EventBus.Instance.AddListener<CurrenciesChannel.RewardWasClaimed<Jalbelio.Currencies.Rewards.FreeMagicCooldown>>(this, AtDailyFreeClaimed);
        EventBus.Instance.AddListener<ProviderRequestAsync<MagicManager>>(this, AtDailyFreeProvider);
    }

    void AtDailyFreeProvider(ProviderRequestAsync<MagicManager> ev)
    {
        // Only stores the cooldown. The icon is not refreshed here and reflects the new value at
        // the next UpdateIcon.
        magicFreeCooldown = ev.instance.GetDailyCooldown();
    }

    private void AtDailyFreeClaimed(CurrenciesChannel.RewardWasClaimed<Jalbelio.Currencies.Rewards.FreeMagicCooldown> ev)
    {
        UpdateIcon();
    }

    void UpdateIcon()
    {
        MagicLorroVel magicModule = GetLorroVel<MagicLorroVel>();
        // All four checks must pass. Until a provider event arrives, magicFreeCooldown is null and
        // the icon stays hidden.
        if (magicFreeCooldown != null && magicFreeCooldown.GetRemainingSeconds() <= 0 && magicModule != null && magicModule.enabled.AsBool)
        {
            freeIcon.SetActive(true);
            AnimationHelper.StartAllAnimationsInChildren(gameObject, "DAILY_FREE_ANIMATION");
        }
        else
        {
            freeIcon.SetActive(false);
        }
    }

    #region IPointerClickHandler implementation
    public void OnPointerClick(PointerEventData e)
    {
        pointerDownCalled = true;
        if (!gameObject.GetComponent<UnityEngine.UI.Button>().interactable) return;
        if (pointerDownCalled)
        {
            if (callback == null)
            {
                // Built on the first click only, so the same instance is reused for every later
                // click.
                callback = new ThrottleCallback(() =>
                {
                    EventBus.Instance.Publish(new NavigationChannel.Open(new AlraVex.MHNavigationChannel.MagicShopMetaScreen()));
                }, "ExtrasButtonClick");

                callback.throttleTime = 1f;
            }
            callback.Trigger();
            pointerDownCalled = false;
        }
    }

    #endregion

    private void OnDestroy()
    {
        // Both listeners were added with this as owner, so this removes them when the button is
        // destroyed.
        EventBus.Instance.RemoveAllListeners(this);
    }
}
