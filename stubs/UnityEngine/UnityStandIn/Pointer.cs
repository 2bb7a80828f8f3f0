// Driver of the Unity stand-in (not Unity's API), written for this project to run the game under .NET:
// taps and drags delivered as Unity's EventSystem would.
using UnityEngine;
using UnityEngine.EventSystems;

namespace UnityStandIn
{
    /// <summary>
    /// Each event goes to the handlers of the first object, from the target up its parents, that has
    /// an enabled handler of that kind on an active object (ExecuteEvents.ExecuteHierarchy).
    /// </summary>
    public static class Pointer
    {
        /// <summary>
        /// Pointer enter, down, up, click and exit on the target.
        /// </summary>
        public static void Tap(GameObject target)
        {
            if (!Ready(target, "Tap"))
                return;
            Vector2 at = target.transform.position;
            PointerEventData data = NewData(target, at);
            data.eligibleForClick = true;
            data.clickCount = 1;

            data.pointerEnter = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler) ?? target;
            data.hovered.Add(data.pointerEnter);

            data.pointerPressRaycast = data.pointerCurrentRaycast;
            GameObject press = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            if (press == null)
                press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(target);
            data.pointerPress = press;
            data.rawPointerPress = target;
            data.clickTime = Time.unscaledTime;

            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            data.pointerClick = ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            data.rawPointerPress = null;

            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
            data.hovered.Clear();
            data.pointerEnter = null;
        }

        /// <summary>
        /// A drag from one object onto another: initialize-potential-drag, down and begin-drag on
        /// `from`, three drag events moving the position to `to`, then (in Unity's order on release)
        /// up on the pressed object, drop on `to`, end-drag, and exit. No click.
        /// </summary>
        public static void Drag(GameObject from, GameObject to)
        {
            if (!Ready(from, "Drag") || !Ready(to, "Drag"))
                return;
            Vector2 start = from.transform.position;
            Vector2 end = to.transform.position;
            PointerEventData data = NewData(from, start);
            data.pointerPressRaycast = data.pointerCurrentRaycast;

            data.pointerEnter = ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerEnterHandler) ?? from;
            data.hovered.Add(data.pointerEnter);

            GameObject press = ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerDownHandler);
            if (press == null)
                press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(from);
            data.pointerPress = press;
            data.rawPointerPress = from;

            data.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            if (data.pointerDrag == null)
                data.pointerDrag = ExecuteEvents.GetEventHandler<IBeginDragHandler>(from);
            if (data.pointerDrag != null)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.initializePotentialDrag);
            else
                Debug.LogWarning("Pointer.Drag: nothing under '" + from.name + "' handles a drag.");

            data.eligibleForClick = false;
            data.dragging = true;
            if (data.pointerDrag != null)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.beginDragHandler);

            const int steps = 3;
            Vector2 previous = start;
            for (int i = 1; i <= steps; i++)
            {
                Vector2 position = Vector2.Lerp(start, end, i / (float)steps);
                data.delta = position - previous;
                data.position = position;
                previous = position;
                if (i == steps)
                    MoveOver(data, to);
                if (data.pointerDrag != null)
                    ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.dragHandler);
            }

            data.delta = Vector2.zero;
            data.position = end;
            if (data.pointerPress != null)
                ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            data.pointerPress = null;
            data.rawPointerPress = null;
            ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
            if (data.pointerDrag != null)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;

            ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.pointerExitHandler);
            data.hovered.Clear();
            data.pointerEnter = null;
        }

        static void MoveOver(PointerEventData data, GameObject to)
        {
            ExecuteEvents.ExecuteHierarchy(data.pointerEnter, data, ExecuteEvents.pointerExitHandler);
            data.hovered.Clear();
            data.pointerCurrentRaycast = Raycast(to, data.position);
            data.pointerEnter = ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.pointerEnterHandler) ?? to;
            data.hovered.Add(data.pointerEnter);
        }

        static PointerEventData NewData(GameObject over, Vector2 at)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerId = 0;
            data.button = PointerEventData.InputButton.Left;
            data.position = at;
            data.pressPosition = at;
            data.pointerCurrentRaycast = Raycast(over, at);
            return data;
        }

        static RaycastResult Raycast(GameObject over, Vector2 at)
        {
            return new RaycastResult
            {
                gameObject = over,
                screenPosition = at,
                worldPosition = over.transform.position,
                distance = 0f,
                depth = 0
            };
        }

        static bool Ready(GameObject target, string what)
        {
            if (target == null)
            {
                Debug.LogWarning("Pointer." + what + ": no target.");
                return false;
            }
            if (!target.activeInHierarchy)
            {
                Debug.LogWarning("Pointer." + what + ": '" + target.name + "' is not active.");
                return false;
            }
            return true;
        }
    }
}
