/*
 * Declares the callbacks a modal's content implements, one for each ModalChannel event, so the
 * modal can hand every stage of its life to its content.
 */
namespace Jalbelio.Events
{
    /// <summary>
    /// A component on a modal's content that follows the modal's life (see ModalChannel).
    /// </summary>
    public interface IModalEventListener
    {
        void AtModalAttach(ModalChannel.AtModalAttach e);
        void AtModalShow(ModalChannel.AtModalShow e);
        /// <summary>
        /// A click on the overlay has its own callback, apart from the close button and the back
        /// key.
        /// </summary>
        void AtModalClickOverlay(ModalChannel.AtModalClickOverlay e);
        void AtModalClickClose(ModalChannel.AtModalTouchClose e);
        void AtModalHide(ModalChannel.AtModalHide e);
        void AtModalDetach(ModalChannel.AtModalDetach e);
        void AtModalEnter(ModalChannel.AtModalEnter e);
        void AtModalExit(ModalChannel.AtModalExit e);
        void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e);
        void AtModalOutAnimationFinished(ModalChannel.AtModalOutAnimationFinished e);
    }
}
