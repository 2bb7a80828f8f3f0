/*
 * Narrows the pile's step sizes so that a tall pile fits within maxHeightForTableau. It first sets
 * the default steps, then estimates the pile's height as one full card plus every step. When that
 * estimate exceeds the limit, it halves the face-down step, trims the wide gap and shares the
 * leftover height evenly among the ordinary face-up steps. The base class still places the cards,
 * using these shared values.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalbelio.Base;


namespace AlraVex
{
	public class CardPileViewBehaviourPileDynamic : CardPileViewBehaviourPile
	{
		protected float maxHeightForTableau;

		protected float heightReservedForFaceDown;
		protected float heightReservedForSelected;
		protected float heightReservedForAllFaceUpNotSelected;

		protected bool firstCardMoreSpace;
		
		public CardPileViewBehaviourPileDynamic(List<CardViewModel> viewList, CardPileViewModel pileVM, float maxHeightForTableau, bool firstCardMoreSpace = true) 
			: base(viewList, pileVM)
		{
			this.maxHeightForTableau = maxHeightForTableau;
			this.firstCardMoreSpace = firstCardMoreSpace;
		}

		/// <summary>
		/// Unlike the base version, this leaves cardUpBlockedYOffsetPX untouched, so blocked
		/// face-up cards use whatever value that shared field already holds.
		/// </summary>
		protected override void CalculateOffsetsForCardView(CardViewModel oneRandomCardView)
		{
			if (cardDownYOffsetPX > 0) {
				return;
			}
			
			float cardSize = oneRandomCardView.gameObject.GetComponent<RectTransform>().sizeDelta.y;
			int faceDownCardsCount;
			int faceUpCardsCount;
			int selectedCardsCount;
			// The wide gap below the first face-up card is 0.5 of a card when firstCardMoreSpace
			// is set and 0.3 otherwise; shrinking lowers only the 0.5 case, to 0.4.
			float tmpCardsMoreSpaceMultiplier = 0.3f;
			if(firstCardMoreSpace) 
			{
				tmpCardsMoreSpaceMultiplier = 0.5f; //default value
			}


			// CARD DOWN_Y_OFFSET
			cardDownYOffsetPX = -(cardSize * 0.1f);

			// CardUP_Y_OFFSET
			cardUpYOffsetPX = -(cardSize * 0.3f);

			// SECOND_UP_Y_OFFSET
			secondUpCardYOffsetPX = -(cardSize * tmpCardsMoreSpaceMultiplier);

			// Here every blocked card counts as face down; one face-up card is taken as the card
			// with the wide gap, and the rest use the ordinary step.
			faceDownCardsCount = this.pileVM.GetModel().GetBlockedCardsCount();
			faceUpCardsCount = this.pileVM.GetModel().GetCardsCount() - faceDownCardsCount;
			selectedCardsCount = faceUpCardsCount > 1 ? 1 : 0;
			faceUpCardsCount = faceUpCardsCount - 1;
			
			// Example: height 200, 8 cards, 3 blocked, wide gap on: 200 + 4 times 60 + 3 times 20
			// + 100 = 600.
			float tempTableauHeight = cardSize;
			tempTableauHeight = tempTableauHeight + (Mathf.Abs(cardUpYOffsetPX) * faceUpCardsCount);
			tempTableauHeight = tempTableauHeight + (Mathf.Abs(cardDownYOffsetPX) * faceDownCardsCount);
			tempTableauHeight = tempTableauHeight + (Mathf.Abs(secondUpCardYOffsetPX) * selectedCardsCount);

			if (tempTableauHeight > maxHeightForTableau) 
			{
				if (firstCardMoreSpace) 
				{
					tmpCardsMoreSpaceMultiplier = 0.4f;
				}

				// CARD DOWN_Y_OFFSET
				cardDownYOffsetPX =  -(cardSize * 0.05f);
				// Continuing with a limit of 500: the face-down step becomes -10 (30 reserved) and
				// the wide gap -80, leaving 500 - 30 - 80 - 200 = 190, so each of the 4 face-up
				// steps is -47.5.
				heightReservedForFaceDown = (Mathf.Abs(cardDownYOffsetPX) * faceDownCardsCount);

				// SECOND_UP_Y_OFFSET
				secondUpCardYOffsetPX = -(cardSize * tmpCardsMoreSpaceMultiplier);
				heightReservedForSelected = (Mathf.Abs(secondUpCardYOffsetPX));

				heightReservedForAllFaceUpNotSelected =  maxHeightForTableau - heightReservedForFaceDown - heightReservedForSelected - cardSize;

				// With one face-up card or none, no card takes this offset, so it keeps its default.
				if (faceUpCardsCount > 0)
				{
					cardUpYOffsetPX =  -heightReservedForAllFaceUpNotSelected / faceUpCardsCount;
				}
			}
		}
	}
}
