/*
 * Navigation node for the debug modal, valid only in debug builds. It attaches the "Modal"
 * resource for the DebugModal feature and records the attached screen in the static isOpen field,
 * which Deattach clears.
 */
using Jalbelio.Events;
using UnityEngine;
using Jalbelio.Navigation;

namespace Jalbelio.Navigation
{
  public class DebugModalNode : Node
  {
    public static MHScreen isOpen;

    public override bool IsValid (object args)
    {
      return Debug.isDebugBuild;
    }

    public override void Attach (MHScreen screen, object args)
    {
      AttachModalWithCallback (GetResourceSlug ("Modal", null), screen);
      isOpen = screen;
    }

    public override void Deattach (MHScreen screen, object args)
    {
      isOpen = null;
    }

    public override string GetFeatureSlug ()
    {
      return "DebugModal";
    }
  }
}
