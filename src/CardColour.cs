public enum CardColour
{
    /// <summary>
    /// Invalid is the last value. Dictionary Populate on an empty CardColour dictionary adds it as
    /// a key too.
    /// </summary>
    Red, Blue, Green, Cyan, Magenta, Yellow, White, Invalid
}
