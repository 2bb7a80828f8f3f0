/*
 * A navigation node that is valid only once a FacebookManager provider event has been received,
 * and then attaches its modal prefab; detaching does nothing.
 */
using Jalbelio.Events;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// A plain modal with the Facebook button that fits the player (FacebookButtonSpawner).
    /// </summary>
    public class FacebookExampleNode : Node
    {
        FacebookManager facebook;

        public FacebookExampleNode()
        {
            // Stores the manager when its provider event arrives; until then IsValid returns
            // false.
            eventBus.AddListener<StickyChannel.ProviderRequestAsync<FacebookManager>>(this, e => facebook = e.instance);
        }

        public override bool IsValid(object args)
        {
            return facebook != null;
        }

        public override void Attach(MHScreen screen, object args)
        {
            AttachModalWithCallback(GetResourceSlug("FacebookExample"), screen);
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "FacebookExample";
        }
    }
}
