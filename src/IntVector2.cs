/// <summary>
/// A cell of the card grid. A class, so that a card off the grid can hold null; equal cells are equal
/// keys.
/// </summary>
public class IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x, int y)
    {
        this.x = x;
        this.y = y;
    }

    public static IntVector2 up { get { return new IntVector2(0, 1); } }
    public static IntVector2 right { get { return new IntVector2(1, 0); } }
    public static IntVector2 zero { get { return new IntVector2(0, 0); } }

    public static IntVector2 operator +(IntVector2 a, IntVector2 b)
    {
        return new IntVector2(a.x + b.x, a.y + b.y);
    }
    public static IntVector2 operator *(int d, IntVector2 v)
    {
        return new IntVector2(d * v.x, d * v.y);
    }
    public static IntVector2 operator *(IntVector2 v, int d)
    {
        return d * v;
    }

    public override bool Equals(object obj)
    {
        IntVector2 other = obj as IntVector2;
        return other != null && other.x == x && other.y == y;
    }
    public override int GetHashCode()
    {
        return x * 31 + y;
    }
    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
