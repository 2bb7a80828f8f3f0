/*
 * Drives the magic button on a Klondike board and animates the card that magic moves.
 * AttachToBoardBus must run first: it stores the board view, reserves a free moving pile for magic
 * and subscribes to the global and board buses. A click publishes a magic action and locks the
 * button. When the board names the card to move, a star flies from the button to that card, and
 * the card rises by its own height and turns face up. After a short pause the card goes to its
 * suit's foundation if the rules accept it, otherwise to the discard pile. Stopping the game
 * removes listeners and rolls back an unfinished animation.
 */
using Jalbelio.Base;
using Jalbelio.Events;

using Jalbelio.Currencies;
using AlraVex;

using UnityEngine.EventSystems;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using DG.Tweening;

public class MagicButton : MHBehaviour, IPointerClickHandler
{
  public Text magicQuantityText;
  public ParticleSystem animatedStars;
  public ParticleSystem[] animatedBeingBehindSparkles;
  public GameObject movingStar;
  private Animator flipStarsAnimator;
  public Image magicQuantityBackgroundImage;
  public Sprite magicQuantityNormalImage;
  public Sprite magicQuantityDisabledImage;

  /// <summary>
  /// Delay and period, in seconds, of the repeating spin-and-glow effect set up in Start.
  /// </summary>
  private static float WAIT_TIME_BETWEEN_MAGIC_BTN_FLIP_ANIMATION = 15f;
  public static float MAGIC_CARD_VERTICAL_TRANSLATION_FROM_PILE_DURATION = 0.5f;

  private bool disabledMagicBtn;

  /// <summary>
  /// Cleared by a click, an opening shop, a disabled state or listener removal. Set again by any
  /// magic quantity update, a closing shop or an enabled state.
  /// </summary>
  private bool canPressButton = true;

  private SolitaireBoardKlondikeVM boardViewModel;

  /// <summary>
  /// Moving pile reserved in AttachToBoardBus and passed with each magic move, so the card travels
  /// from where it was lifted.
  /// </summary>
  protected MovingPileModel reservedMovingPile;

  protected Coroutine magicCardAnimationCoroutine;

  protected BoardChannel.AnimateBeingBehind lastBeingEvent;

  private Card animatedMagicCard;

  private Tween cardRevealAnimation;

  private Tween starTranslationAnimation;

  private CardPileModel magicCardInitialPile;

  /// <summary>
  /// True from the end of the reveal tween until the move's callback runs. Only while it is true
  /// does AtBeforeStopGame restore the card and its original pile.
  /// </summary>
  private bool animationOngoing;

  public void AttachToBoardBus(SolitaireBoardKlondikeVM myBoardView)
  {
    boardViewModel = myBoardView;
    reservedMovingPile = boardViewModel.getModel().GetFirstFreeMovingPile(true);
    reservedMovingPile.SetReserved("magic");
    AddListeners();
  }

  private void AddListeners()
  {
    EventBus.Instance.AddListener<CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic>>(this, AtMagicQuantityUpdate);
    boardViewModel.getModel().myBus.AddListener<BoardChannel.MagicStateEvent>(this, AtMagicStateEvent);
    EventBus.Instance.AddListener<GameChannel.BeforeStopGame>(this, AtBeforeStopGame);
    EventBus.Instance.AddListener<ShopChannel.ShopModalOpened>(this, AtShopOpened);
    EventBus.Instance.AddListener<ShopChannel.ShopModalFinished>(this, AtShopClosed);
    EventBus.Instance.AddListener<BoardChannel.AnimateMagicButton>(this, AtAnimateMagicButton);
    EventBus.Instance.AddListener<BoardChannel.AnimateBeingBehind>(this, AtAnimateBeingBehindMagic);
    boardViewModel.getModel().myBus.AddListener<BoardChannel.CardMovedByMagic>(this, AtCardMovedByMagic);
    boardViewModel.getModel().myBus.AddListener<BoardChannel.WhichCardWillMoveWithMagic>(this, AtWhichCardWillMoveWithMagic);
  }

  private void AtShopOpened(ShopChannel.ShopModalOpened e)
  {
    canPressButton = false;
    UpdateMagicSparkleAnimationState();
  }

