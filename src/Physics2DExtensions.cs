/*
 * Emulates 3D ForceMode on Rigidbody2D by scaling the vector passed to the plain AddForce, and
 * steers a body toward a point by setting its velocity.
 */
using UnityEngine;

public static class Physics2DExtensions
{
    public static void AddForce(this Rigidbody2D rigidbody2D, Vector2 force, ForceMode mode = ForceMode.Force)
    {
        switch (mode)
        {
            case ForceMode.Force:
                rigidbody2D.AddForce(force);
                break;
            case ForceMode.Impulse:
                // Dividing by fixedDeltaTime makes one physics step of force deliver the impulse;
                // Acceleration multiplies by mass, and VelocityChange does both.
                rigidbody2D.AddForce(force / Time.fixedDeltaTime);
                break;
            case ForceMode.Acceleration:
                rigidbody2D.AddForce(force * rigidbody2D.mass);
                break;
            case ForceMode.VelocityChange:
                rigidbody2D.AddForce(force * rigidbody2D.mass / Time.fixedDeltaTime);
                break;
            default:
                break;
        }
    }
    public static void AddForce(this Rigidbody2D rigidbody2D, float x, float y, ForceMode mode = ForceMode.Force)
    {
        AddForce(rigidbody2D, new Vector2(x, y), mode);
    }
    public static void MoveToPosition(this Rigidbody2D rigidbody2D, Vector3 position, float maxSpeed)
    {
        Vector2 vector = position - rigidbody2D.gameObject.transform.position;
        // Offsets over one unit are normalized and shorter ones are kept, so speed eases off near
        // the target: 0.5 units away at maxSpeed 4 gives speed 2.
        if (vector.sqrMagnitude > 1f)
            vector = vector.normalized;
        vector *= maxSpeed;
        Debug.DrawRay(rigidbody2D.gameObject.transform.position, vector);
        rigidbody2D.velocity = vector;
    }
}
