using Jalbelio.Events;
using UnityEngine;

namespace Jalbelio.Base
{
    /// <summary>
    /// Base of the plain (non-component) classes: the app bus, logging and module lookup.
    /// </summary>
    public class MHModel
    {
        /// <summary>
        /// The component that runs the models' coroutines.
        /// </summary>
        public static MonoBehaviour mono;

        public IEventBus eventBus = EventBus.Instance;
        public bool enabledLogging;

        public MHModel()
        {
        }

        public void Log(params string[] values)
        {
            if (enabledLogging)
            {
                Logger.Info(GetType().Name + ": " + string.Join(" ", values));
            }
        }

        public void Log<T>(string tag, T message)
        {
            Log(new[] { tag, message.ToString() });
        }

        public static T GetLorroVel<T>() where T : LorroVel
        {
            return LorroVelBundle.GetBuildBundle().GetLorroVel<T>();
        }
    }
}
