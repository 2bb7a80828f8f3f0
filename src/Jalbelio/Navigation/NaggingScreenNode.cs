/*
 * Valid until its first Attach, which sets shown, so each instance opens the reminder modal at
 * most once.
 */
namespace Jalbelio.Navigation
{
    /// <summary>
    /// The reminder at app start: once per run.
    /// </summary>
    public class NaggingScreenNode : Node
    {
        bool shown;

        public override bool IsValid(object args)
        {
            return !shown;
        }

        public override void Attach(MHScreen screen, object args)
        {
            // Set before attaching, so the node becomes invalid even if the attach goes wrong.
            shown = true;
            AttachModalWithCallback(GetResourceSlug("Nagging"), screen);
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "NaggingModal";
        }
    }
}
