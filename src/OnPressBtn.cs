/*
 * Repeatedly invokes an action on every frame while a pointer is held down past 0.2 seconds;
 * lifting the pointer stops it and resets the timer.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class OnPressBtn : MonoBehaviour,IPointerUpHandler,IPointerDownHandler
{
  float time;
  public Action action;
  bool isPress;
  float timeLimit = 0.2f;

  public void OnPointerUp(PointerEventData eventData)
  {
    isPress = false;
    time = 0;
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    isPress = true;
  }

  void Update()
  {
    if (isPress)
    {
      time += Time.deltaTime;
      if (time > timeLimit)
      {
        // Fires each frame after the limit, not once, and needs action set.
        action.Invoke();
      }
    }
  }
}
