/*
 * Maps each SlideDirection to a one-cell grid step and a world-space unit vector, and classifies
 * directions as horizontal or vertical. Up is the negated up vector in both mappings. CardGrid
 * negates the vertical spacing when it scales these vectors, so an Up preview still moves upward
 * on screen.
 */
using UnityEngine;

public static class SlideDirections
{
    public static IntVector2 GetIntVector2(SlideDirection dir)
    {
        switch (dir)
        {
            case SlideDirection.Up:
                return -1 * IntVector2.up;
            case SlideDirection.Down:
                return IntVector2.up;
            case SlideDirection.Right:
                return IntVector2.right;
            case SlideDirection.Left:
                return -1 * IntVector2.right;
            // An unknown value is logged and gives a zero step.
            default:
                Debug.LogError("Bad SlideDirection: " + dir.ToString());                
                return IntVector2.zero;
        }
    }
    public static Vector2 GetVector2(SlideDirection dir)
    {
        switch (dir)
        {
            case SlideDirection.Up:
                return -1f * Vector2.up;
            case SlideDirection.Down:
                return Vector2.up;
            case SlideDirection.Right:
                return Vector2.right;
            case SlideDirection.Left:
                return -1f * Vector2.right;
            default:
                Debug.LogError("Bad SlideDirection: " + dir.ToString());
                return Vector2.zero;
        }
    }
    public static bool IsHorizontal(SlideDirection dir)
    {
        return dir == SlideDirection.Left || dir == SlideDirection.Right;
    }
    public static bool IsVertical(SlideDirection dir)
    {
        // Any value other than Left or Right counts as vertical.
        return !IsHorizontal(dir);
    }

}
