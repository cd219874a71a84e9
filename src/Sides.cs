namespace SolraVio
{
    /// <summary>
    /// Which edge Tools.FindEdgeTrans looks for: Left and LeftTop give the leftmost pieces, Right
    /// and RightTop the rightmost, each then taking the highest of them.
    /// </summary>
    public enum Sides
    {
        Left,
        Right,
        LeftTop,
        RightTop
    }
}
