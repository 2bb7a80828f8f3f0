using DG.Tweening;
using MHSplashScreenLoader;
using UnityEngine;

namespace Jalbelio.Navigation
{
    /// <summary>
    /// The splash screen, once per run: once the frame that started the app has run, it tells how
    /// long loading took and closes, and the start flow goes on.
    /// </summary>
    public class SplashScreenLoaderNode : Node
    {
        bool shown;

        public override bool IsValid(object args)
        {
            return !shown;
        }

        public override void Attach(MHScreen screen, object args)
        {
            shown = true;
            AttachModalWithCallback(GetResourceSlug("SplashScreen"), screen);
            DOTween.Sequence().AppendCallback(() =>
            {
                eventBus.Publish(new MHSplashScreenLoaderChannel.SplashScreenLoaderFinished((long)(Time.realtimeSinceStartup * 1000)));
                eventBus.Publish(new NavigationChannel.Close(screen));
            });
        }

        public override void Deattach(MHScreen screen, object args)
        {
        }

        public override string GetFeatureSlug()
        {
            return "SplashScreenLoader";
        }
    }
}
