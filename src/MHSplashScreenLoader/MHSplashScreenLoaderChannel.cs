using Jalbelio.Events;

namespace MHSplashScreenLoader
{
    public class MHSplashScreenLoaderChannel : GameEvent
    {
        public string channelName = "MHSplashScreenLoaderChannel";

        /// <summary>
        /// The splash screen is done; loadingTime is the milliseconds since the app started.
        /// </summary>
        public class SplashScreenLoaderFinished : MHSplashScreenLoaderChannel
        {
            public long loadingTime;

            public SplashScreenLoaderFinished(long loadingTime)
            {
                this.loadingTime = loadingTime;
            }
        }
    }
}
