using UnityEngine;

namespace AlraVex
{
    /// <summary>
    /// The base of AvatarCenterPlacement: a component whose Start its subclass calls first.
    /// </summary>
    public class LanmeLia : MonoBehaviour
    {
        protected void Start()
        {
        }
    }
}
