/*
 * Drops a Vector3's z to give a Vector2 of x and y.
 */
using UnityEngine;

public static class Vector3Extensions
{
    public static Vector2 ToVector2(this Vector3 v)
    {
        return new Vector2(v.x, v.y);
    }
}
