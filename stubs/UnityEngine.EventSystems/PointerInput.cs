// Stand-in for the touch screen and Unity's touch input module: the start program and tests tap and drag objects by hand.
namespace UnityEngine.EventSystems
{
    public static class PointerInput
    {
        // Down, up and click on the object, in the order and with the targets of Unity's input module.
        public static void Tap(GameObject go)
        {
            PointerEventData e = Press(go);
            Release(e, go);
            Input.SimulateClick();
        }

        // A finger that goes down on `from`, moves past the drag threshold while still over it, then onto `to`, and lifts there.
        public static void Drag(GameObject from, GameObject to)
        {
            PointerEventData e = Press(from);
            if (e.pointerDrag != null)
            {
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.beginDragHandler);
                e.dragging = true;
                DragStep(e);
            }
            Vector2 pos = ScreenPosition(to);
            e.position = pos;
            e.pointerCurrentRaycast = new RaycastResult { gameObject = to };
            Enter(e, to);
            if (e.dragging) DragStep(e);
            Release(e, to);
            Input.SimulateClick();
        }

        static Vector2 ScreenPosition(GameObject go)
        {
            Vector3 p = go.transform.position;
            return new Vector2(p.x, p.y);
        }

        static PointerEventData Press(GameObject go)
        {
            var e = new PointerEventData(EventSystem.current);
            e.pointerId = 0;
            e.position = ScreenPosition(go);
            e.pointerCurrentRaycast = new RaycastResult { gameObject = go };
            e.eligibleForClick = true;
            Enter(e, go);
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(go, e, ExecuteEvents.pointerDownHandler);
            if (pressed == null) pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            e.pointerPress = pressed;
            e.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            return e;
        }

        // A drag move; a press on another object than the dragged one is cancelled first, as in Unity.
        static void DragStep(PointerEventData e)
        {
            if (e.pointerPress != e.pointerDrag)
            {
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
                e.eligibleForClick = false;
                e.pointerPress = null;
            }
            ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.dragHandler);
        }

        // Unity's enter delivery: the new object and its parents below the root it shares with the old one.
        static void Enter(PointerEventData e, GameObject target)
        {
            GameObject old = e.pointerEnter;
            if (old == target) return;
            GameObject common = CommonRoot(old, target);
            e.pointerEnter = target;
            for (Transform t = target.transform; t != null && t.gameObject != common; t = t.parent)
                ExecuteEvents.Execute(t.gameObject, e, ExecuteEvents.pointerEnterHandler);
        }

        static GameObject CommonRoot(GameObject a, GameObject b)
        {
            if (a == null || b == null) return null;
            for (Transform t1 = a.transform; t1 != null; t1 = t1.parent)
                for (Transform t2 = b.transform; t2 != null; t2 = t2.parent)
                    if (t1 == t2) return t1.gameObject;
            return null;
        }

        // Unity's release: up on the pressed object, click if the object under the finger has that same click handler, then end drag.
        static void Release(PointerEventData e, GameObject over)
        {
            ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (e.pointerPress != null && e.pointerPress == clickHandler && e.eligibleForClick)
                ExecuteEvents.Execute(e.pointerPress, e, ExecuteEvents.pointerClickHandler);
            e.eligibleForClick = false;
            e.pointerPress = null;
            if (e.pointerDrag != null && e.dragging)
                ExecuteEvents.Execute(e.pointerDrag, e, ExecuteEvents.endDragHandler);
            e.dragging = false;
            e.pointerDrag = null;
            e.pointerEnter = null;
        }
    }
}
