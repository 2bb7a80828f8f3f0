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
        const float DragSeconds = 0.4f;

        /// <summary>
        /// Pointer enter, down, up, click and exit on the target.
        /// </summary>
        public static void Tap(GameObject target)
        {
            if (!Ready(target, "Tap"))
                return;
            PointerEventData data = NewData(target);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerEnterHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerDownHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerClickHandler);
            ExecuteEvents.ExecuteHierarchy(target, data, ExecuteEvents.pointerExitHandler);
        }

        /// <summary>
        /// A hand's drag of DragSeconds from one object onto another: initialize-potential-drag, down
        /// and begin-drag on `from`, three drag events moving the position to `to`, each after a
        /// third of the time has run, then (in Unity's order on release) up on the pressed object,
        /// drop on `to`, end-drag, and exit. No click.
        /// </summary>
        public static void Drag(GameObject from, GameObject to)
        {
            if (!Ready(from, "Drag") || !Ready(to, "Drag"))
                return;
            Vector2 start = from.transform.position;
            Vector2 end = to.transform.position;
            PointerEventData data = NewData(from);

            GameObject entered = ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerEnterHandler) ?? from;
            GameObject press = ExecuteEvents.ExecuteHierarchy(from, data, ExecuteEvents.pointerDownHandler);
            if (press == null)
                press = ExecuteEvents.GetEventHandler<IPointerClickHandler>(from);

            GameObject drag = ExecuteEvents.GetEventHandler<IDragHandler>(from);
            if (drag == null)
                drag = ExecuteEvents.GetEventHandler<IBeginDragHandler>(from);
            if (drag != null)
            {
                ExecuteEvents.Execute(drag, data, ExecuteEvents.initializePotentialDrag);
                ExecuteEvents.Execute(drag, data, ExecuteEvents.beginDragHandler);
            }
            else
            {
                Debug.LogWarning("Pointer.Drag: nothing under '" + from.name + "' handles a drag.");
            }

            const int steps = 3;
            Vector2 previous = start;
            for (int i = 1; i <= steps; i++)
            {
                PlayerLoop.Run(DragSeconds / steps);
                Vector2 position = Vector2.Lerp(start, end, i / (float)steps);
                data.delta = position - previous;
                previous = position;
                if (i == steps)
                {
                    ExecuteEvents.ExecuteHierarchy(entered, data, ExecuteEvents.pointerExitHandler);
                    data.pointerCurrentRaycast = new RaycastResult { gameObject = to };
                    ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.pointerEnterHandler);
                }
                if (drag != null)
                    ExecuteEvents.Execute(drag, data, ExecuteEvents.dragHandler);
            }

            data.delta = Vector2.zero;
            if (press != null)
                ExecuteEvents.Execute(press, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.dropHandler);
            if (drag != null)
                ExecuteEvents.Execute(drag, data, ExecuteEvents.endDragHandler);
            ExecuteEvents.ExecuteHierarchy(to, data, ExecuteEvents.pointerExitHandler);
        }

        static PointerEventData NewData(GameObject over)
        {
            PointerEventData data = new PointerEventData(EventSystem.current);
            data.pointerCurrentRaycast = new RaycastResult { gameObject = over };
            return data;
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
