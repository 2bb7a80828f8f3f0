using System.Collections.Generic;

namespace Jalbelio.MHResources
{
    /// <summary>
    /// Names a skin element of a feature.
    /// </summary>
    public class FeatureSkinElementSlugs
    {
        public string feature;
        public string element;
        public string skin;

        public FeatureSkinElementSlugs(string feature, string element, string skin = null)
        {
            this.feature = feature;
            this.element = element;
            this.skin = skin;
        }
    }

    public enum ResourceType
    {
        Required,
        Pooled
    }

    /// <summary>
    /// One resource a node wants ready: loaded (Required) or with count instances pooled (Pooled).
    /// </summary>
    public class ResourceOptions
    {
        public FeatureSkinElementSlugs slugs;
        public ResourceType type;
        public int count;

        public ResourceOptions(FeatureSkinElementSlugs slugs, ResourceType type, int count = 1)
        {
            this.slugs = slugs;
            this.type = type;
            this.count = count;
        }
    }

    public class NodeResources
    {
        public List<ResourceOptions> resources;

        public NodeResources(List<ResourceOptions> resources)
        {
            this.resources = resources;
        }
    }
}
