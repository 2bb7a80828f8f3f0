using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Jalbelio.Base;

namespace AlraVex
{
	/// <summary>
	/// How a pile view lays out its card views.
	/// </summary>
	public interface ICardPileViewBehaviour
	{
		void ArrangeCardViews();
	}

	/// <summary>
	/// One pile on screen: its card views are children of container, in the model's order, laid
	/// out as a deck (draw, discard, foundation, moving) or a tableau pile. A tap on the draw pile
	/// turns a card, or resets the deck when it is empty.
	/// </summary>
	public class CardPileViewModel : MHBehaviour, IPointerClickHandler
	{
		public Transform container;
		public GameObject highlight;

		protected CardPileModel model;
		protected SolitaireBoardViewModel boardView;
		protected ICardPileViewBehaviour behaviour;
		protected List<CardViewModel> views = new List<CardViewModel>();

		public void AttachModel(CardPileModel model, SolitaireBoardViewModel boardView)
		{
			this.model = model;
			this.boardView = boardView;
			gameObject.name = model.pileType.ToString();
			if (model.pileType != CardPileType.Tableau)
			{
				behaviour = new CardPileViewBehaviourDeck(views, this);
			}
			else if (boardView.maxHeightForTableau > 0)
			{
				behaviour = new CardPileViewBehaviourPileDynamic(views, this, boardView.maxHeightForTableau);
			}
			else
			{
				behaviour = new CardPileViewBehaviourPile(views, this);
			}
			UpdateHighlight();
		}

		public CardPileModel GetModel()
		{
			return model;
		}

		/// <summary>
		/// Puts the card views held in container in the model's order and lays them out; each one
		/// goes from where it stood to its place.
		/// </summary>
		public void ArrangeCardViews()
		{
			views.Clear();
			List<Vector3> starts = new List<Vector3>();
			foreach (Card card in model.cards)
			{
				CardViewModel view;
				if (boardView.cardModelToViewModel.TryGetValue(card, out view) && view.transform.parent == container)
				{
					view.transform.SetSiblingIndex(views.Count);
					views.Add(view);
					starts.Add(view.transform.position);
				}
			}
			behaviour.ArrangeCardViews();
			for (int i = 0; i < views.Count; i++)
			{
				boardView.MoveToPlace(views[i].transform, starts[i]);
			}
		}

		public void UpdateHighlight()
		{
			highlight.SetActive(model.highlight == PileHighlight.HIGHLIGHTED);
		}

		public void OnPointerClick(PointerEventData e)
		{
			if (model != null && model.pileType == CardPileType.Deck_Draw)
			{
				model.board.Draw(BoardChannel.MoveCardSource.PLAYER_INPUT);
			}
		}
	}
}
