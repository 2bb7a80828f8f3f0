namespace Jalbelio.Events
{
    /// <summary>
    /// A modal's life, published on the modal's own bus (Modal.myBus) and handed to every
    /// IModalEventListener on its content: Attach, Show, Enter, InAnimationFinished; then Hide, Exit,
    /// OutAnimationFinished, Detach. TouchClose reaches the listeners as AtModalClickClose.
    /// </summary>
    public class ModalChannel : GameEvent
    {
        public string channelName = "ModalChannel";

        public class AtModalAttach : ModalChannel
        {
            public ModalViewModel modalViewModel;

            public AtModalAttach(ModalViewModel modalViewModel)
            {
                this.modalViewModel = modalViewModel;
            }
        }

        public class AtModalShow : ModalChannel {}

        public class AtModalEnter : ModalChannel {}

        public class AtModalInAnimationFinished : ModalChannel {}

        public class AtModalClickOverlay : ModalChannel {}

        /// <summary>
        /// The close button (false) or the back button (true).
        /// </summary>
        public class AtModalTouchClose : ModalChannel
        {
            public bool fromBackButton;

            public AtModalTouchClose(bool fromBackButton)
            {
                this.fromBackButton = fromBackButton;
            }
        }

        public class AtModalHide : ModalChannel {}

        public class AtModalExit : ModalChannel {}

        public class AtModalOutAnimationFinished : ModalChannel {}

        public class AtModalDetach : ModalChannel {}
    }
}
