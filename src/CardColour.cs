/// <summary>
/// Card colours, with Invalid declared last after the seven real colours.
/// </summary>
public enum CardColour
{
    Red, Blue, Green, Cyan, Magenta, Yellow, White, Invalid
}
