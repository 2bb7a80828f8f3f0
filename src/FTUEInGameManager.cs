using Jalbelio.Events;
using Jalbelio.Framework.FTUE;
using UnityEngine;
using UnityEngine.UI;

public class FTUEInGameManager : MonoBehaviour
{
    bool attachedButton = false;
    Button ftueButton;
    protected FtueStorageDefaultMobile ftueManager;
    ThrottleCallback buttonClick;

    private void Awake()
    {
#if !NO_XPROMO
        var bannerSlotXPromo = transform.parent.Find("XPromoBannerInRoundPrefab").GetComponent<XPromoSlot>();
        bannerSlotXPromo.AtAttached.AddListener(() => { MoveSlotAboveBanner(); });
#endif
    }
    public void Init()
    {
        EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<IFtueStorage>>(
            this, (ev) => { ftueManager = (FtueStorageDefaultMobile)ev.instance; });

        if (ShouldShowFtueButton())
        {
            AttachFtueButtonOnBoard();
        }
    }

    void AttachFtueButtonOnBoard()
    {
        buttonClick = new ThrottleCallback(() =>
        {
            EventBus.Instance.Publish(new Jalbelio.Navigation.NavigationChannel.Open(new AlraVex.MHNavigationChannel.FTUEScreenAfterFTUE(Jalbelio.Navigation.Manager.ScreenType.Modal)));
        }, "FTUEInGmeManagerClick");

        EventBus.Instance.Publish(new SlotChannel.AttachPrefab(
            "TutorialModal",
            "FtueButton",
            "ftue_button_slot",
            null,
            null,
            false));

        ftueButton = GetComponentInChildren<Button>();

        ftueButton.onClick.AddListener(() => { buttonClick.Trigger(); });
        EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtStopGame);
        attachedButton = true;
    }

    bool ShouldShowFtueButton()
    {
        return ftueManager != null && ftueManager.ShoudlShowFTUEButton();
    }

    private void MoveSlotAboveBanner()
    {
        var pos = transform.localPosition;
        pos.y += 250;
        transform.localPosition = pos;
    }

    private void AtStopGame(GameChannel.BeforeStopGame e)
    {
        if (!attachedButton) return;

        if (ftueButton != null)
        {
            ftueButton.gameObject.SetActive(false);
        }
    }
    void OnDestroy()
    {
        EventBus.Instance.RemoveAllListeners(this);
    }
}
