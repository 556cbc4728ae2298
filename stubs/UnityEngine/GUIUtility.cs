// Stand-in for UnityEngine.GUIUtility: scaling and rotating the GUI matrix that the GUI recorder applies.
using System;

namespace UnityEngine
{
    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            GUI.Transform(scale.x, 0, 0, scale.y, pivotPoint);
        }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            double radians = angle * Math.PI / 180;
            float cos = (float)Math.Cos(radians), sin = (float)Math.Sin(radians);
            GUI.Transform(cos, sin, -sin, cos, pivotPoint);
        }
    }
}
