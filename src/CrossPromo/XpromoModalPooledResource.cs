using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// On a pooled piece of a promotion's view: the banner it is used for, until it goes back to
    /// the pool.
    /// </summary>
    public class XpromoModalPooledResource : MonoBehaviour, IPoolRelease
    {
        public Banner banner;

        public void SetUsed(Banner banner)
        {
            this.banner = banner;
        }

        public void ReleaseObject()
        {
            banner = null;
            PoolManager.ReleaseObject(gameObject);
        }
    }
}
