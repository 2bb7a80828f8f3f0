using Jalbelio.Base;
using Jalbelio.Events;

namespace Jalbelio.InGamePurchase
{
    /// <summary>
    /// Base of the shop modals' views: the modal steps they build on.
    /// </summary>
    public class NavigableModal : MHBehaviour
    {
        public virtual void AtModalAttach(ModalChannel.AtModalAttach e)
        {
        }

        public virtual void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e)
        {
        }

        /// <summary>
        /// The modal's content is in place.
        /// </summary>
        protected void FinishedLoadingScreen()
        {
            Log("finished loading");
        }
    }
}
