/*
 * Holds per-level arrays for the car grid layout: constraint count, cell size, spacing and maximum
 * cell count.
 */
using UnityEngine;

public class CarGridViewInfo : Framework.JScriptableObject
{
      public int[] ConstraintCountByLevel;
      public float[] CellSizeByLevel;
      public Vector2[] SpacingByLevel;
      public int[] MaxCellNumByLevel;
}
