/*
 * Lays out a deck by placing every card view at the local origin, so the cards sit exactly on top
 * of each other and the next card's position is zero too; Reset drops the list and pile
 * references.
 */
using UnityEngine;
using System.Collections.Generic;
using Jalbelio.Base;

namespace AlraVex
{
	public class CardPileViewBehaviourDeck : MHModel, ICardPileViewBehaviour
	{
		protected CardPileViewModel pileVM;
		protected List<CardViewModel> views;
		
		public CardPileViewBehaviourDeck(List<CardViewModel> viewList, CardPileViewModel pileVM)
		{
			this.views = viewList;
			this.pileVM = pileVM;
		}

		public void Reset()
		{
			this.views = null;
			this.pileVM = null;
		}
		
		public void ArrangeCardViews()
		{
			foreach (CardViewModel view in this.views)
			{
				view.gameObject.transform.localPosition = Vector3.zero;
			}
		}

		public Vector3 GetNextVisibleCardLocalPosition()
		{
			return Vector3.zero;
		}
	}
}
