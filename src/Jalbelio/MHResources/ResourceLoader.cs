using UnityEngine;

namespace Jalbelio.MHResources
{
    /// <summary>
    /// Loads a feature's skin elements from Resources at "feature/element" (there is one skin).
    /// </summary>
    public static class ResourceLoader
    {
        public static GameObject LoadPrefab(string feature, string element, string skin = null)
        {
            return GetSkinAsset<GameObject>(new FeatureSkinElementSlugs(feature, element, skin));
        }

        public static T GetSkinAsset<T>(FeatureSkinElementSlugs slugs) where T : Object
        {
            return Resources.Load<T>(slugs.feature + "/" + slugs.element);
        }
    }
}
