/*
 * Turns its transform round the z axis while enabled: the angle in degrees is Curve at the
 * fraction of the current loop of Duration seconds.
 */
using UnityEngine;

public class AnimRotByCurve : MonoBehaviour
{
    public AnimationCurve Curve;

    public float Duration = 1f;

    private float _time;

    void Update()
    {
        if (Curve == null || Duration <= 0)
        {
            return;
        }
        _time = (_time + Time.deltaTime) % Duration;
        transform.localEulerAngles = new Vector3(0f, 0f, Curve.Evaluate(_time / Duration));
    }
}
