/*
 * Drives one modal's lifecycle on the modal's own bus. SetContent fills the holder. Show publishes
 * attach, show and enter, then plays the enter transition. Dismiss publishes hide and exit and
 * plays the exit transition, after which ExitFinished publishes the last two events and destroys
 * the object. Each event reaches every IModalEventListener found under the content at that moment,
 * inactive ones included. The entered, exiting and exited flags let each phase run once, and
 * transitions come from a NodeTransitionsViewModel provider; without one, each phase completes at
 * once.
 */
using System;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The frame of a node's modal (prefab Modal/ModalView): an overlay, the content holder (whose
/// child 0 is the node's prefab) and a close button, hidden until a listener shows it. Its events
/// go out on the model's own bus to every IModalEventListener on the content; a Modal or Popup
/// with no listener shows the close button and closes by it.
/// </summary>
public class ModalViewModel : MHBehaviour
{
    public GameObject myContentGO;
    public Button closeButton;
    public Button overlay;
    public Node node;

    /// <summary>
    /// Its myBus carries every lifecycle event and is separate from the shared eventBus.
    /// </summary>
    readonly Modal model = new Modal();
    NodeTransitionsViewModel transitions;
    /// <summary>
    /// entered guards EnterFinished; exiting is set by Dismiss and blocks further Finish, Dismiss
    /// and EnterFinished calls; exited guards ExitFinished.
    /// </summary>
    bool entered;
    bool exiting;
    bool exited;

    public MHScreen screen { get; private set; }

    void Awake()
    {
        // Until this provider event arrives, transitions stays null and Transition completes
        // phases without animating.
        eventBus.AddListener<StickyChannel.ProviderRequestAsync<NodeTransitionsViewModel>>(this, e => transitions = e.instance);
        overlay.onClick.AddListener(() => model.myBus.Publish(new ModalChannel.AtModalClickOverlay()));
        closeButton.onClick.AddListener(() => model.myBus.Publish(new ModalChannel.AtModalTouchClose(false)));
        // Starts hidden; only Show on a plain modal, or an explicit ShowCloseButton, reveals it.
        HideCloseButton();

        // Listeners are looked up again on each event, so content added after SetContent still
        // receives later events.
        Forward<ModalChannel.AtModalAttach>((l, e) => l.AtModalAttach(e));
        Forward<ModalChannel.AtModalShow>((l, e) => l.AtModalShow(e));
        Forward<ModalChannel.AtModalEnter>((l, e) => l.AtModalEnter(e));
        Forward<ModalChannel.AtModalInAnimationFinished>((l, e) => l.AtModalInAnimationFinished(e));
        Forward<ModalChannel.AtModalClickOverlay>((l, e) => l.AtModalClickOverlay(e));
        Forward<ModalChannel.AtModalTouchClose>((l, e) => l.AtModalClickClose(e));
        Forward<ModalChannel.AtModalHide>((l, e) => l.AtModalHide(e));
        Forward<ModalChannel.AtModalExit>((l, e) => l.AtModalExit(e));
        Forward<ModalChannel.AtModalOutAnimationFinished>((l, e) => l.AtModalOutAnimationFinished(e));
        Forward<ModalChannel.AtModalDetach>((l, e) => l.AtModalDetach(e));
        // This second close listener closes only plain modals and leaves every other modal to its
        // content's listeners.
        model.myBus.AddListener<ModalChannel.AtModalTouchClose>(this, e =>
        {
            if (IsPlain())
            {
                Finish();
            }
        });
    }

    void OnDestroy()
    {
        eventBus.RemoveAllListeners(this);
    }

    void Forward<T>(Action<IModalEventListener, T> call)
    {
        model.myBus.AddListener<T>(this, e =>
        {
            // Passing true includes inactive objects, and the search covers myContentGO itself as
            // well as its children.
            foreach (IModalEventListener listener in myContentGO.GetComponentsInChildren<IModalEventListener>(true))
            {
                call(listener, e);
            }
        });
    }

    bool IsPlain()
    {
        // Plain means not a full Screen and with no listener in the content, e.g. a Popup whose
        // prefab holds only images; a Screen is never plain. This reads screen, so it needs
        // SetContent to have run first.
        return screen.screenType != Manager.ScreenType.Screen && myContentGO.GetComponentsInChildren<IModalEventListener>(true).Length == 0;
    }

