using System.Collections.Generic;
using CrossPromo;
using Jalbelio.Base;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A place for a promotion of one type in one placement zone (both by name). When it wakes it has
/// the banners the catalogue gives it drawn in it; the view is attached under it by its first
/// label (by default the label of its type and zone), and detaching that label empties it.
/// </summary>
public class XPromoSlot : MHBehaviour
{
    public string[] labels;
    public string typeString;
    public string placementZoneString;
    public UnityEvent AtAttached = new UnityEvent();

    IBannerAttacher attacher;

    void Awake()
    {
        if (labels == null || labels.Length == 0)
        {
            labels = new string[] { XPromoUtils.GetDefaultLabel(this) };
        }
        eventBus.AddListener<SlotChannel.AttachGameObject>(this, AtAttachGameObject);
        eventBus.AddListener<SlotChannel.DetachPrefab>(this, AtDetachPrefab);

        CrossPromo.MHxPromo.Type type = CrossPromo.MHxPromo.Type.Parse(typeString);
        CrossPromo.MHxPromo.PlacementZone placementZone = CrossPromo.MHxPromo.PlacementZone.Parse(placementZoneString);
        List<Banner> banners = MHCrossPromo.GetInstance().GetBannersForSlot(type, placementZone);
        if (banners.Count == 0)
        {
            Log("no banner for", labels[0]);
            return;
        }
        attacher = BannerViewHelper.Show(gameObject, type, banners, labels[0], placementZone);
    }

    void OnDestroy()
    {
        eventBus.RemoveAllListeners(this);
    }

    void AtAttachGameObject(SlotChannel.AttachGameObject e)
    {
        if (e.slotName == labels[0])
        {
            e.insertable.transform.SetParent(transform, false);
            e.insertable.gameObject.SetActive(true);
            AtAttached.Invoke();
        }
    }

    /// <summary>
    /// Sends each pooled piece of the drawn view back to the pool on its own, nested ones too.
    /// </summary>
    public void ReleaseView()
    {
        if (attacher != null)
        {
            attacher.Release();
        }
    }

    void AtDetachPrefab(SlotChannel.DetachPrefab e)
    {
        if (e.slotName != labels[0])
        {
            return;
        }
        ReleaseView();
        foreach (Transform child in transform)
        {
            PoolManager.ReleaseObject(child.gameObject);
        }
    }
}
