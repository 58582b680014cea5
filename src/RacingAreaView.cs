/*
 * Forwards every pointer that enters the track area to DragTackingManager, so drags crossing the
 * track are reported there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 挂在跑道区域上
/// </summary>
public class RacingAreaView : MonoBehaviour, IPointerEnterHandler
{
    /// <summary>
    /// 拖拽经过
    /// </summary>
    /// <param name="eventData"></param>
    public void OnPointerEnter(PointerEventData eventData)
    {
        DragTackingManager.Instance.OnPointerEnter(eventData);
    }
}
