/*
 * On Start it caches the CardPileViewModel on the same GameObject; AtSelect and AtDeselect then
 * turn that pile model's highlight on or off.
 */
using UnityEngine;
using Jalbelio.Base;
using Jalbelio.Events;

namespace AlraVex
{
	public class CardPileHighlighter : MHBehaviour 
	{
		private CardPileViewModel pile;

		private void Start()
		{
			base.Start();

			this.pile = GetComponent<CardPileViewModel>();
		}

		public void AtSelect()
		{
			this.pile.GetModel().SetHighlight(PileHighlight.HIGHLIGHTED);
		}

		public void AtDeselect()
		{
			this.pile.GetModel().SetHighlight(PileHighlight.NOT_HIGHLIGHTED);
		}
	}
}
