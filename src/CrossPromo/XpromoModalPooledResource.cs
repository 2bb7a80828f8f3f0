using UnityEngine;

namespace CrossPromo
{
    /// <summary>
    /// On a pooled piece of a promotion's view: marks it to go back to the pool when the view is
    /// released.
    /// </summary>
    public class XpromoModalPooledResource : MonoBehaviour, IPoolRelease
    {
        public void SetUsed(Banner banner)
        {
        }

        public void ReleaseObject()
        {
            PoolManager.ReleaseObject(gameObject);
        }
    }
}
