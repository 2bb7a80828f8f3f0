/*
 * Builds a list of T items, one per AlraVex value and suit pair, and deals them from the front;
 * Init or SetItems must run before counting or extracting.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Jalbelio.Base {
	public class Deck<T> : MHModel where T : new () {
		private List<T> deckItems;
		public Deck () {
		}

		public void Init () {
			deckItems = new List<T> ();
			if (deckItems != null) {
				foreach (AlraVex.CardValue value in Enum.GetValues(typeof(AlraVex.CardValue))) {
					foreach (AlraVex.CardSuit suit in Enum.GetValues(typeof(AlraVex.CardSuit))) {
						object[] args = { suit, value };
						// T needs a constructor taking (suit, value) in this order; items come out
						// grouped by value.
						deckItems.Add ((T)Activator.CreateInstance (typeof(T), args));
					}
				}
			}
		}

		public List<T> GetItems () {
			return deckItems;
		}

		public void SetItems (List<T> newItems) {
			this.deckItems = newItems;
		}

		public int GetItemsCount () {
			return this.deckItems.Count;
		}

		public T ExtractItem () {
			if (deckItems.Count > 0) {
				T item = this.deckItems [0];
				this.deckItems.RemoveAt (0);
				return item;
			}
			// An empty deck returns default(T), which is null when T is a class.
			return default(T);
		}
	}
}
