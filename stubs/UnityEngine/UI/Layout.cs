// Stand-in for Unity's UI layout and effect components (LayoutElement, GridLayoutGroup, Mask, Shadow),
// written for this project to run the game under .NET. They hold their settings and do no layout.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class LayoutElement : UIBehaviour
    {
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 spacing { get; }
    }

    public class Mask : UIBehaviour
    {
    }

    public class Shadow : UIBehaviour
    {
    }
}
