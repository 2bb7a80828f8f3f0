using Jalbelio.Events;
using Jalbelio.MHResources;
using Jalbelio.Modals;
using UnityEngine;
using UnityEngine.UI;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// A plain modal with the Facebook button that fits the player (the main menu's pooled
    /// FacebookLogin, or FacebookLogout when signed in): pressing it logs in or out.
    /// </summary>
    public class FacebookExampleNode : Node
    {
        FacebookManager facebook;
        GameObject button;

        public FacebookExampleNode()
        {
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

        protected override void AfterAttachOnScene(Modal model, ModalViewModel modalView)
        {
            eventBus.AddListener<FacebookChannel.Login>(this, AtLogin);
            eventBus.AddListener<FacebookChannel.Logout>(this, AtLogout);
            ShowButton();
        }

        void AtLogin(FacebookChannel.Login e)
        {
            ShowButton();
        }

        void AtLogout(FacebookChannel.Logout e)
        {
            ShowButton();
        }

        void ShowButton()
        {
            ReleaseButton();
            bool signedIn = facebook.isLoggedInAndHasData();
            button = PoolManager.SpawnObject(ResourceLoader.LoadPrefab("MainMenuExtras", signedIn ? "FacebookLogout" : "FacebookLogin"));
            button.transform.SetParent(modalView.myContentGO.transform.GetChild(0), false);
            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                eventBus.Publish(new FacebookChannel.FacebookButtonPressed(signedIn));
                if (signedIn)
                {
                    facebook.Logout();
                }
                else
                {
                    facebook.Login();
                }
            });
        }

        void ReleaseButton()
        {
            if (button != null)
            {
                button.GetComponent<IPoolRelease>().ReleaseObject();
                button = null;
            }
        }

        public override void Deattach(MHScreen screen, object args)
        {
            eventBus.RemoveListener<FacebookChannel.Login>(this, AtLogin);
            eventBus.RemoveListener<FacebookChannel.Logout>(this, AtLogout);
            ReleaseButton();
        }

        public override string GetFeatureSlug()
        {
            return "FacebookExample";
        }
    }
}
