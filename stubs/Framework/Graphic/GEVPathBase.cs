// Stand-in for the maker's Framework.Graphic.GEVPathBase (framework not available here): a closed polyline loop.
using UnityEngine;

namespace Framework.Graphic
{
    public class GEVPathBase : MonoBehaviour
    {
        // Distance: along the loop in world units; Time: share of the loop, 0-1.
        public enum PositionUnits
        {
            Distance,
            Time
        }

        // Corners relative to this object's position; the last joins back to the first.
        public Vector3[] Points = new Vector3[0];

        public float PathLength
        {
            get
            {
                float length = 0f;
                for (int i = 0; i < Points.Length; i++)
                {
                    length += (Next(i) - Points[i]).magnitude;
                }
                return length;
            }
        }

        public Vector3 EvaluatePositionAtUnit(float pos, PositionUnits units)
        {
            if (Points.Length == 0)
            {
                return transform.position;
            }
            float along;
            int i = Locate(pos, units, out along);
            Vector3 a = Points[i];
            Vector3 b = Next(i);
            float len = (b - a).magnitude;
            Vector3 p = len > 0f ? a + (b - a) * (along / len) : a;
            return transform.position + p;
        }

        // Unity's LookRotation(tangent, +z): local z along the way positions grow, local y = +z.
        public Quaternion EvaluateOrientationAtUnit(float pos, PositionUnits units)
        {
            if (Points.Length < 2)
            {
                return Quaternion.identity;
            }
            float along;
            int i = Locate(pos, units, out along);
            Vector3 d = Next(i) - Points[i];
            float angle = Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg;
            // (0.5, 0.5, 0.5, 0.5) turns x to y, y to z, z to x; then the turn about z to the tangent.
            return Quaternion.AngleAxis(angle, Vector3.forward) * new Quaternion(0.5f, 0.5f, 0.5f, 0.5f);
        }

        Vector3 Next(int i)
        {
            return Points[(i + 1) % Points.Length];
        }

        // The segment holding pos (wrapped into the loop) and the distance into it.
        int Locate(float pos, PositionUnits units, out float along)
        {
            float length = PathLength;
            float d = units == PositionUnits.Time ? pos * length : pos;
            if (length > 0f)
            {
                d %= length;
                if (d < 0f)
                {
                    d += length;
                }
            }
            for (int i = 0; i < Points.Length; i++)
            {
                float seg = (Next(i) - Points[i]).magnitude;
                if (d <= seg || i == Points.Length - 1)
                {
                    along = Mathf.Min(d, seg);
                    return i;
                }
                d -= seg;
            }
            along = 0f;
            return 0;
        }
    }
}
