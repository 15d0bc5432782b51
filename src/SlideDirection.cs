public enum SlideDirection
{
    /// <summary>
    /// Four axis-aligned slide directions, with no diagonals.
    /// </summary>
    Up, Down, Left, Right
}
