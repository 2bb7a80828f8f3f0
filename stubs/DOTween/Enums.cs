// Stand-in for DOTween's enums and callback delegates (DG.Tweening), written for this project to run the game under .NET.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc,
        InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce, InOutBounce,
        INTERNAL_Zero
    }

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum LogBehaviour { Default, ErrorsOnly }
    public enum AutoPlay { None, AutoPlaySequences, AutoPlayTweeners, All }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
