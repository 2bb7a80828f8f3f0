using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.MHResources;

namespace AlraVex
{
	/// <summary>
	/// A board on screen: a pile view per pile that has a place on it, and a card view per card on
	/// those piles. The model moves at once; its views follow each arrival. Taps and drags of the
	/// card views come back here as board messages.
	/// </summary>
	public class SolitaireBoardViewModel : MHBehaviour
	{
		public GameObject animationLayer;
		public float moveDuration = 0.25f;
		public float hintDuration = 2f;
		/// <summary>
		/// Above 0, tableau piles taller than this share it (CardPileViewBehaviourPileDynamic).
		/// </summary>
		public float maxHeightForTableau;

		public Dictionary<Card, CardViewModel> cardModelToViewModel = new Dictionary<Card, CardViewModel>();
		public Dictionary<CardPileModel, CardPileViewModel> pileModelToViewModel = new Dictionary<CardPileModel, CardPileViewModel>();

		protected SolitaireBoardModel model;

		CardPileModel dragFrom;
		CardPileViewModel dragPile;
		List<CardViewModel> dragged;

		public SolitaireBoardModel getModel()
		{
			return model;
		}

		/// <summary>
		/// Makes the views of the board's piles; its cards get views as the board deals them.
		/// </summary>
		public void AttachModel(SolitaireBoardModel board)
		{
			model = board;
			AttachPiles();
			foreach (MovingPileModel pile in board.movingPiles)
			{
				AddPileView(pile, animationLayer.transform);
			}
			IEventBus bus = board.myBus;
			bus.AddListener<BoardChannel.AfterCardsReachedDestination>(this, AtCardsReachedDestination);
			bus.AddListener<BoardChannel.AfterCardTurnFace>(this, AtCardTurnFace);
			bus.AddListener<BoardChannel.AfterCardHighlightChanged>(this, e => UpdateCardView(e.card));
			bus.AddListener<BoardChannel.AfterPileHighlightChanged>(this, AtPileHighlightChanged);
			bus.AddListener<BoardChannel.TouchCard>(this, AtTouchCard);
			bus.AddListener<BoardChannel.MovingPileDrag>(this, AtMovingPileDrag);
			bus.AddListener<BoardChannel.MovingPileEndDrag>(this, AtMovingPileEndDrag);
			bus.AddListener<BoardChannel.HintAnimationRequestEvent>(this, AtHintAnimationRequest);
		}

		/// <summary>
		/// Gives the piles shown on this board their views (none in the base).
		/// </summary>
		protected virtual void AttachPiles()
		{
		}

		/// <summary>
		/// Puts a prefab in the slot of that name on this board and hands it to the setup.
		/// </summary>
		protected void Attach(string feature, string element, string slot, SlotChannel.CustomModalSetup setup)
		{
			eventBus.Publish(new SlotChannel.AttachPrefab(feature, element, slot, setup, gameObject));
		}

		/// <summary>
		/// A pile view from the pool in each named place of the container, for the piles in order.
		/// </summary>
		protected void AddPileViews(GameObject containerView, string placeName, IList<CardPileModel> piles)
		{
			for (int i = 0; i < piles.Count; i++)
			{
				AddPileView(piles[i], containerView.transform.Find(placeName + i));
			}
		}

		protected void AddPileView(CardPileModel pile, Transform place)
		{
			GameObject go = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("Pile", "Pile"));
			go.transform.SetParent(place, false);
			GameObjectHelper.ResetLocalPositionScaleRotation(go);
			CardPileViewModel view = go.GetComponent<CardPileViewModel>();
			view.AttachModel(pile, this);
			pileModelToViewModel[pile] = view;
		}

		void UpdateCardView(Card card)
		{
			CardViewModel view;
			if (cardModelToViewModel.TryGetValue(card, out view))
			{
				view.UpdateUI();
			}
		}

		/// <summary>
		/// The card shows its new face and its pile is laid out again for it.
		/// </summary>
		void AtCardTurnFace(BoardChannel.AfterCardTurnFace e)
		{
			UpdateCardView(e.card);
			CardPileViewModel pile;
			if (e.pile != null && pileModelToViewModel.TryGetValue(e.pile, out pile))
			{
				pile.ArrangeCardViews();
			}
		}

		void AtPileHighlightChanged(BoardChannel.AfterPileHighlightChanged e)
		{
			CardPileViewModel view;
			if (pileModelToViewModel.TryGetValue(e.pile, out view))
			{
				view.UpdateHighlight();
			}
		}

