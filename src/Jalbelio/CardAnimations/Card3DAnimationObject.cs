/*
 * A ScriptableObject asset holds an array of per-card transforms. CardData stores each card's
 * position, rotation, scale and back-face flag, and keeps its suit and value as ints, casting them
 * back to the enums when read.
 */
using System;
using UnityEngine;
using AlraVex;

namespace Jalbelio.CardAnimations
{
	[Serializable]
	public class Card3DAnimationObject : ScriptableObject
	{
		[SerializeField]
		public CardData[] cards;

		/// <summary>
		/// Linear search that returns the first entry whose suit and value both match, or null when
		/// none does. An entry that duplicates an earlier one is never returned.
		/// </summary>
		public CardData GetCardData(CardSuit suit, CardValue value)
		{
			for (int i = 0; i < cards.Length; i++)
			{
				if (cards[i].GetCardSuit() == suit && cards[i].GetCardValue() == value)
				{
					return cards[i];
				}
			}
			return null;
		}
    }

	[Serializable]
	public class CardData
	{
		[SerializeField]
		private Vector3 position;
		[SerializeField]
		private Vector3 rotation;
		[SerializeField]
		private Vector3 scale = new Vector3(1,1,1);
		[SerializeField]
		private bool backFace;

		[SerializeField]
		private int suit;
		[SerializeField]
		private int value;		

		/// <summary>
		/// This constructor leaves suit and value at 0, so such an entry reads back as the enum
		/// values cast from 0.
		/// </summary>
		public CardData(Vector3 position, Vector3 rotation, Vector3 scale, bool backFace = false)
		{
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
			this.backFace = backFace;
		}

		public CardData(Vector3 position, Vector3 rotation, Vector3 scale, CardSuit suit, CardValue value)
		{
			this.position = position;
			this.rotation = rotation;
			this.scale = scale;
			this.suit = (int) suit;
			this.value = (int) value;
			this.backFace = false;
		}

		public Vector3 GetPosition() { return position; }
		public Vector3 GetRotation() { return rotation; }
		public Vector3 GetScale() { return scale; }
		public bool IsBackFace() { return backFace; }

		public CardSuit GetCardSuit() { return (CardSuit) suit; }
		public CardValue GetCardValue() { return (CardValue) value; }

		public override string ToString() 
		{
			return string.Format("[CardData] " + (CardSuit) suit + " " + (CardValue) value);
		}
	}
}
