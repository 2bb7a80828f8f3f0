/*
 * Always valid; it attaches the tournament tree modal and, during modal setup, copies
 * endTransition onto the prefab's TournamentTreeVM.
 */
using AlraVex;
using UnityEngine;

namespace Jalbelio.Navigation
{
	/// <summary>
	/// The tournament tree modal; built with true it is the end-of-tournament transition.
	/// </summary>
	public class TournamentTreeNode : Node
	{
		readonly bool endTransition;

		/// <summary>
		/// The default, false, gives the ordinary tree view.
		/// </summary>
		public TournamentTreeNode(bool endTransition = false)
		{
			this.endTransition = endTransition;
		}

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			AttachModalWithCallback(GetResourceSlug("TournamentTree"), screen);
		}

		protected override void CustomModalSetup(GameObject go)
		{
			// Throws NullReferenceException if the prefab root has no TournamentTreeVM.
			go.GetComponent<TournamentTreeVM>().endTransition = endTransition;
		}

		public override void Deattach(MHScreen screen, object args)
		{
		}

		public override string GetFeatureSlug()
		{
			return "TournamentTree";
		}
	}
}
