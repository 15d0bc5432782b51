/// <summary>
/// Extension that overwrites every element of an array with one value.
/// </summary>
public static class ArrayExtensions
{
    public static void Populate<T>(this T[] a, T value)
    {
        for (int i = 0; i < a.Length; i++)
            a[i] = value;
    }
}
