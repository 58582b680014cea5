/*
 * Console helpers; CreateSGift asks GiftManager for a level 99 gift in the ShopPak state.
 */
using System;
using DG.Tweening;
using Framework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;
  
public class ConsoleViewOtherMethodFunc : MonoBehaviour {
    public void CreateRGift() {
    }

    public void CreateSGift() {
        GiftManager.Instance.CreateGiftByLevel(99, eCarState.ShopPak);
    }
}