  private void AtShopClosed(ShopChannel.ShopModalFinished e)
  {
    canPressButton = true;
    UpdateMagicSparkleAnimationState();
  }

  public void AtCardMovedByMagic(BoardChannel.CardMovedByMagic e)
  {
    TranslateStarFromButtonToMagicCard(e);
  }

  private void TranslateStarFromButtonToMagicCard(BoardChannel.CardMovedByMagic e)
  {
    movingStar.gameObject.transform.SetParent(movingStar.transform.parent);
    GameObjectHelper.ResetLocalPositionScaleRotation(movingStar.gameObject);
    movingStar.gameObject.SetActive(true);
    // Moved under the board's animation layer for the flight, then returned under the button when
    // the flight ends.
    movingStar.gameObject.transform.SetParent(boardViewModel.animationLayer.transform);
    starTranslationAnimation = movingStar.gameObject.transform.DOMove(e.cardViewModel.transform.position, 0.4f);
    starTranslationAnimation.OnComplete(() =>
    {
      // This callback is the card reveal built in AtWhichCardWillMoveWithMagic, so the card rises
      // only after the star arrives.
      e.callback();
      movingStar.gameObject.SetActive(false);
      movingStar.gameObject.transform.SetParent(transform);
    });
  }

  public void AtAnimateMagicButton(BoardChannel.AnimateMagicButton e)
  {
    if (animatedStars == null)
    {
      Logger.Error("AtAnimateMagicButton animatedStars is null");
      return;
    }
    animatedStars.Play();
  }

  public void AtAnimateBeingBehindMagic(BoardChannel.AnimateBeingBehind e)
  {
    lastBeingEvent = e;
    UpdateMagicSparkleAnimationState();
  }

  private void UpdateMagicSparkleAnimationState()
  {
    // While the last being-behind event asked for animation and the button can be pressed,
    // sparkles repeat every 3 s after a 2 s delay. Cancelling first keeps repeats from stacking.
    if (lastBeingEvent != null && lastBeingEvent.shouldAnimate && canPressButton)
    {
      CancelInvoke("MagicButtonSparkle");
      InvokeRepeating("MagicButtonSparkle", 2f, 3f);
    }
    else
    {
      CancelInvoke("MagicButtonSparkle");
    }
  }

  void Start()
  {
    base.Start();
    // Called with null to load the initial number; the handler never reads its event.
    AtMagicQuantityUpdate(null);
    InvokeRepeating("MagicButtonSpinAndGlow", WAIT_TIME_BETWEEN_MAGIC_BTN_FLIP_ANIMATION, WAIT_TIME_BETWEEN_MAGIC_BTN_FLIP_ANIMATION);
  }

  protected void AtMagicQuantityUpdate(CurrenciesChannel.UpdateCurrencyQuantity<Currency.Magic> ev)
  {
    // The count comes back through the callback, not from the event, so any update, gain or spend,
    // refreshes the text and unlocks the button.
    EventBus.Instance.Publish(new CurrenciesChannel.GetAvailableCurrency<Currency.Magic>(new CurrenciesChannel.UserAvailableCurrency((magic) =>
    {
      magicQuantityText.text = magic.ToString();
    })));
    canPressButton = true;
  }

  protected void AtMagicStateEvent(BoardChannel.MagicStateEvent stateEvent)
  {
    // Spin, glow and sparkle effects play only while the last state event enabled magic.
    disabledMagicBtn = stateEvent.state == MagicPowerUp.MagicState.Disabled;
    if (stateEvent.state == MagicPowerUp.MagicState.Disabled)
    {
      GetComponent<Button>().interactable = false;
      canPressButton = false;

      if (magicQuantityBackgroundImage != null && magicQuantityDisabledImage != null)
      {
        magicQuantityBackgroundImage.sprite = magicQuantityDisabledImage;
      }
    }
    else
    {
      GetComponent<Button>().interactable = true;
      canPressButton = true;

      if (magicQuantityBackgroundImage != null && magicQuantityNormalImage != null)
      {
        magicQuantityBackgroundImage.sprite = magicQuantityNormalImage;
      }
    }
  }

