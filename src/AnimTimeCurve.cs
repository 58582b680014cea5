/*
 * Holds the time curve that drives the wheel spin of BoxView.
 */
using UnityEngine;

public class AnimTimeCurve : MonoBehaviour
{
    public AnimationCurve _curve;
}
