namespace SolraVio
{
    /// <summary>
    /// Rich-text colour names; ExtensionMethods.StrColored writes the member name into the colour
    /// tag.
    /// </summary>
    public enum DebugColors
    {
        red,
        blue,
        green,
        olive,
        purple
    }
}