  public void OnPointerClick(PointerEventData e)
  {
    if (canPressButton)
    {
      // The lock is set only if publishing did not throw, so a failed action leaves the button
      // pressable.
      try
      {
        boardViewModel.getModel().myBus.Publish(new BoardChannel.MagicActionEvent());
        canPressButton = false;
      }
      catch (Exception ex)
      {
        Debug.LogException(ex);
      }
    }
  }

  public void AtBeforeStopGame(GameChannel.BeforeStopGame e)
  {
    SolitaireBoardKlondikeVM stoppedBoardViewModel = boardViewModel;
    RemoveListeners();
    StopMagicSparkleAnim();
    if (cardRevealAnimation != null)
    {
      // Plays the lift tween in reverse so a raised card goes back down.
      cardRevealAnimation.PlayBackwards();
    }
    if (starTranslationAnimation != null)
    {
      // Completing the tween runs its OnComplete. The reveal callback then returns at once,
      // because boardViewModel is already null.
      starTranslationAnimation.Kill(true);
    }
    if (animationOngoing)
    {
      // The move coroutine was started on MHModel.mono, so it has to be stopped there.
      if (magicCardAnimationCoroutine != null)
      {
        MHModel.mono.StopCoroutine(magicCardAnimationCoroutine);
      }
      // Must run before the pile is re-arranged; RemoveListeners above has already set
      // boardViewModel to null, so the board kept before it is used.
      animatedMagicCard.TurnFaceDown();
      animatedMagicCard.SetStarsTrail(CardStarsTrail.STARS_TRAIL_DISABLED);
      animatedMagicCard.ignoreArrangeCardForMagicCard = false;
      if (stoppedBoardViewModel != null)
      {
        stoppedBoardViewModel.pileModelToViewModel[magicCardInitialPile].ArrangeCardViews();
      }
    }
  }

  private void MagicButtonSpinAndGlow()
  {
    if (disabledMagicBtn)
      return;

    // Restarts every DOTween animation and path under the button, then passes the spin-glow name
    // to the children's animations.
    foreach (DOTweenAnimation dOTweenScale in gameObject.GetComponentsInChildren<DOTweenAnimation>())
    {
      dOTweenScale.DORestart(true);
    }
    foreach (DOTweenPath dOTweenPath in gameObject.GetComponentsInChildren<DOTweenPath>())
    {
      dOTweenPath.GetTween().Restart(true);
    }

    AnimationHelper.StartAllAnimationsInChildren(gameObject, "MAGIC_SPIN_GLOW");
  }

  private void MagicButtonSparkle()
  {
    if (disabledMagicBtn)
      return;

    if (animatedBeingBehindSparkles == null)
    {
      Logger.Error("animatedBeingBehindSparkles are null!");
      return;
    }

    foreach (ParticleSystem p in animatedBeingBehindSparkles)
    {
      if (p != null)
      {
        p.Play();
      }
    }
  }

  private void StopMagicSparkleAnim()
  {
    CancelInvoke("MagicButtonSparkle");
    if (animatedBeingBehindSparkles == null)
    {
      Logger.Error("animatedBeingBehindSparkles are null!");
      return;
    }

    foreach (ParticleSystem p in animatedBeingBehindSparkles)
    {
      if (p != null)
      {
        ParticleSystem.EmissionModule emission = p.emission;
        emission.enabled = false;
        p.Stop();
      }
    }
  }

  private void RemoveListeners()
  {
    // Needs boardViewModel to be set, so it can run only once per attachment. Nulling the field
    // afterwards is what the reveal and move steps check to detect a stopped game.
    boardViewModel.getModel().myBus.RemoveAllListeners(this);
    EventBus.Instance.RemoveAllListeners(this);
    boardViewModel = null;
    canPressButton = false;
  }

  protected void AtWhichCardWillMoveWithMagic(BoardChannel.WhichCardWillMoveWithMagic e)
  {
    // The card view and a reveal callback are published as CardMovedByMagic, which this object
    // also listens to, so the star flight runs before the reveal.
    CardViewModel cardViewModel = boardViewModel.cardModelToViewModel[e.cardToMoveWithMagic];
    UnityEngine.Events.UnityAction callback = () =>
    {
      AnimateMagicCardReveal(e);
    };
    boardViewModel.getModel().myBus.Publish(new BoardChannel.CardMovedByMagic(cardViewModel, callback));
  }

