/*
 * Base for components in a modal's content that receive its lifecycle calls. Every hook is an
 * empty virtual except attach, which keeps the modal view, and detach, which drops every eventBus
 * listener this component added. Subclasses that override those two must call base to keep that
 * behaviour.
 */
using Jalbelio.Base;
using Jalbelio.Events;

namespace Jalbelio.Modals
{
	/// <summary>
	/// A view on a modal's content that keeps its modal and follows only the steps it overrides.
	/// </summary>
	public abstract class ModalListener : MHBehaviour, IModalEventListener
	{
		/// <summary>
		/// Null until AtModalAttach runs.
		/// </summary>
		protected ModalViewModel myModalView;

		public virtual void AtModalAttach(ModalChannel.AtModalAttach e)
		{
			myModalView = e.modalViewModel;
		}

		public virtual void AtModalShow(ModalChannel.AtModalShow e) {}
		public virtual void AtModalClickOverlay(ModalChannel.AtModalClickOverlay e) {}
		public virtual void AtModalClickClose(ModalChannel.AtModalTouchClose e) {}
		public virtual void AtModalHide(ModalChannel.AtModalHide e) {}
		public virtual void AtModalEnter(ModalChannel.AtModalEnter e) {}
		public virtual void AtModalExit(ModalChannel.AtModalExit e) {}
		public virtual void AtModalInAnimationFinished(ModalChannel.AtModalInAnimationFinished e) {}
		public virtual void AtModalOutAnimationFinished(ModalChannel.AtModalOutAnimationFinished e) {}

		public virtual void AtModalDetach(ModalChannel.AtModalDetach e)
		{
			// Ends every subscription this component made on eventBus, so subscriptions made while
			// the modal was open do not outlive it.
			eventBus.RemoveAllListeners(this);
		}
	}
}
