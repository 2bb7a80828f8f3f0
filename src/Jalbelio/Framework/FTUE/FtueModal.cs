using Jalbelio.Events;
using Jalbelio.Modals;

namespace Jalbelio.Framework.FTUE
{
    /// <summary>
    /// The tutorial's modal (TutorialModal/FTUE), one step: closing it finishes the main FTUE.
    /// </summary>
    public class FtueModal : ModalListener
    {
        IFtueStorage ftue;

        public override void AtModalAttach(ModalChannel.AtModalAttach e)
        {
            base.AtModalAttach(e);
            eventBus.AddListener<StickyChannel.ProviderRequestAsync<IFtueStorage>>(this, ev => ftue = ev.instance);
            myModalView.ShowCloseButton();
        }

        public override void AtModalClickClose(ModalChannel.AtModalTouchClose e)
        {
            ftue.Finish("main", 1);
            eventBus.Publish(new FtueChannel.FtueStepUpdated(1));
            myModalView.Finish();
        }
    }
}
