/*
 * Runs a quit confirmation modal during a game or a tournament. Init looks up the ribbon controls
 * and binds the Continue and Quit buttons. It waits for the tournament manager provider to choose
 * the current tournament model, or the practice model when there is none. Then it sets the header
 * text, announces the opening, subscribes to game and navigation events and plays the IN
 * animations. Continue, Quit, navigation changes and a game start inside the tree all end in Hide.
 * Hide runs once and plays the OUT animations. HideFinished then, one frame later, either resets
 * the navigation stack or finishes the modal. A game stop before any hide finishes the modal at
 * once.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Navigation;
using AlraVex;
using UnityEngine.UI;

public class QuitScreenViewModel : Jalbelio.Base.MHBehaviour
{
    /// <summary>
    /// Filled by the Game provider listener. It stays null until that listener fires, and Quit
    /// checks for that.
    /// </summary>
    protected Game               gameManager;
    protected QuitScreenModal    myModal;
    protected GameObject         tournamentText;
    protected GameObject         roundText;
    protected Button             continueButton;
    protected Button             quitButton;
    protected ITournament tournamentModel;
    /// <summary>
    /// True when the screen is opened as a navigation tree node. In that case Quit does not forfeit
    /// the game, and a game start hides the screen.
    /// </summary>
    protected bool               isInTree;
    protected bool               componentsLoaded;
    /// <summary>
    /// Set only by Quit. It makes the end step publish ResetStack instead of finishing the modal.
    /// </summary>
    protected bool               resetStack;
    /// <summary>
    /// Shared guard for Hide and AtGameStopped, so whichever runs first ends the screen and the
    /// other returns.
    /// </summary>
    protected bool alreadyFinished;
    //======================================================================================================================
    //LifeCycle Region
    void Start()
    {
        // LoadComponents is idempotent, so the order of Start and Init does not matter.
        base.Start();
        LoadComponents();   
    }

    void OnDestroy()
    {
        RemoveListeners();
    }
    //======================================================================================================================
    public void Init(bool isInTree = false)
    {
        this.isInTree = isInTree;
        LoadComponents();
        
        AddButtonEventListeners();
        // The provider instance is cast to AlraVex.TournamentManager. The text and the opened
        // event wait until the model is available.
        Jalbelio.Events.EventBus.Instance.AddListener<ProviderRequestAsync<BaseTournamentManager>>(this,delegate (ProviderRequestAsync<BaseTournamentManager> e)
        {
            AlraVex.TournamentManager tourn = e.instance as AlraVex.TournamentManager;
            tournamentModel = tourn.GetCurrentTournamentModel();
            if (tournamentModel == null)
            {
                tournamentModel = tourn.GetPracticeGameModel();
            }
            SetText();
            Jalbelio.Events.EventBus.Instance.Publish<QuitScreenChannel.QuitScreenOpened>(new QuitScreenChannel.QuitScreenOpened(tournamentModel.GetTournamentType(),tournamentModel.GetRoundNumber(), isInTree));
        } );
        
        AddListeners();
        AnimationHelper.StartAllAnimationsInChildren(gameObject, "IN");
    }

    private void LoadComponents()
    {
        if (componentsLoaded) {
            return;
        }
        componentsLoaded = true;
        myModal             = GetComponent<QuitScreenModal>();
        // Every control is looked up under the RibbonBackground child.
        Transform ribbon    = transform.FindChild("RibbonBackground");
        tournamentText      = ribbon.FindChild("TournamentText").gameObject;
        roundText           = ribbon.FindChild("RoundText").gameObject;
        continueButton      = ribbon.FindChild("ContinueButton").GetComponent<Button>();
        quitButton          = ribbon.FindChild("QuitButton").GetComponent<Button>();
    }

    private void SetText()
    {
        // Any non-practice tournament shows the tournament text, and practice shows the round text
        // instead.
        if (tournamentModel.GetTournamentType() != TournamentType.PRACTICE)
        {
            tournamentText.SetActive(true);
            roundText.SetActive(false);
        }
        else
        {
            tournamentText.SetActive(false);
            roundText.SetActive(true);
        }
    }

    void AddButtonEventListeners()
    {
        // The old handlers are cleared first, so calling Init again does not bind Continue or Quit
        // twice.
        continueButton.onClick.RemoveAllListeners();
        continueButton.onClick.AddListener(Continue);
        
        quitButton.onClick.RemoveAllListeners();
        quitButton.onClick.AddListener(Quit);
    }

    public void Continue()
    {
        // Uses tournamentModel, so the tournament provider must have answered before Continue is
        // pressed.
        Jalbelio.Events.EventBus.Instance.Publish<QuitScreenChannel.QuitScreenClosed>(new QuitScreenChannel.QuitScreenClosed(tournamentModel.GetTournamentType(),tournamentModel.GetRoundNumber(), isInTree));
        Hide();
    }

    public void Quit()
    {
        Jalbelio.Events.EventBus.Instance.Publish<QuitScreenChannel.Quit>(new QuitScreenChannel.Quit(tournamentModel.GetTournamentType(),tournamentModel.GetRoundNumber(), isInTree));
        // Set before Hide, so the later HideFinished step resets the stack instead of finishing
        // the modal. The forfeit happens only outside the tree and only once the Game provider has
        // answered.
        resetStack = true;
        Hide();
        if (!isInTree && gameManager != null)
        {
            gameManager.UserForfeit();
        }
    }
    //======================================================================================================================
    //Events
    void AddListeners()
    {
        Jalbelio.Events.EventBus.Instance.AddListener<ProviderRequestAsync<Game>>(this,delegate (ProviderRequestAsync<Game> e)
        {
            gameManager = e.instance;
        } );
        Jalbelio.Events.EventBus.Instance.AddListener<GameChannel.StartGame>(this, AtGameStarted );
        Jalbelio.Events.EventBus.Instance.AddListener<GameChannel.StopGame>(this, AtGameStopped );
        Jalbelio.Events.EventBus.Instance.AddListener<NavigationChannel.Open>(this, AtNodeAttached );
        Jalbelio.Events.EventBus.Instance.AddListener<NavigationChannel.Close>(this, AtNodeClosed );
    }

    void RemoveListeners()
    {
        eventBus.RemoveAllListeners(this);
    }

    void AtGameStarted(GameChannel.StartGame e)
    {
        if (isInTree)
        {
            Hide();
        }
    }

    void AtGameStopped(GameChannel.StopGame e)
    {
        // Does nothing when Hide has already run. Otherwise the screen ends right away, with no
        // OUT animation.
        if (alreadyFinished)
        {
            return;
        }
        alreadyFinished = true;
        RemoveListeners();
        if (resetStack)
        {
            Jalbelio.Events.EventBus.Instance.Publish<NavigationChannel.ResetStack>(new NavigationChannel.ResetStack());
        }
        else
        {
            myModal.Finish();
        }
    }

    /// <summary>
    /// Any navigation open or close closes this screen. Hide's guard makes repeated events
    /// harmless.
    /// </summary>
    void AtNodeAttached(NavigationChannel.Open e)
    {
        Hide();
    }

    void AtNodeClosed(NavigationChannel.Close e)
    {
        Hide();
    }

    //======================================================================================================================
    //Animation
    private void Hide()
    {
        if (alreadyFinished)
        {
            return;
        }
        alreadyFinished = true;
        RemoveListeners();
        // Every child button is disabled while the OUT animation plays, so no further Continue or
        // Quit can fire.
        AnimationHelper.StartAllAnimationsInChildren(gameObject, "OUT");

        foreach (Button currentButton in GetComponentsInChildren<Button>())
        {
            currentButton.interactable = false;
        }
    }

    public void HideFinished()
    {
        StartCoroutine(HideFinishedDelayed());
    }

    IEnumerator HideFinishedDelayed()
    {
        // Yielding a non-null value makes a Unity coroutine wait one frame before the modal is
        // finished or the stack is reset.
        yield return true;
        if (resetStack)
        {
            Jalbelio.Events.EventBus.Instance.Publish<NavigationChannel.ResetStack>(new NavigationChannel.ResetStack());
        }
        else
        {
            myModal.Finish();
        }
    }
}
