/// <summary>
/// Four slide directions; by declaration order Up is 0 and Right is 3.
/// </summary>
public enum SlideDirection
{
    Up, Down, Left, Right
}