    /// <summary>
    /// Puts an instance of the prefab in the content holder; setup runs before it comes alive.
    /// </summary>
    public void SetContent(Node node, MHScreen screen, GameObject prefab, Action<GameObject> setup)
    {
        this.node = node;
        this.screen = screen;
        // The frame is named after the screen's class.
        gameObject.name = screen.GetType().Name;
        // Deactivating the holder first makes the new instance inactive in the hierarchy, so its
        // Awake and OnEnable wait until setup has run and the holder is reactivated.
        myContentGO.SetActive(false);
        GameObject content = Instantiate(prefab, myContentGO.transform, false);
        content.name = prefab.name;
        // Only the prefab root is checked for ModalInsertable, which gets a reference back to this
        // view.
        ModalInsertable insertable = content.GetComponent<ModalInsertable>();
        if (insertable != null)
        {
            insertable.modalView = this;
        }
        setup(content);
        myContentGO.SetActive(true);
    }

    public Modal GetModel()
    {
        return model;
    }

    public void Show()
    {
        model.myBus.Publish(new ModalChannel.AtModalAttach(this));
        if (IsPlain())
        {
            ShowCloseButton();
        }
        model.myBus.Publish(new ModalChannel.AtModalShow());
        model.myBus.Publish(new ModalChannel.AtModalEnter());
        // The node can skip the enter animation; either way node.AfterEnterAnimationFinished runs
        // when the phase ends.
        Transition(true, node.ignoreEnterTransition, node.AfterEnterAnimationFinished);
    }

    public void EnterFinished()
    {
        // Ignored after the first call and once exiting has begun, so an exit during the enter
        // animation suppresses InAnimationFinished.
        if (entered || exiting)
        {
            return;
        }
        entered = true;
        model.myBus.Publish(new ModalChannel.AtModalInAnimationFinished());
    }

    /// <summary>
    /// Closes the node's screen, which dismisses this modal.
    /// </summary>
    public void Finish()
    {
        if (exiting)
        {
            return;
        }
        // Publishes Close for the screen on the shared bus, then dismisses directly; Dismiss's own
        // guard makes any repeat call do nothing.
        eventBus.Publish(new NavigationChannel.Close(screen));
        Dismiss();
    }

    public bool IsClosing()
    {
        return exiting;
    }

    public void Dismiss()
    {
        if (exiting)
        {
            return;
        }
        // Set before the events go out, so a listener that calls Finish or Dismiss during hide or
        // exit stops at the guard.
        exiting = true;
        HideCloseButton();
        model.myBus.Publish(new ModalChannel.AtModalHide());
        model.myBus.Publish(new ModalChannel.AtModalExit());
        // The exit animation is also skipped when the node destroys modals at detach, so
        // ExitFinished runs immediately.
        Transition(false, node.ignoreExitTransition || node.destroyModalImmediatelyAtDetach, ExitFinished);
    }

    public void ExitFinished()
    {
        // Acts only after Dismiss and only once, so a stray call before dismissal or a second
        // completion does nothing.
        if (!exiting || exited)
        {
            return;
        }
        exited = true;
        model.myBus.Publish(new ModalChannel.AtModalOutAnimationFinished());
        // Detach goes out last, just before Destroy, so listeners such as ModalListener release
        // their subscriptions while the object still exists.
        model.myBus.Publish(new ModalChannel.AtModalDetach());
        Destroy(gameObject);
    }

    void Transition(bool enter, bool skip, Action done)
    {
        if (skip || transitions == null)
        {
            done();
        }
        else
        {
            // Animates this object's CanvasGroup and gives done to the transition to call when it
            // ends.
            transitions.Play(GetComponent<CanvasGroup>(), enter, done);
        }
    }

    public void ShowCloseButton()
    {
        closeButton.gameObject.SetActive(true);
    }

    public void HideCloseButton()
    {
        closeButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// The position is in world space, as transform.position is.
    /// </summary>
    public void MoveCloseButtonToPosition(Vector3 position)
    {
        closeButton.transform.position = position;
    }
}
