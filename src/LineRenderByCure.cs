/*
 * Keeps a LineRenderer on a path just ahead of a moving distance; Setup must run first, or
 * UpdateLine returns without drawing.
 */
using Framework.Graphic;
using UnityEngine;

public class LineRenderByCure : MonoBehaviour
{
    public float distance = 1;
    public float Offset = 0;

    public int PointCount = 6;
    private LineRenderer Line;

    private GEVPathBase Path;

    private Vector3 posTmp;


    public void Setup(GEVPathBase path)
    {
        Line = GetComponent<LineRenderer>();
        Path = path;
        if (Line)
        {
            Line.positionCount = PointCount;
        }
    }

    public void UpdateLine(float currentCarDistance)
    {
        if (Path == null || Line == null) return;
        currentCarDistance += Offset;
        for (int i = 0; i < Line.positionCount; i++)
        {
            // Points are spaced by distance from the offset start: with Offset 0, distance 1 and
            // position 10, six points sit at path distances 10 to 15.
            posTmp = Path.EvaluatePositionAtUnit(currentCarDistance + i * distance, GEVPathBase.PositionUnits.Distance);
            Line.SetPosition(i, posTmp);
        }
    }
}