		/// <summary>
		/// The moved cards' views go to the destination's view (new ones come from the source's
		/// place), or back to the pool when the destination is not shown.
		/// </summary>
		void AtCardsReachedDestination(BoardChannel.AfterCardsReachedDestination e)
		{
			CardPileViewModel from, to;
			pileModelToViewModel.TryGetValue(e.pileFrom, out from);
			pileModelToViewModel.TryGetValue(e.pileTo, out to);
			List<CardViewModel> moved = new List<CardViewModel>();
			foreach (Card card in e.cards)
			{
				CardViewModel view;
				if (!cardModelToViewModel.TryGetValue(card, out view) && to != null)
				{
					view = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("Card", "Card")).GetComponent<CardViewModel>();
					view.transform.SetParent((from ?? to).container, false);
					GameObjectHelper.ResetLocalPositionScaleRotation(view.gameObject);
					view.AttachModel(card, model.myBus);
					cardModelToViewModel[card] = view;
				}
				if (to == null && view != null)
				{
					cardModelToViewModel.Remove(card);
					view.ReleaseObject();
				}
				else if (view != null)
				{
					view.UpdateUI();
					moved.Add(view);
				}
			}
			if (to != null)
			{
				MoveViews(moved, to);
			}
			if (from != null && from != to)
			{
				from.ArrangeCardViews();
			}
		}

		/// <summary>
		/// Takes the views into the pile's container, where they are laid out.
		/// </summary>
		void MoveViews(List<CardViewModel> views, CardPileViewModel to)
		{
			foreach (CardViewModel view in views)
			{
				view.transform.SetParent(to.container, true);
			}
			to.ArrangeCardViews();
		}

		/// <summary>
		/// A card view laid out away from where it stood travels to its place when the board moves
		/// with animations.
		/// </summary>
		public void MoveToPlace(Transform cardView, Vector3 start)
		{
			Vector3 place = cardView.localPosition;
			cardView.DOKill();
			if (model.moveWithAnimations && cardView.position != start)
			{
				cardView.position = start;
				cardView.DOLocalMove(place, moveDuration);
			}
		}

		/// <summary>
		/// A tap turns the draw pile or sends the card where it can go; the start of a drag lifts the
		/// card and the cards above it into a moving pile.
		/// </summary>
		void AtTouchCard(BoardChannel.TouchCard e)
		{
			Card card = e.touchedCard.GetCard();
			CardPileModel pile = model.cardModelToPileModel[card];
			if (e.isStartDrag)
			{
				StartDrag(card, pile);
			}
			else if (pile.pileType == CardPileType.Deck_Draw)
			{
				model.Draw(BoardChannel.MoveCardSource.PLAYER_INPUT);
			}
			else
			{
				model.SendCardToBestPile(card, BoardChannel.MoveCardSource.PLAYER_INPUT);
			}
		}

		void StartDrag(Card card, CardPileModel from)
		{
			MovingPileModel moving = model.GetFirstFreeMovingPile(false);
			if (dragged != null || moving == null || from.pileType == CardPileType.Deck_Draw || !model.cardRules.CardCanBeMovedFrom(card, from))
			{
				return;
			}
			dragFrom = from;
			dragPile = pileModelToViewModel[moving];
			dragPile.transform.position = cardModelToViewModel[card].transform.position;
			dragged = new List<CardViewModel>();
			for (int i = from.cards.IndexOf(card); i < from.cards.Count; i++)
			{
				CardViewModel view = cardModelToViewModel[from.cards[i]];
				from.cards[i].hasViewInTransit = true;
				view.transform.DOKill();
				view.transform.SetParent(dragPile.container, true);
				dragged.Add(view);
			}
			model.myBus.Publish(new BoardChannel.MovingPileStartDrag(pileModelToViewModel[from], dragPile));
		}

		void AtMovingPileDrag(BoardChannel.MovingPileDrag e)
		{
			if (dragged != null)
			{
				dragPile.transform.position += (Vector3)e.e.eventData.delta;
			}
		}

		/// <summary>
		/// Asks for the move onto the pile under the pointer; the cards go back where they were when
		/// there is none or the rules refuse it.
		/// </summary>
		void AtMovingPileEndDrag(BoardChannel.MovingPileEndDrag e)
		{
			if (dragged == null)
			{
				return;
			}
			List<CardViewModel> views = dragged;
			dragged = null;
			views.ForEach(v => v.GetCard().hasViewInTransit = false);
			GameObject over = e.e.eventData.pointerCurrentRaycast.gameObject;
			CardPileViewModel target = over == null ? null : over.GetComponentInParent<CardPileViewModel>();
			bool moved = false;
			if (target != null && target.GetModel().pileType != CardPileType.Moving)
			{
				model.myBus.Publish(new BoardChannel.MoveCardsFromPileToPileWithAnimation(views[0].GetCard(), dragFrom, target.GetModel(),
					BoardChannel.MoveCardSource.PLAYER_INPUT, ok => moved = ok));
			}
			if (!moved)
			{
				MoveViews(views, pileModelToViewModel[dragFrom]);
			}
			e.destinationWasValidAndMoveWasMade = moved;
		}

		/// <summary>
		/// Shows the hinted card and the pile it can go to for a while; a reveal hint plays the
		/// magic button.
		/// </summary>
		void AtHintAnimationRequest(BoardChannel.HintAnimationRequestEvent e)
		{
			if (e.hint.GetHintType() == HintPowerUp.HintType.Magic)
			{
				EventBus.Instance.Publish(new BoardChannel.AnimateMagicButton());
				return;
			}
			Card card = e.hint.GetCard();
			CardPileHighlighter dest = pileModelToViewModel[e.hint.GetDestination()].GetComponent<CardPileHighlighter>();
			if (card != null)
			{
				card.SetHighlight(true);
			}
			dest.AtSelect();
			DOTween.Sequence().AppendInterval(hintDuration).AppendCallback(() =>
			{
				if (card != null)
				{
					card.SetHighlight(false);
				}
				if (dest != null)
				{
					dest.AtDeselect();
				}
			});
		}

		void OnDestroy()
		{
			if (model != null)
			{
				model.myBus.RemoveAllListeners(this);
			}
		}
	}
}
