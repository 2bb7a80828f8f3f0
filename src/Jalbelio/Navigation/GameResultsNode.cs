/*
 * Navigation node that accepts any arguments, opens the GameResults modal for its feature slug
 * when attached, does nothing on detach and declares one required GameResults resource.
 */
using System.Collections.Generic;
using Jalbelio.MHResources;
using Jalbelio.Navigation;

namespace Jalbelio.Navigation
{
	public class GameResultsNode : Node
	{

		public override bool IsValid(object args)
		{
			return true;
		}

		public override void Attach(MHScreen screen, object args)
		{
			this.screen = screen;
			AttachModalWithCallback(new FeatureSkinElementSlugs(GetFeatureSlug(), "GameResults", null), screen);
		}

		public override void Deattach(MHScreen screen, object args)
		{

		}

		public override string GetFeatureSlug() { return "GameResults"; }

		public override NodeResources GetResourcePaths()
		{
			List<ResourceOptions> resources = new List<ResourceOptions> ();

			resources.Add (new ResourceOptions (GetResourceSlug ("GameResults"), ResourceType.Required, 1));

			return new NodeResources (resources);
		}
	}
}
