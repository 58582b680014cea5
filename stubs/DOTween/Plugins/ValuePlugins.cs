// Stand-in for DOTween's value plugins (DOTween not available here): interpolation per value type.
using System;
using UnityEngine;

namespace DG.Tweening.Plugins.Core
{
    internal static class ValuePlugins
    {
        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        internal static double Lerp(double a, double b, float t)
        {
            return a + (b - a) * t;
        }

        internal static long Lerp(long a, long b, float t)
        {
            return (long)Math.Round(a + (b - a) * (double)t);
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * t;
        }

        internal static Color Lerp(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // Euler angles the short way round each axis (RotateMode.Fast).
        internal static Vector3 LerpEuler(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + Turn(a.x, b.x) * t, a.y + Turn(a.y, b.y) * t, a.z + Turn(a.z, b.z) * t);
        }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d <= -180f)
            {
                d += 360f;
            }
            return d;
        }
    }
}
