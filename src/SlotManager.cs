/*
 * Listens on the shared bus for slot requests. An attach loads a prefab by feature and element
 * slug, spawns it from the pool or instantiates it, parents it under the named slot, runs the
 * callback and publishes AfterAttach. Slots are found by a depth-first name search under this
 * object or a given parent. Force-attach searches only inside the container for a screen type and
 * creates the slot there if missing, and detach releases every child of a slot to the pool.
 */
using Jalbelio.Base;
using Jalbelio.Events;
using Jalbelio.MHResources;
using Jalbelio.Navigation;
using UnityEngine;

/// <summary>
/// On the UI root: finds slots (objects by name) under it and puts SlotChannel's prefabs in them,
/// each callback running before the publish returns. The containers of the screen types are slots
/// too. Announced as a sticky provider.
/// </summary>
public class SlotManager : MHBehaviour
{
    /// <summary>
    /// Indexed by the ScreenType value, so that enum's order must match this array; a value of 3 or
    /// more throws IndexOutOfRangeException.
    /// </summary>
    static readonly string[] containers = { "Container", "MainCanvasContainerOverlay", "MainCanvasContainerOverlayDarken" };

    public static string ContainerFor(Manager.ScreenType screenType)
    {
        return containers[(int)screenType];
    }

    void Awake()
    {
        eventBus.AddListener<SlotChannel.AttachPrefab>(this, e => Attach(FindSlot(e.slotName, e.parent), e.featureSlug, e.elementSlug, e.pooled, e.callback));
        eventBus.AddListener<SlotChannel.ForceAttachGameObject>(this, AtForceAttach);
        eventBus.AddListener<SlotChannel.DetachPrefab>(this, AtDetachPrefab);
        eventBus.Publish(new StickyChannel.ProviderRequestAsync<SlotManager>(this));
    }

    void OnDestroy()
    {
        eventBus.RemoveAllListeners(this);
    }

    public GameObject FindSlotByName(string slotName)
    {
        return FindSlot(slotName, null);
    }

    GameObject FindSlot(string slotName, GameObject parent)
    {
        // A null parent means the search starts from this object.
        Transform found = Find((parent != null ? parent : gameObject).transform, slotName);
        if (found == null)
        {
            Log("no slot " + slotName);
        }
        return found == null ? null : found.gameObject;
    }

    static Transform Find(Transform under, string slotName)
    {
        foreach (Transform child in under)
        {
            // Checks each child's name before descending into it, and never checks the starting
            // transform itself, so with duplicate names the earliest match in depth-first order
            // wins.
            Transform found = child.name == slotName ? child : Find(child, slotName);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    void Attach(GameObject slot, string featureSlug, string elementSlug, bool pooled, SlotChannel.CustomModalSetup callback)
    {
        GameObject prefab = ResourceLoader.LoadPrefab(featureSlug, elementSlug);
        // The prefab is loaded even when the slot is missing; if either is missing, the attach
        // ends with no AfterAttach.
        if (slot == null || prefab == null)
        {
            return;
        }
        GameObject go = pooled ? PoolManager.SpawnObject(prefab) : Instantiate(prefab);
        // Renaming drops the "(Clone)" suffix Unity adds, so slot contents keep their prefab
        // names.
        go.name = prefab.name;
        Put(go, slot);
        // The callback runs after parenting and activation, before AfterAttach is published.
        if (callback != null)
        {
            callback(go);
        }
        eventBus.Publish(new SlotChannel.AfterAttach(slot.name));
    }

    void Put(GameObject go, GameObject slot)
    {
        // Passing false keeps the prefab's local position, rotation and scale inside the slot
        // instead of its world placement.
        go.transform.SetParent(slot.transform, false);
        // Activates the object whether it came from the pool or from Instantiate.
        go.SetActive(true);
    }

    void AtForceAttach(SlotChannel.ForceAttachGameObject e)
    {
        Transform container = Find(transform, ContainerFor(e.screenType));
        // The search stays within the container, so an object of the same name elsewhere under the
        // root is not used.
        Transform slot = Find(container, e.slotName);
        if (slot == null)
        {
            slot = new GameObject(e.slotName).transform;
            slot.SetParent(container, false);
        }
        // Forced attaches always instantiate and never use the pool.
        Attach(slot.gameObject, e.featureSlug, e.elementSlug, false, e.callback);
    }

    void AtDetachPrefab(SlotChannel.DetachPrefab e)
    {
        // Detach searches from the root, not within a container.
        GameObject slot = FindSlotByName(e.slotName);
        if (slot == null)
        {
            return;
        }
        foreach (Transform child in slot.transform)
        {
            // Releases every child of the slot, whatever attached it.
            PoolManager.ReleaseObject(child.gameObject);
        }
    }
}
