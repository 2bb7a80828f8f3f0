/*
 * Navigation node for the versus pause modal. It reuses the versus start-game modal element and,
 * once that modal is on the scene, sets its ribbon's isStartGame to false. It preloads two pooled
 * pause buttons and does nothing on detach.
 */
using System.Collections.Generic;
using Jalbelio.MHResources;
using Jalbelio.Modals;
using Jalbelio.Navigation;
using UnityEngine;

namespace Jalbelio.VersusSolitaire
{
	public class VersusPauseModalNode : Node
	{
		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			this.AttachModalWithCallback(new FeatureSkinElementSlugs("StartGameModal", "VersusStartGameModal"), screen);
		}

		protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
		{
			base.AfterAttachOnScene(model, modalView);
			// Runs after the base handling and switches the ribbon found among the modal's
			// children out of start-game mode.
			modalView.gameObject.GetComponentInChildren<VersusStartGameRibbonVM>().isStartGame = false;
		}

		public override void Deattach(MHScreen screen, object args)
		{
		}

		public override NodeResources GetResourcePaths()
		{
			List<ResourceOptions> resources = new List<ResourceOptions>();
			// Prefabs

			resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("PauseModal", "PauseButton"), ResourceType.Pooled, 2));

			return new NodeResources(resources);
		}

		public override string GetFeatureSlug()
		{
			return "VersusPauseModal";
		}
	}
}
