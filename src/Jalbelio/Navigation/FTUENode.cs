/*
 * Navigation node for the FTUE tutorial modal. It is valid while the "main" FTUE is unfinished or
 * when the node was built as opened from a game. It attaches the modal with both transitions
 * skipped. It requests the single required FTUE resource unless the storage reports there is
 * nothing to load.
 */
using Jalbelio.Events;
using Jalbelio.Framework.FTUE;
using Jalbelio.MHResources;
using System.Collections.Generic;

namespace Jalbelio.Navigation
{
    public class FTUENode : Node
    {
        bool openedFromGame;
        protected FtueStorageDefaultMobile ftueManager;

        public FTUENode()
        {
            openedFromGame = false;
        }

        public FTUENode(bool fromGame)
        {
            openedFromGame = fromGame;
        }

        /// <summary>
        /// A sticky provider event may assign ftueManager during AddListener; otherwise this
        /// returns null until the instance arrives.
        /// </summary>
        protected FtueStorageDefaultMobile GetFtueManager()
        {
            if (ftueManager == null)
            {
                EventBus.Instance.AddListener<StickyChannel.ProviderRequestAsync<IFtueStorage>>(
                    this, (ev) => { ftueManager = (FtueStorageDefaultMobile)ev.instance; });
            }
            return ftueManager;
        }

        public override bool IsValid(object args)
        {
            bool valid = false;
            if (GetFtueManager() != null)
            {
                valid = !ftueManager.HasFinished("main");
            }
            // With no storage available, the node is valid only when openedFromGame is true.
            return valid || openedFromGame;
        }

        public override void Attach(MHScreen screen, object args)
        {
            ignoreEnterTransition = true;
            ignoreExitTransition = true;
            AttachModalWithCallback(new FeatureSkinElementSlugs(GetFeatureSlug(), "FTUE"), screen);
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "TutorialModal";
        }

        public override NodeResources GetResourcePaths()
        {
            // If the storage is still missing, this falls through and requests the FTUE resource
            // anyway.
            if (GetFtueManager() != null && !ftueManager.ShouldLoadFTUE())
            {
                //FTUE has finished, no need to load assets
                return null;
            }

            var resources = new List<ResourceOptions>();
            resources.Add(new ResourceOptions(GetResourceSlug("FTUE"), ResourceType.Required, 1));

            return new NodeResources(resources);
        }
        public bool WasOpenedFromGame()
        {
            return openedFromGame;
        }
    }
}
