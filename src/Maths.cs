/*
 * Static 2D geometry helpers on Unity vectors: circle points, facing rotations, perpendiculars,
 * centroids and nearest points. Angle gives a clockwise angle from 0 to 360, and the three
 * ReorderPointsAccordingToAngle overloads use it as their sort key.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Maths
{
    public const float quarterPi = Mathf.PI / 4f;
    public const float halfPi = Mathf.PI / 2f;
    public const float twoPi = Mathf.PI * 2f;

    /// <summary>
    /// Angle is in radians and the returned z is zero, so origin (0,0), radius 2 and angle halfPi
    /// give (0,2,0).
    /// </summary>
    public static Vector3 GetCoordinateOnCircle(Vector2 origin, float radius, float angle)
    {
        return new Vector3(origin.x + radius * Mathf.Cos(angle),
            origin.y + radius * Mathf.Sin(angle));
    }
    public static Quaternion GetOrientationInDirectionOfMovement(Vector2 velocity)
    {
        // Atan2 gives the heading from +x in radians, converted to degrees for a z-axis rotation;
        // velocity (0,1) yields 90 degrees.
        float angle = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
        Vector3 euler = new Vector3(0, 0, angle);
        return Quaternion.Euler(euler);
    }
    public static Vector2 GetClockwisePerpendicular(Vector2 v)
    {
        // Swaps the components and negates the new y: (1,0) becomes (0,-1).
        return new Vector2(v.y, v.x * -1);
    }
    public static Vector2 GetCentroid(Vector2[] vectors)
    {
        Vector2 total = Vector2.zero;
        foreach (Vector2 v in vectors)
            total += v;
        // An empty array divides zero by zero, giving NaN components.
        return total / vectors.Length;
    }
    public static Vector2 GetClosestPosition(Vector2 originPos, Vector2[] positions)
    {
        // Squared distances avoid square roots. An empty array returns the float.MaxValue pair,
        // and strict less-than keeps the first of tied positions.
        float bestSqrDistance = float.MaxValue;
        Vector2 bestPosition = new Vector2(float.MaxValue, float.MaxValue);

        foreach (Vector2 position in positions)
        {
            float sqrDistance = (position - originPos).sqrMagnitude;

            if (sqrDistance < bestSqrDistance)
            {
                bestSqrDistance = sqrDistance;
                bestPosition = position;
            }
        }
        return bestPosition;
    }
    public static float Angle(Vector2 from, Vector2 to)
    {
        // Vector2.Angle is unsigned, from 0 to 180. A positive cross z means to lies
        // counterclockwise, so the result becomes a clockwise angle: from (1,0), (0,1) gives 270
        // and (0,-1) gives 90.
        if (Vector3.Cross(from, to).z > 0)
            return 360f - Vector2.Angle(from, to);
        return Vector2.Angle(from, to);
    }
    /// <summary>
    /// Sorts indices by the Angle from startAngle to each point's offset from origin; Vector3
    /// values reach Angle as Vector2, so z is ignored.
    /// </summary>
    public static List<Vector3> ReorderPointsAccordingToAngle(List<Vector3> originalList, Vector3 origin, Vector3 startAngle)
    {
        List<KeyValuePair<int, float>> angles = new List<KeyValuePair<int, float>>();
        for (int i = 0; i < originalList.Count; i++)
            angles.Add(new KeyValuePair<int, float>(i, Angle(startAngle, originalList[i] - origin)));

        // List.Sort is unstable, so points at equal angles may come out in any order.
        angles.Sort((x, y) => x.Value.CompareTo(y.Value));
        List<Vector3> returnList = new List<Vector3>();
        for (int i = 0; i < originalList.Count; i++)
            returnList.Add(originalList[angles[i].Key]);

        return returnList;
    }
    public static List<Vector2> ReorderPointsAccordingToAngle(List<Vector2> originalList, Vector2 origin, Vector2 startAngle)
    {
        List<KeyValuePair<int, float>> angles = new List<KeyValuePair<int, float>>();
        for (int i = 0; i < originalList.Count; i++)
            angles.Add(new KeyValuePair<int, float>(i, Angle(startAngle, originalList[i] - origin)));

        angles.Sort((x, y) => x.Value.CompareTo(y.Value));
        List<Vector2> returnList = new List<Vector2>();
        for (int i = 0; i < originalList.Count; i++)
            returnList.Add(originalList[angles[i].Key]);

        return returnList;
    }
    /// <summary>
    /// Same ordering, keyed on each GameObject's transform position.
    /// </summary>
    public static List<GameObject> ReorderPointsAccordingToAngle(List<GameObject> originalList, Vector3 origin, Vector3 startAngle)
    {
        List<KeyValuePair<int, float>> angles = new List<KeyValuePair<int, float>>();
        for (int i = 0; i < originalList.Count; i++)
            angles.Add(new KeyValuePair<int, float>(i, Angle(startAngle, originalList[i].transform.position - origin)));

        angles.Sort((x, y) => x.Value.CompareTo(y.Value));
        List<GameObject> returnList = new List<GameObject>();
        for (int i = 0; i < originalList.Count; i++)
            returnList.Add(originalList[angles[i].Key]);

        return returnList;
    }
}
