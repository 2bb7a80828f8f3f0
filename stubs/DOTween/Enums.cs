// Stand-in for DOTween's enums and callback delegates (DG.Tweening), written for this project to run the game under .NET.
namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad }
    public enum LogBehaviour { Default }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