  protected void AnimateMagicCardReveal(BoardChannel.WhichCardWillMoveWithMagic e)
  {
    // Null means the game was stopped during the star flight, so the card is not lifted.
    if (boardViewModel == null)
    {
      return;
    }
    CardViewModel magicCardView = boardViewModel.cardModelToViewModel[e.cardToMoveWithMagic];
    // Lifts the card by its own height: a card 200 tall at local y 50 rises to 250 over 0.5 s.
    float verticalTranslation = magicCardView.gameObject.GetComponent<RectTransform>().sizeDelta.y;
    // The flag is cleared again in the move callback or when the game stops.
    e.cardToMoveWithMagic.ignoreArrangeCardForMagicCard = true;
    e.cardToMoveWithMagic.IsInteractable = true;
    cardRevealAnimation = magicCardView.transform.DOLocalMoveY (magicCardView.transform.localPosition.y + verticalTranslation, MAGIC_CARD_VERTICAL_TRANSLATION_FROM_PILE_DURATION, false);
    cardRevealAnimation.OnComplete(() =>
    {
      if (boardViewModel != null)
      {
        Vector3 globalPosCopy = magicCardView.transform.position;
        // Places the reserved moving pile where the lifted card now is, so the move starts from
        // there.
        boardViewModel.pileModelToViewModel[reservedMovingPile].transform.position = globalPosCopy;
        animatedMagicCard = e.cardToMoveWithMagic;
        animationOngoing = true;
        magicCardInitialPile = e.fromPile;
        e.cardToMoveWithMagic.SetStarsTrail(CardStarsTrail.STARS_TRAIL_ENABLED);
        e.cardToMoveWithMagic.TurnFaceUp();
      	e.cardToMoveWithMagic.IsInteractable = true;
        magicCardAnimationCoroutine = MHModel.mono.StartCoroutine(UseMagicWithAnimation(e.cardToMoveWithMagic, e.fromPile, e.cardsuit));
      }
    });
  }

  protected IEnumerator UseMagicWithAnimation(Card card, CardPileModel fromPile, CardSuit suit)
  {
    // The pause lets the face-up card show before it moves; a game stopped during the pause ends
    // the coroutine here.
    yield return new WaitForSeconds(0.4f);
    if (boardViewModel == null)
    {
      yield break;
    }
    SolitaireBoardModel boardModel = boardViewModel.getModel();
    CardPileModel destinationPile;
    // The target is the foundation for the card's suit if the rules accept the card there,
    // otherwise the discard pile.
    if (boardModel.cardRules.CanAddCards(card, boardModel.pileFoundations[suit]))
    {
      destinationPile = boardModel.pileFoundations[suit];
    }
    else
    {
      destinationPile = boardModel.pileDiscard;
    }
    // Runs when the move ends: it clears the lift flag and star trail, turns the card face down on
    // failure and ends the ongoing state.
    BoardChannel.AtFinish callback = (bool wasSuccess) =>
    {
      this.Log("MM", wasSuccess.ToString());
      card.ignoreArrangeCardForMagicCard = false;
      card.SetStarsTrail(CardStarsTrail.STARS_TRAIL_DISABLED);
      if (wasSuccess)
      {
      }
      else
      {
        card.TurnFaceDown();
      }
      animationOngoing = false;
    };
    if (boardModel.moveWithAnimations)
    {
      var moveCards = new BoardChannel.MoveCardsFromPileToPileWithAnimation(card, fromPile, destinationPile, BoardChannel.MoveCardSource.MAGIC, callback);
      // Tells the move to use the pile placed over the lifted card.
      moveCards.useReservedMovingPile = reservedMovingPile;
      boardModel.myBus.Publish(moveCards);
    }
    else
    {
      throw new UnityException("Not implemented.");
    }
    // Reached only after the publish, so from then on AtBeforeStopGame finds no coroutine to stop.
    magicCardAnimationCoroutine = null;
  }
}
