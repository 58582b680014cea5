/*
 * Receives pointer clicks on this object; the handler body is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OpenClickGiftView : MonoBehaviour,IPointerClickHandler
{
  public void OnPointerClick(PointerEventData eventData)
  {
  }
}
