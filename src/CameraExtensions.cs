/*
 * Computes the world-space rectangle an orthographic camera sees, as min and max corners from its
 * position minus and plus Extents.
 */
using UnityEngine;

public static class CameraExtensions
{
    public static Vector2 BoundsMin(this Camera camera)
    {
        var position = camera.transform.position.ToVector2();

        var extents = camera.Extents();
        return position - extents;
    }

    public static Vector2 BoundsMax(this Camera camera)
    {
        var position = camera.transform.position.ToVector2();

        var extents = camera.Extents();
        return position + extents;
    }

    public static Vector2 Extents(this Camera camera)
    {
        if (camera.orthographic)
        {
            // Half-width is size times aspect: size 5 at 1920x1080 gives about 8.89.
            var x = camera.orthographicSize * Screen.width / Screen.height;
            var y = camera.orthographicSize;
            return new Vector2(x, y);
        }

        // Perspective cameras get zero extents, so both bounds collapse to the camera position.
        Debug.LogError("Camera is not orthographic!", camera);

        return new Vector2();
    }
}
