using Jalbelio.Base;
using Jalbelio.MHResources;
using Jalbelio.Modals;
using UnityEngine;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// The logic behind a screen: whether it may open, what it shows and what it preloads. The
    /// Manager sets screen before Attach.
    /// </summary>
    public abstract class Node : MHModel
    {
        public MHScreen screen;
        public bool ignoreEnterTransition;
        public bool ignoreExitTransition;
        public bool destroyModalImmediatelyAtDetach;

        protected ModalViewModel modalView;

        public abstract bool IsValid(object args);

        public abstract void Attach(MHScreen screen, object args);

        public abstract void Deattach(MHScreen screen, object args);

        public abstract string GetFeatureSlug();

        public virtual void Resume(object args)
        {
        }

        /// <summary>
        /// What the Manager loads before Attach: Required prefabs are loaded, Pooled ones warmed.
        /// </summary>
        public virtual NodeResources GetResourcePaths()
        {
            return null;
        }

        public FeatureSkinElementSlugs GetResourceSlug(string element, string skin = null)
        {
            return new FeatureSkinElementSlugs(GetFeatureSlug(), element, skin);
        }

        /// <summary>
        /// Called on the content before it comes alive.
        /// </summary>
        protected virtual void CustomModalSetup(GameObject go)
        {
        }

        protected virtual void AfterAttachOnScene(Modal model, ModalViewModel modalView)
        {
        }

        /// <summary>
        /// Shows the prefab as this screen's modal in the container of its screen type.
        /// </summary>
        protected void AttachModalWithCallback(FeatureSkinElementSlugs slugs, MHScreen screen)
        {
            GameObject content = ResourceLoader.GetSkinAsset<GameObject>(slugs);
            if (content == null)
            {
                return;
            }
            ModalViewModel view = null;
            eventBus.Publish(new SlotChannel.AttachPrefab("Modal", "ModalView", SlotManager.ContainerFor(screen.screenType),
                go =>
                {
                    view = go.GetComponent<ModalViewModel>();
                    view.SetContent(this, screen, content, CustomModalSetup);
                }, null, false));
            if (view == null)
            {
                Logger.Error("Navigation: no container for " + screen.GetType().Name);
                return;
            }
            modalView = view;
            AfterAttachOnScene(view.GetModel(), view);
            view.Show();
            eventBus.Publish(new SlotChannel.CurrentModalChanged(view));
        }

        /// <summary>
        /// The modal's own enter animation is over.
        /// </summary>
        public void AfterEnterAnimationFinished()
        {
            if (modalView != null)
            {
                modalView.EnterFinished();
            }
        }

        /// <summary>
        /// The modal's own exit animation is over.
        /// </summary>
        public void AfterExitAnimationFinished()
        {
            if (modalView != null)
            {
                modalView.ExitFinished();
            }
        }

        internal ModalViewModel GetModal(MHScreen screen)
        {
            return modalView != null && !modalView.IsClosing() && modalView.screen == screen ? modalView : null;
        }

        internal void DismissModal(MHScreen screen)
        {
            if (GetModal(screen) != null)
            {
                modalView.Dismiss();
            }
        }
    }
}
