/*
 * Lays out a pile as a vertical cascade, where each card sits below the one before by a step that
 * depends on its kind: face down, face up but blocked, the first unblocked card, the card after it
 * (which gets a wider gap), or a later card. ArrangeCardViews sizes the steps from the first
 * card's height, refreshes the face-down and blocked counts from the pile model, then walks the
 * views in list order and sets each one's sibling index and local position.
 * GetNextVisibleCardLocalPosition runs the same two steps and returns the slot just past the last
 * card.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalbelio.Base;


namespace AlraVex
{
	public class CardPileViewBehaviourPile : MHModel, ICardPileViewBehaviour
	{
		protected List<CardViewModel> views;
		protected CardPileType pileType;
		protected CardPileViewModel pileVM;

		/// <summary>
		/// These static fields are shared by every instance of this class and its subclasses, so
		/// the pile laid out last sets the steps that all piles read. Once computed, all four are
		/// negative, so each step moves a card down in local space.
		/// </summary>
		protected static float cardDownYOffsetPX = 0;
		protected static float cardUpBlockedYOffsetPX;
		protected static float cardUpYOffsetPX;
		protected static float secondUpCardYOffsetPX;

		/// <summary>
		/// Per-layout counts copied from the pile model by Calculations; GetYOffsetForCardView
		/// reads them, so they must be refreshed before any offset is requested.
		/// </summary>
		protected byte facedownCards;
		protected byte faceupBlockedCards;

		public CardPileViewBehaviourPile(List<CardViewModel> viewList, CardPileViewModel pileVM)
		{
			this.views = viewList;
			this.pileType = pileVM.GetModel().pileType;
			this.pileVM = pileVM;
		}

		public void Reset()
		{
			this.views = null;
			this.pileVM = null;
		}
		
		public void ArrangeCardViews()
		{
			if (this.views.Count == 0) 
			{
				return;
			}
			
			// The steps are set from the first card's height and the counts are refreshed; both
			// must be current before the loop below calls GetYOffsetForCardView.
			CalculateOffsetsForCardView(this.views[0]);
			Calculations();

			int index = 0;
			foreach (CardViewModel view in this.views)
			{
				if ((view.gameObject.transform.parent != this.pileVM.container)) 
				{
					Debug.LogError("Card view found in views, but is not my child " + this.pileVM.GetModel().ToString() + " card " + view.GetCard().ToString());
				}

				// A card flagged this way keeps its own position and sibling index, but index
				// still advances, so the cards after it keep their usual slots.
				if (view.GetCard ().ignoreArrangeCardForMagicCard) 
				{
					index++;
					continue;
				}

				// Sibling order follows list order, so later cards draw over earlier ones.
				view.gameObject.transform.SetSiblingIndex (index);
				
				view.gameObject.transform.localPosition = new Vector3(
					GetXOffsetForCardView(index), GetYOffsetForCardView(index));

				index++;
			}
		}
		
		protected virtual void CalculateOffsetsForCardView(CardViewModel oneRandomCardView)
		{
			if (cardDownYOffsetPX > 0) {
				return;
			}
			
			// With a card height of 200, the steps become -20 for face down, -60 for face up and
			// for blocked, and -100 for the wide gap.
			float cardSize = oneRandomCardView.gameObject.GetComponent<RectTransform>().sizeDelta.y;
			
			// CARD DOWN_Y_OFFSET
			cardDownYOffsetPX = -(cardSize * 0.1f);

			// CardUP_Y_OFFSET
			cardUpYOffsetPX = -(cardSize * 0.3f);
			
			// UP_Blocked_Y_OFFSET
			cardUpBlockedYOffsetPX = -(cardSize * 0.3f);
			
			// SECOND_UP_Y_OFFSET
			secondUpCardYOffsetPX = -(cardSize * 0.5f);
		}
		
		protected virtual float GetXOffsetForCardView(int index)
		{
			return 0;
		}
		
		/// <summary>
		/// Trace with 2 face-down cards, 1 blocked face-up card and steps of -20, -60 and -100:
		/// index 1 gives -20, 2 gives -40, 3 gives -100, 4 gives -200 and 5 gives -260.
		/// </summary>
		protected virtual float GetYOffsetForCardView(int index)
		{
			if (index == 0 || views.Count == 0)
			{
				return 0;
			}
	
			float totalFacedownCardsOffset = cardDownYOffsetPX * facedownCards;
			float totalUpCardsBlockedOffset = cardUpBlockedYOffsetPX * faceupBlockedCards;

			if (index < facedownCards) 
			{
				return (cardDownYOffsetPX * index);
			}
			
			if(index < (facedownCards + faceupBlockedCards))
			{
				return (totalFacedownCardsOffset + cardUpBlockedYOffsetPX * (index - facedownCards));
			}

			float upperCardsYOffset = totalFacedownCardsOffset + totalUpCardsBlockedOffset;

			if (index == (facedownCards + faceupBlockedCards)) 	// second card last blocked
			{
				return upperCardsYOffset;
			}
			
			if (index == (facedownCards + faceupBlockedCards + 1))
			{
				return upperCardsYOffset + secondUpCardYOffsetPX;
			}
			
			byte yMultiplier = (byte)(index - facedownCards - faceupBlockedCards - 1);
			return (upperCardsYOffset + secondUpCardYOffsetPX + cardUpYOffsetPX * yMultiplier);
		}

		private void Calculations()
		{
			facedownCards = this.pileVM.GetModel().GetFaceDownCardsCount();
			// The model's blocked count includes the face-down cards, so subtracting them leaves
			// only the blocked face-up ones: 5 blocked with 2 face down gives 3.
			faceupBlockedCards = (byte)(this.pileVM.GetModel().GetBlockedCardsCount() - facedownCards);
		}

		public Vector3 GetNextVisibleCardLocalPosition()
		{
			// The offsets are shared by every pile, so they are worked out again for this one.
			if (this.views.Count > 0)
			{
				CalculateOffsetsForCardView(this.views[0]);
			}
			Calculations();
			// Using views.Count as the index gives the slot one past the last card, which is where
			// a card added next would land.
			return new Vector3(GetXOffsetForCardView(views.Count),GetYOffsetForCardView(views.Count));
		}
	}
}
