/*
 * Holds a slug string paired with a UnityEngine.Object resource, created empty or filled through
 * the two-argument constructor.
 */
using UnityEngine;

/// <summary>
/// 装饰品库存元素（皮肤/装饰品的标识与资源）
/// </summary>
[System.Serializable]
public class FeatureSkinInventoryElement
{
    public string slug; // 装饰品标识
    public Object resource; // 装饰品资源

    /// <summary>
    /// Leaves both fields null until they are assigned.
    /// </summary>
    public FeatureSkinInventoryElement() { }

    public FeatureSkinInventoryElement(string slug, Object resource)
    {
        this.slug = slug;
        this.resource = resource;
    }
}
