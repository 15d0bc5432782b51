/*
 * Rotation and angle tests on Vector2, with angles in degrees.
 */
using UnityEngine;

public static class Vector2Extensions
{
    public static Vector2 ClockwisePerpendicular(this Vector2 v)
    {
        return new Vector2(v.y, v.x * -1);
    }
    public static Vector2 RotatedBy(this Vector2 v, float angle)
    {
        return Quaternion.Euler(0, 0, angle) * v;
    }
    public static bool WithinAngle(this Vector2 v, Vector2 origin, Vector2 direction, float angle)
    {
        // angle is the full cone width, so half of it is compared; the strict test excludes the
        // boundary.
        return Vector2.Angle(v - origin, direction) < angle * 0.5f;
    }
}
