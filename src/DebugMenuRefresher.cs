/*
 * Publishes EnabledMenu and DisabledMenu as this object is enabled or disabled;
 * DebugMenuFunctionality marks itself for a redraw on EnabledMenu.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using UnityEngine;

public class DebugMenuRefresher : MHBehaviour
{
  void OnEnable() {
    EventBus.Instance.Publish(new DebugChannel.EnabledMenu());
  }

  void OnDisable(){
    EventBus.Instance.Publish(new DebugChannel.DisabledMenu());
  }
}
