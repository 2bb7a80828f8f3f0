namespace Jalbelio.Navigation
{
    /// <summary>
    /// The older promotion modal, which closes itself when there is no banner to show.
    /// </summary>
    public class XpromoNode : Node
    {
        public override bool IsValid(object args)
        {
            return CrossPromo.MHCrossPromo.isEnabled;
        }

        public override void Attach(MHScreen screen, object args)
        {
            AttachModalWithCallback(GetResourceSlug("XpromoPrefab"), screen);
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "XpromoModalsAndBanners";
        }
    }
}
