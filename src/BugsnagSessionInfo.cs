/*
 * Keeps the "session" tab of Bugsnag reports filled with player details. Start records the session
 * ID and registers the listeners. Each listener writes one value from its event, as a string,
 * under its own key.
 */
using Jalbelio.Currencies;
using Jalbelio.Events;
using AlraVex;
using UnityEngine;

public class BugsnagSessionInfo : MonoBehaviour
{
    void Start()
    {
        AddMhCrossPromoListeners();
        Bugsnag.AddToTab("session", "MHSessionID", MHSessionID.Get());
    }

    void Update()
    {

    }

    void AddMhCrossPromoListeners()
    {
        EventBus.Instance.AddListener<PlayerPropertiesChannel.FacebookIdPropertyUpdate>(this, AtFacebookIdUpdate);
        EventBus.Instance.AddListener<PlayerPropertiesChannel.PayingStatusPropertyUpdate>(this, AtPayingStatusUpdate);
        // Only Magic currency updates are tracked, through the generic currency channel closed
        // over Currency.Magic.
        EventBus.Instance.AddListener<CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Magic>>(this, AtMagicQuantityUpdate);
        EventBus.Instance.AddListener<PlayerPropertiesChannel.AiLevelPropertyUpdate>(this, AtAiLevelUpdate);
        EventBus.Instance.AddListener<PlayerPropertiesChannel.UserLifetimePropertyUpdate>(this, AtLifetimeReset);

    }

    private void AtFacebookIdUpdate(PlayerPropertiesChannel.FacebookIdPropertyUpdate ev)
    {
        // A null Facebook ID is written as the text "null" instead of calling ToString on null.
        Bugsnag.AddToTab("session", "fb_id", ev.facebookId == null ? "null" : ev.facebookId.ToString());
    }

    private void AtPayingStatusUpdate(PlayerPropertiesChannel.PayingStatusPropertyUpdate ev)
    {
        Bugsnag.AddToTab("session", "paying", ev.newValue.ToString());
    }

    private void AtMagicQuantityUpdate(CurrenciesChannel.CurrencyQuantityHasBeenUpdated<Currency.Magic> ev)
    {
        Bugsnag.AddToTab("session", "magic", ev.newValue.ToString());
    }

    private void AtAiLevelUpdate(PlayerPropertiesChannel.AiLevelPropertyUpdate ev)
    {
        Bugsnag.AddToTab("session", "ai_level", ev.aiLevel.ToString());
    }

    private void AtLifetimeReset(PlayerPropertiesChannel.UserLifetimePropertyUpdate ev)
    {
        Bugsnag.AddToTab("session", "lifetime", ev.lifetimeDays.ToString());
    }

}
