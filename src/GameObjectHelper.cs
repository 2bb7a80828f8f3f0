using UnityEngine;

/// <summary>
/// Placing objects under their parent.
/// </summary>
public static class GameObjectHelper
{
    /// <summary>
    /// Puts the object at its parent's origin, unscaled and unrotated; with includeRect also with no
    /// offset and no size of its own (a UI element).
    /// </summary>
    public static void ResetLocalPositionScaleRotation(this GameObject gameObject, bool includeRect = false)
    {
        Transform transform = gameObject.transform;
        transform.localPosition = Vector3.zero;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        RectTransform rect = transform as RectTransform;
        if (includeRect && rect != null)
        {
            rect.anchoredPosition = Vector2.zero;
            rect.sizeDelta = Vector2.zero;
        }
    }

    /// <summary>
    /// Stretches a UI element over the whole of its parent.
    /// </summary>
    public static void SetStretched(GameObject gameObject)
    {
        RectTransform rect = gameObject.GetComponent<RectTransform>();
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.offsetMin = Vector2.zero;
        rect.offsetMax = Vector2.zero;
    }

    /// <summary>
    /// Destroys the children: at once when immediate, else at the end of the frame.
    /// </summary>
    public static void ClearChildren(this Transform transform, bool immediate)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            if (immediate)
            {
                Object.DestroyImmediate(transform.GetChild(i).gameObject);
            }
            else
            {
                Object.Destroy(transform.GetChild(i).gameObject);
            }
        }
    }
}
