/*
 * Navigation node that always reports itself valid, keeps the screen it is attached to, and
 * attaches a modal from a fixed resource path; detaching does nothing.
 */
using UnityEngine;

namespace Jalbelio.Navigation
{
    public class MenuNavNode : Node
    {
        public MenuNavNode()
        {
        }
       
        public override bool IsValid(System.Object args)
        {
            return true;
        }

        public override void Attach(MHScreen screen, System.Object args)
        {
            this.screen = screen;

            AttachModalWithCallback(GetResourceSlug("tests/EndGamePopup"), screen);
        }

        public override void Deattach(MHScreen screen, System.Object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "menu_nav";
        }
    }
}
