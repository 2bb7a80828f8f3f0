using Jalbelio.Events;
using UnityEngine;

namespace Jalbelio.Base
{
    /// <summary>
    /// Base of the game's components: the app bus from construction, logging and module lookup.
    /// </summary>
    public class MHBehaviour : MonoBehaviour
    {
        public IEventBus eventBus = EventBus.Instance;
        public bool enabledLogging;

        protected void Start()
        {
        }

        public void Log(params string[] values)
        {
            if (enabledLogging)
            {
                Logger.Info(GetType().Name + ": " + string.Join(" ", values));
            }
        }

        public void LogError(string value)
        {
            Logger.Error(GetType().Name + ": " + value);
        }

        public T GetLorroVel<T>() where T : LorroVel
        {
            return LorroVelBundle.GetBuildBundle().GetLorroVel<T>();
        }
    }
}
