/*
 * Holds LapLength, a shared constant of 1000 that other code can read.
 */
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine.UI;


public class CourtManager {
   public const float LapLength = 1000f;
   
}
