/*
 * Defines the board's event payloads as classes nested in BoardChannel, each deriving from it, so
 * every instance carries channelName "BoardChannel" as well as its own data. Move events carry the
 * cards, the source and target pile models and a MoveCardSource tag. Drag, touch and highlight
 * events carry view models and pointer data, while button, magic, score and end-of-game events
 * carry flags, values or callbacks. Most payloads are set once in a constructor and exposed
 * through properties with private or protected setters; a few public fields are left at their
 * defaults by the constructors and can be written by any holder of the event. Completion is
 * reported back through the AtFinish delegate declared at the bottom, or through a UnityAction in
 * one case.
 */
using System.Collections.Generic;
using Jalbelio;
using Jalbelio.Events;
using AlraVex;
using MHIAP;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BoardChannel : GameEvent
{
    /// <summary>
    /// Tags each move with what triggered it. The integers are written out, so reordering the
    /// entries does not change any name's numeric value.
    /// </summary>
    public enum MoveCardSource
    {
        DEALER = 0,
        PLAYER_INPUT = 1,
        MAGIC = 2,
        UNDO = 3,
        HINT = 4,
        AUTO_END = 5,
        MAGNET = 6,
        CONTROLLER = 7
    }

    /// <summary>
    /// Every nested event below inherits this instance field, so each one reports "BoardChannel"
    /// whatever its own functionName says.
    /// </summary>
    public string channelName = "BoardChannel";

    #region Move
    /// <summary>
    /// Request to move one or more cards between two pile models. isRollback and fromAnimation
    /// default to false, and the animated subclass always passes false for both.
    /// </summary>
    public class MoveCardsFromPileToPile : BoardChannel
    {
        public string functionName = "MoveCardsFromPileToPile";

        /// <summary>
        /// Wraps the single card in a new one-element list, so on this path sentCards is not shared
        /// with the caller.
        /// </summary>
        public MoveCardsFromPileToPile(Card sentCard, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, bool isRollback = false, bool fromAnimation = false)
        {
            this.sentCards = new System.Collections.Generic.List<Card>();
            this.sentCards.Add(sentCard);
            this.fromPile = fromPile;
            this.toPile = toPile;
            this.moveCardSource = moveCardSource;
            this.isRollback = isRollback;
            this.fromAnimation = fromAnimation;   
        }

        /// <summary>
        /// Stores the caller's list itself, not a copy. Later changes to that list, whether made by
        /// the caller or through the public sentCards setter, are seen by every holder of this
        /// event.
        /// </summary>
        public MoveCardsFromPileToPile(List<Card> sentCards, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, bool isRollback = false, bool fromAnimation = false)
        {
            this.sentCards = sentCards;
            this.fromPile = fromPile;
            this.toPile = toPile;
            this.moveCardSource = moveCardSource;
            this.isRollback = isRollback;
            this.fromAnimation = fromAnimation;
        }
            
        /// <summary>
        /// Unlike the other properties, sentCards has a public setter, so any holder of the event
        /// can replace the list after construction.
        /// </summary>
        public List<Card> sentCards { get; set;}
        public CardPileModel fromPile { get; private set;}
        public CardPileModel toPile { get; private set;}
        public MoveCardSource moveCardSource{ get; protected set;}
        public bool isRollback{ get; protected set;}
        public bool fromAnimation{ get; protected set;}

        #region OVERRIDES
        /// <summary>
        /// ToString is called on sentCards, fromPile and toPile, so all three must be non-null
        /// here.
        /// </summary>
        public override string ToString()
        {
            return "MoveCard " + sentCards.ToString() + " from " + fromPile.ToString() + " to " + toPile.ToString();
        }
        #endregion

        #region GETTER
        /// <summary>
        /// For a Moving pile whose FromPileModel is set, returns that inner pile. A Moving pile
        /// with a null FromPileModel, or any other pile type, is returned as it is. The cast relies
        /// on the pileType check that comes before it.
        /// </summary>
        public CardPileModel GetOriginalFrom()
        {
            if (fromPile.pileType == CardPileType.Moving && ((MovingPileModel)fromPile).FromPileModel != null)
            {
                return ((MovingPileModel)fromPile).FromPileModel;
            }
            return fromPile;
        }
        #endregion
    }

    /// <summary>
    /// Same payload as MoveCardsFromPileToPile, with isRollback and fromAnimation left false.
    /// Because it is a subclass, a type test for MoveCardsFromPileToPile also matches it.
    /// </summary>
    public class UpdateMoveCardViewsFromPileToPile : MoveCardsFromPileToPile
    {
        /// <summary>
        /// This field hides the base functionName field instead of replacing it. Code that holds
        /// this event as a MoveCardsFromPileToPile reads "MoveCardsFromPileToPile", not this value.
        /// </summary>
        public string functionName = "UpdateMoveCardViewsFromPileToPile";
        public UpdateMoveCardViewsFromPileToPile(Card sentCard, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource) : base(sentCard, fromPile, toPile, moveCardSource)
        {

        }

        public UpdateMoveCardViewsFromPileToPile(List<Card> sentCards, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource) : base(sentCards, fromPile, toPile, moveCardSource)
        {

        }
    }

    /// <summary>
    /// Animated move request; obeyTheRules defaults to true. The two constructors without an
    /// AtFinish parameter leave callback null, so a receiver has to check it before invoking it.
    /// </summary>
    public class MoveCardsFromPileToPileWithAnimation : MoveCardsFromPileToPile
    {
        /// <summary>
        /// No constructor sets this field, so it stays null unless a holder assigns a
        /// MovingPileModel.
        /// </summary>
        public MovingPileModel useReservedMovingPile = null;
        public string functionName = "MoveCardsFromPileToPileWithAnimation";

        public bool obeyTheRules { get; private set; }
        public AtFinish callback { get; private set; }

        public MoveCardsFromPileToPileWithAnimation(Card sentCard, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, bool obeyTheRules = true)
            : base(sentCard, fromPile, toPile, moveCardSource, false, false)
        {
            this.obeyTheRules = obeyTheRules;
            this.moveCardSource = moveCardSource;
        }

        public MoveCardsFromPileToPileWithAnimation(List<Card> sentCards, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, bool obeyTheRules = true)
            : base(sentCards, fromPile, toPile, moveCardSource, false, false)
        {
            this.obeyTheRules = obeyTheRules;
            this.moveCardSource = moveCardSource;
        }

        public MoveCardsFromPileToPileWithAnimation(Card sentCard, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, AtFinish callback, bool obeyTheRules = true)
            : base(sentCard, fromPile, toPile, moveCardSource, false, false)
        {
            this.obeyTheRules = obeyTheRules;
            this.moveCardSource = moveCardSource;
            this.callback = callback;
        }

        public MoveCardsFromPileToPileWithAnimation(List<Card> sentCards, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, AtFinish callback, bool obeyTheRules = true)
            : base(sentCards, fromPile, toPile, moveCardSource, false, false)
        {
            this.obeyTheRules = obeyTheRules;
            this.moveCardSource = moveCardSource;
            this.callback = callback;
        }
    }

    /// <summary>
    /// Asks a moving pile to animate toward a target over animationTime. Each constructor fills
    /// only one target: the pile overload leaves targetCardModel null, and the card overload leaves
    /// toNextCardInPileModel null, so a receiver must check which one is set.
    /// </summary>
    public class MovingPileAnimateTo : BoardChannel
    {
        public MovingPileAnimateTo(CardPileModel movingPileModel, CardPileModel toNextCardInPileModel, float animationTime)
        {
            this.movingPileModel = movingPileModel;
            this.toNextCardInPileModel = toNextCardInPileModel;
            this.animationTime = animationTime;
        }

        public MovingPileAnimateTo(CardPileModel movingPileModel, Card targetCard, float animationTime)
        {
            this.movingPileModel = movingPileModel;
            this.animationTime = animationTime;
            this.targetCardModel = targetCard;
        }

        public CardPileModel movingPileModel { get; private set;}
        public CardPileModel toNextCardInPileModel { get; private set;}
        public Card targetCardModel { get; private set;}
        /// <summary>
        /// Stored as given with no range check, so zero or negative times pass through unchanged.
        /// </summary>
        public float animationTime { get; private set;}
    }
    #endregion

    #region Drag Card
    /// <summary>
    /// Holds both the pile view the drag began on and the moving pile view. Both are public fields
    /// and can be reassigned after construction.
    /// </summary>
    public class MovingPileStartDrag : BoardChannel
    {
        public CardPileViewModel sourcePileView;
        public CardPileViewModel movingPileView;
        public string functionName = "MovingPileStartDrag";
        public MovingPileStartDrag(CardPileViewModel sourcePileView, CardPileViewModel movingPileView)
        {
            this.sourcePileView = sourcePileView;
            this.movingPileView = movingPileView;
        }
    }

    /// <summary>
    /// Carries only the pointer data for one drag step.
    /// </summary>
    public class MovingPileDrag : BoardChannel
    {
        public MHPointerEventData e;
        public string functionName = "MovingPileDrag";
        public MovingPileDrag(MHPointerEventData e)
        {
			this.e = e;
        }
    }

    public class MovingPileEndDrag : BoardChannel
    {
        /// <summary>
        /// Starts false, and the constructor does not touch it. It is public, so any holder can
        /// record whether the drop was accepted; until one does, every reader sees false.
        /// </summary>
        public bool destinationWasValidAndMoveWasMade;


        public MovingPileEndDrag(MHPointerEventData e, CardViewModel cardViewModel)
        {
            this.e = e;
            this.cardViewModel = cardViewModel;
        }

        public MHPointerEventData e
        {
            get;
            private set;
        }

        public CardViewModel cardViewModel
        {
            get;
            private set;
        }
    }
    #endregion

    #region Touch Card
    /// <summary>
    /// A touch on a card view, with the pointer data, whether the touch began a drag, and an
    /// AtFinish callback for reporting success. All four are fixed at construction.
    /// </summary>
    public class TouchCard : BoardChannel
    {
        public TouchCard(CardViewModel touchedCard, AtFinish callback, bool isStartDrag, MHPointerEventData pointerData)
        {
            this.touchedCard = touchedCard;
            this.callback = callback;
            this.isStartDrag = isStartDrag;
            this.pointerData = pointerData;
        }

        public bool isStartDrag
        {
            get;
            private set;
        }

        public CardViewModel touchedCard
        {
            get;
            private set;
        }

        public AtFinish callback
        {
            get;
            private set;
        }

        public MHPointerEventData pointerData
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Outcome of a touch; carries only the card view that was touched.
    /// </summary>
    public class TouchCardSucceded : BoardChannel
    {
        public TouchCardSucceded(CardViewModel cardViewModel)
        {
            this.cardViewModel = cardViewModel;
        }

        public CardViewModel cardViewModel
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// Failure counterpart of TouchCardSucceded, with the same single card view.
    /// </summary>
    public class TouchCardFailed : BoardChannel
    {
        public TouchCardFailed (CardViewModel cardViewModel)
        {
            this.cardViewModel = cardViewModel;
        }

        public CardViewModel cardViewModel 
        {
            get;
            private set;
        }
    }
    #endregion

    #region Card Highlight
    /// <summary>
    /// Highlight and dehighlight requests address views (CardViewModel, CardPileViewModel). The
    /// After...HighlightChanged events further down carry card and pile models instead.
    /// </summary>
    public class RequestCardHighlight : BoardChannel
    {
        public RequestCardHighlight(CardViewModel cardToHighlight)
        {
            this.cardToHighlight = cardToHighlight;
        }

        public CardViewModel cardToHighlight {get; private set;}

    }

    public class RequestCardDehighlight : BoardChannel
    {
        public string functionName = "RequestCardDehighlight";
        public CardViewModel cardToDehighlight {get; private set;}

        public RequestCardDehighlight(CardViewModel cardToDehighlight)
        {
            this.cardToDehighlight = cardToDehighlight;
        }
    }

    public class RequestPileHighlight : BoardChannel
    {
        public string functionName = "RequestPileHighlight";
        public RequestPileHighlight(CardPileViewModel pileToHighlight)
        {
            this.pileToHighlight = pileToHighlight;
        }

        public CardPileViewModel pileToHighlight { get; private set; }
    }

    public class RequestPileDehighlight : BoardChannel
    {
        public string functionName = "RequestPileDehighlight";
        public RequestPileDehighlight(CardPileViewModel pileToDehighlight)
        {
            this.pileToDehighlight = pileToDehighlight;
        }

        public CardPileViewModel pileToDehighlight { get; private set; }
    }
    #endregion

    #region Buttons
    /// <summary>
    /// Records the MoveCardSource of the reset. UndoDeckReset and the hint events below carry no
    /// data and are told apart by type alone.
    /// </summary>
    public class DeckReset : BoardChannel
    {
        public string functionName = "DeckReset";
        public DeckReset(MoveCardSource moveCardSource)
        {
            this.moveCardSource = moveCardSource;
        }

        public MoveCardSource moveCardSource {get; private set;}
    }

    public class UndoDeckReset : BoardChannel
    {
        public string functionName = "UndoDeckReset";
    }

    public class HintActionEvent : BoardChannel
    {
        public string functionName = "HintActionEvent";
    }

    public class HintActionEventValid : BoardChannel
    {
        public string functionName = "HintActionEventValid";
    }

    public class AutoHintActionEvent : BoardChannel
    {
        public string functionName = "AutoHintActionEvent";

    }

    /// <summary>
    /// shouldBeTracked starts true, and only the two-argument constructor can set it to false.
    /// </summary>
    public class HintAnimationRequestEvent : BoardChannel
    {
        public HintPowerUp.Hint hint;
        public string functionName = "HintAnimationRequestEvent";
        public bool shouldBeTracked = true;
        public HintAnimationRequestEvent(HintPowerUp.Hint hint)
        {
            this.hint = hint;
        }

        public HintAnimationRequestEvent(HintPowerUp.Hint hint, bool shouldTrack)
        {
            this.hint = hint;
            this.shouldBeTracked = shouldTrack;
        }
    }

    public class HintStateEvent : BoardChannel
    {
        public HintPowerUp.HintState state;
        public string functionName = "HintStateEvent";
        public HintStateEvent(HintPowerUp.HintState state)
        {
            this.state = state;
        }
    }

    /// <summary>
    /// payIfLimited is true when the constructor is called without an argument.
    /// </summary>
    public class UndoActionEvent : BoardChannel
    {
        public string functionName = "UndoActionEvent";
        
        public UndoActionEvent(bool payIfLimited = true)
        {
            this.payIfLimited = payIfLimited;
        }

        public bool payIfLimited { get; private set; }
    }

    public class UndoActionEventValid : BoardChannel
    {
        public string functionName = "UndoActionEventValid";
    }

    /// <summary>
    /// shouldBeActive is a public field copied from the constructor argument, so it can be changed
    /// afterwards.
    /// </summary>
    public class UndoButtonChangeState : BoardChannel
    {
        public bool shouldBeActive;
        public string functionName = "UndoButtonChangeState";
        public UndoButtonChangeState(bool active)
        {
            this.shouldBeActive = active;
        }
    }
    #endregion

    #region Card & Pile
    /// <summary>
    /// Post-change notifications carry models (card, pile, board) rather than views, each set once
    /// in the constructor.
    /// </summary>
    public class AfterCardTurnFace : BoardChannel
    {
        public string functionName = "AfterCardTurnFace";

        public AfterCardTurnFace(Card card, CardPileModel pile, SolitaireBoardModel board)
        {
            this.card = card;
            this.pile = pile;
            this.board = board;
        }

        public Card                card { get; private set; }
        public CardPileModel       pile { get; private set; }
        public SolitaireBoardModel board { get; private set; }
    }

    public class AfterCardHighlightChanged : BoardChannel
    {
        public string functionName = "AfterCardHighlightChanged";
        public AfterCardHighlightChanged(Card card, SolitaireBoardModel board)
        {
            this.card = card;
            this.board = board;
        }

        public Card                card { get; private set; }
        public SolitaireBoardModel board { get; private set; }
    }

    public class AfterPileHighlightChanged : BoardChannel
    {
        public string functionName = "AfterPileHighlightChanged";
        public AfterPileHighlightChanged(CardPileModel pile, SolitaireBoardModel board)
        {
            this.pile = pile;
            this.board = board;
        }

        public CardPileModel       pile { get; private set; }
        public SolitaireBoardModel board { get; private set; }
    }

    /// <summary>
    /// Carries the moved cards and both piles once the cards have arrived. movedCardWasFirstVisible
    /// is a public field that no constructor sets, so it reads false unless a holder assigns it.
    /// </summary>
    public class AfterCardsReachedDestination : BoardChannel
    {
        public AfterCardsReachedDestination(List<Card> cards, CardPileModel pileFrom, CardPileModel pileTo, SolitaireBoardModel board, MoveCardSource moveCardSource)
        {
            this.cards = cards;
            this.pileFrom = pileFrom;
            this.pileTo = pileTo;
            this.board = board;
            this.moveCardSource = moveCardSource;
        }

        public bool movedCardWasFirstVisible;
        public List<Card> cards {get; private set;}
        public CardPileModel pileFrom { get; private set; }
        public CardPileModel pileTo { get; private set; }
        public SolitaireBoardModel board { get; private set; }
        public MoveCardSource moveCardSource {get; private set;}
        public string functionName = "AfterCardsReachedDestination";
        /// <summary>
        /// For a Moving pileFrom this returns its FromPileModel whatever that holds, null included.
        /// MoveCardsFromPileToPile.GetOriginalFrom instead returns the moving pile itself when
        /// FromPileModel is null.
        /// </summary>
        public CardPileModel GetOriginalFrom()
        {
            if (pileFrom.pileType == CardPileType.Moving)
            {
                return ((MovingPileModel)pileFrom).FromPileModel;
            }
            return pileFrom;
        }
        /// <summary>
        /// Returns the element at index cards.Count - 1; with three cards that is index 2. The list
        /// must hold at least one card: for an empty list the index is -1 and List&lt;T&gt; throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public Card GetLastCard()
        {
            return cards[cards.Count -1];
        }
    }
    #endregion
    #region Magic
    /// <summary>
    /// The parameterless constructor leaves callback null.
    /// </summary>
    public class MagicActionEvent : BoardChannel
    {

        public string functionName = "MagicActionEvent";
        public MagicActionEvent()
        {

        }

        public MagicActionEvent(AtFinish finishCallback)
        {
            callback = finishCallback;
        }

        public AtFinish callback { get; private set; }
    }

    public class MagicAtChanceActionEvent : BoardChannel
    {
        /// <summary>
        /// Stored exactly as passed, with no range check.
        /// </summary>
        public int probabilityToUseMagic;

        public MagicAtChanceActionEvent(int probability)
        {
            probabilityToUseMagic = probability;
        }

    }

    public class AnimateMagicButton : BoardChannel 
    {
        public AnimateMagicButton()
        {

        }
    }

    /// <summary>
    /// shouldAnimate defaults to true when no argument is given.
    /// </summary>
    public class AnimateBeingBehind : BoardChannel
    {
        public bool shouldAnimate;

        public AnimateBeingBehind(bool animate = true)
        {
            shouldAnimate = animate;
        }
    }

    /// <summary>
    /// Names the card the magic move will take, the pile it leaves and a suit, each held in a
    /// public field.
    /// </summary>
    public class WhichCardWillMoveWithMagic : BoardChannel
    {
        public Card cardToMoveWithMagic;
        public CardPileModel fromPile;
        public CardSuit cardsuit;

        public WhichCardWillMoveWithMagic(Card card, CardPileModel origin, CardSuit suit)
        {
            cardToMoveWithMagic = card;
            fromPile = origin;
            this.cardsuit = suit;
        }
    }

    /// <summary>
    /// Unlike most callbacks here, completion is a UnityAction with no arguments. It can signal
    /// that the move ended, but not whether it succeeded.
    /// </summary>
    public class CardMovedByMagic : BoardChannel
    {
        /// <summary>
        /// CardView that is moved by Magic.
        /// </summary>
        public CardViewModel cardViewModel;

        public CardMovedByMagic(CardViewModel c, UnityAction finishCallback)
        {
            this.cardViewModel = c;
            this.callback = finishCallback;
        }

        public UnityAction callback { get; private set; }
    }

    /// <summary>
    /// Pairs an AtFinish callback, which passes a success flag, with the MoveCardSource of the
    /// reveal.
    /// </summary>
    public class AnimateMagicCardReveal : BoardChannel
    {
        public Card card;

        public AnimateMagicCardReveal(Card c, MoveCardSource source, AtFinish finishCallback)
        {
            card = c;
            this.moveCardSource = source;
            this.callback = finishCallback;
        }

        public AtFinish callback { get; private set; }

        public MoveCardSource moveCardSource { get; private set; }
    }

    public class MagicStateEvent : BoardChannel
    {
        public MagicPowerUp.MagicState state;
        public string functionName = "MagicStateEvent";
        public MagicStateEvent(MagicPowerUp.MagicState state)
        {
            this.state = state;
        }
    }

    #endregion

    #region Score
    /// <summary>
    /// The two-argument constructor leaves player null.
    /// </summary>
    public class ScoreUpdateEvent : BoardChannel
    {
        public string functionName = "ScoreUpdateEvent";

        public ScoreUpdateEvent(int newScore, int oldScore)
        {
            score = newScore;
            this.oldScore = oldScore;
        }

        public ScoreUpdateEvent(int newScore, int oldScore, Player user)
        {
            score = newScore;
            this.oldScore = oldScore;
            player = user;
        }

        public int oldScore { get; private set; }
        public int score { get; private set; }

        public Player player { get; private set; }

        /// <summary>
        /// True when the score rose or stayed the same. A new score of 120 over an old 100 gives
        /// true, 100 over 100 gives true, and 90 over 100 gives false.
        /// </summary>
        public bool isPositive()
        {
            return score >= oldScore;
        }
    }
    #endregion

    #region StatusBar
    public class EnableNewGameButton : BoardChannel
    {
        public string functionName = "EnableNewGameButton";
        public EnableNewGameButton()
        {

        }
    }
    #endregion

    #region Game Finish Flow
    public class StartEndGameTimer : BoardChannel 
    { 
        /// <summary>
        /// This constructor leaves timer null; the two-argument one also stores a SmarterTimer
        /// instance.
        /// </summary>
        public StartEndGameTimer(Player user)
        {
            player = user;
        }

        public StartEndGameTimer(Player user, Jalbelio.Timers.SmarterTimer timer)
        {
            player = user;
            this.timer = timer;
        }

        public Player player { get; private set; }

        public Jalbelio.Timers.SmarterTimer timer { get; private set; }
    }

    public class StartNarrowLossTimer : BoardChannel
    {
        /// <summary>
        /// Holds the constructor's time argument unchanged; no unit conversion happens here.
        /// </summary>
        public int minutes;
        public string functionName = "StartNarrowLossTimer";

        public StartNarrowLossTimer(int time)
        {
            this.minutes = time;
        }
    }

    public class ElapsedEndGameTimer : BoardChannel
    {
        public Player player;
        public string functionName = "ElapsedEndGameTimer";
        /// <summary>
        /// Parameterless construction leaves player null.
        /// </summary>
        public ElapsedEndGameTimer()
        {

        }

        public ElapsedEndGameTimer(Player player)
        {
            this.player = player;
        }
    }

    public class Elapsed20SecondsTimer : BoardChannel
    {
        public string functionName = "Elapsed20SecondsTimer";
        public Elapsed20SecondsTimer()
        {

        }
    }

    public class UserFinishedGame : BoardChannel
    {
        public Player user;
        public bool finished4k;
        public bool isStuck;
        public string functionName = "UserFinishedGame";

        /// <summary>
        /// The gotStuck argument is stored in the isStuck field.
        /// </summary>
        public UserFinishedGame(Player user, bool finished4k, bool gotStuck) 
        {
            this.user = user;
            this.finished4k = finished4k;
            this.isStuck = gotStuck;
        }
    }

    public class UserGotStuck : BoardChannel
    {
        public Player user;
        public string functionName = "UserGotStuck";

        public UserGotStuck(Player user)
        {
            this.user = user;
        }
    }

    public class PlayerSentAllCards : BoardChannel
    {
        public Player player;
        public string functionName = "PlayerSentAllCards";

        public PlayerSentAllCards(Player player)
        {
            this.player = player;
        }
    }

    /// <summary>
    /// The start and finish markers for the send-to-foundation animation carry no data.
    /// </summary>
    public class SendToFoundationAnimationStarted : BoardChannel
    {
        public string functionName = "SendToFoundationAnimationStarted";
        public SendToFoundationAnimationStarted()
        {

        }
    }

    public class SendToFoundationAnimationFinished : BoardChannel
    {
        public string functionName = "SendToFoundationAnimationFinished";
        public SendToFoundationAnimationFinished()
        {

        }
    }

    public class GridLayoutGroupUpdatedSpacing : BoardChannel
    {
        /// <summary>
        /// The new spacing is stored as given.
        /// </summary>
        public float newSpacing;
        public string functionName = "GridLayoutGroupUpdatedSpacing";
        public GridLayoutGroupUpdatedSpacing(float spacing)
        {
            newSpacing = spacing;
        }
    }

    /// <summary>
    /// Carries the same move data as MoveCardsFromPileToPile plus animationDuration, but derives
    /// from BoardChannel directly, so a type test for MoveCardsFromPileToPile fails on it. Every
    /// constructor argument is required, including isRollback.
    /// </summary>
    public class MoveCardsFromPileToPileStart : BoardChannel
    {
        /// <summary>
        /// The constructor does not set these view-model fields, so they stay null until a holder
        /// fills them.
        /// </summary>
        public List<CardViewModel> sentCardsVM;
        public CardPileViewModel fromPileVM;
        public CardPileViewModel toPileVM;

        public MoveCardsFromPileToPileStart(List<Card> sentCards, CardPileModel fromPile, CardPileModel toPile, MoveCardSource moveCardSource, bool isRollback, float animationDuration)
        {
            this.sentCards = sentCards;
            this.fromPile = fromPile;
            this.toPile = toPile;
            this.moveCardSource = moveCardSource;
            this.isRollback = isRollback;
            this.animationDuration = animationDuration;
        }

        public List<Card> sentCards{ get; set;}
        public CardPileModel fromPile { get; private set;}
        public CardPileModel toPile { get; private set;}
        public MoveCardSource moveCardSource{ get; protected set;}
        public bool isRollback{ get; protected set;}
        public float animationDuration{ get; protected set;}
    }

    /// <summary>
    /// Carries no data; the type alone is the signal.
    /// </summary>
    public class BoardGeneratedCards : BoardChannel
    {
    }

    public class MoveCardFailed : BoardChannel
    {
        /// <summary>
        /// Keeps the caller's list of cards that failed to move, without copying it.
        /// </summary>
        public MoveCardFailed(List<Card> cards)
        {
            this.cards = cards;
        }

        public List<Card> cards {get; private set;}

    }

    public class CheckFaceDownCards : BoardChannel
    {
        public bool hasFaceDownCards;
        public CheckFaceDownCards(bool hasFaceDownCards)
        {
            this.hasFaceDownCards = hasFaceDownCards;
        }
    }

    public class AutoWin : BoardChannel
    {
        public bool searchFaceDownCards;
        /// <summary>
        /// searchFaceDownCards defaults to false.
        /// </summary>
        public AutoWin(bool searchFaceDownCards = false)
        {
            this.searchFaceDownCards = searchFaceDownCards;
        }
    }
    #endregion

    /// <summary>
    /// Completion callback used by several events above. It is declared inside BoardChannel, so
    /// outside code names it BoardChannel.AtFinish, and it receives a single success flag.
    /// </summary>
    public delegate void AtFinish(bool success);
}
