namespace SolraVio
{
    /// <summary>
    /// Corners of an object, as Tools.FindEdge returns them.
    /// </summary>
    public enum EdgesTypes
    {
        LeftBottom,
        LeftTop,
        RightBottom,
        RightTop
    }
}
