/*
 * Forwards pointer-enter events to the drag manager, so entering empty space clears the drop
 * target.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EmptyAreaView : MonoBehaviour, IPointerEnterHandler
{
    public void OnPointerEnter(PointerEventData eventData)
    {
        DragTackingManager.Instance.OnPointerEnter(eventData);
    }
}
