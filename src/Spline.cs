/// <summary>
/// Spline path made of Nodes; each Node holds its subNode slots.
/// </summary>
public class Spline
{
    [System.Serializable]
    public class subNode
    {
    }
}
