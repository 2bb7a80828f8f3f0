namespace Jalbelio.Navigation
{
    /// <summary>
    /// The quests modal, shown each time the flow reaches it.
    /// </summary>
    public class QuestsNode : Node
    {
        public override bool IsValid(object args)
        {
            return true;
        }

        public override void Attach(MHScreen screen, object args)
        {
            AttachModalWithCallback(GetResourceSlug("Quests"), screen);
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "QuestsModal";
        }
    }
}
