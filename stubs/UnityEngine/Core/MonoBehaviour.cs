// Stand-in for Unity's UnityEngine.MonoBehaviour, written for this project to run the game under .NET.
using System.Collections;
using UnityStandIn;

namespace UnityEngine
{
    /// <summary>
    /// A script component. Its Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy methods are
    /// found by name and called by the player loop; coroutines and Invoke run on the simulated clock.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awakeCalled;
        internal bool enableCalled;
        internal bool startCalled;
        internal bool startQueued;

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Coroutines.Stop(routine);
        }

        // ---- invoke by name ----

        public void Invoke(string methodName, float time)
        {
            Invokes.Add(this, methodName, time, -1f);
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Invokes.Add(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            Invokes.Cancel(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            Invokes.Cancel(this, methodName);
        }
    }
}
