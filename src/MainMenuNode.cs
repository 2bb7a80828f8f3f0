/*
 * Navigation node for the main menu. It is valid unless the FTUE storage answers that the "main"
 * flow is unfinished, and it attaches the main menu prefab as a modal with a callback. It also
 * lists the resources the menu uses.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using static Jalbelio.Events.StickyChannel;
using Jalbelio.Framework.FTUE;
using Jalbelio.MHResources;
using Jalbelio.Navigation;
using AlraVex;
using UnityEngine.EventSystems;
using UnityEngine;
using System.Collections.Generic;

public class MainMenuNode : Node
{
    public MainMenuNode()
    {
    }

    public override bool IsValid(System.Object args)
    {
        // Starts as true and changes only if the listener runs during AddListener, that is, before
        // RemoveAllListeners. If no provider answers by then, the node counts as valid.
        var valid = true;
        // The listener is tied to this node and is removed once the answer is read, so calls do
        // not pile up listeners.
        EventBus.Instance.AddListener<ProviderRequestAsync<IFtueStorage>>(this, (ProviderRequestAsync<IFtueStorage> ev) =>
        {
            valid = ev.instance.HasFinished("main");
        });
        EventBus.Instance.RemoveAllListeners(this);
        return valid;
    }

    public override void Attach(MHScreen screen, System.Object args)
    {
        AttachModalWithCallback(new FeatureSkinElementSlugs(GetFeatureSlug(), "MainMenuPrefab"), screen);
    }

    public override void Deattach(MHScreen screen, System.Object args)
    {
    }

    public override NodeResources GetResourcePaths()
    {
        var resources = new List<ResourceOptions>();
        resources.Add(new ResourceOptions(GetResourceSlug("MainMenuPrefab"), ResourceType.Required));
        // The menu prefab and the extras button are Required, while the two Facebook login and
        // logout elements are marked Pooled instead.
        resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("MainMenuExtras", "ExtrasBtn"), ResourceType.Required));
        resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("MainMenuExtras", "FacebookLogin"), ResourceType.Pooled));
        resources.Add(new ResourceOptions(new FeatureSkinElementSlugs("MainMenuExtras", "FacebookLogout"), ResourceType.Pooled));
        return new NodeResources(resources);
    }

    public override string GetFeatureSlug()
    {
        return "MainMenuModal";
    }
}
