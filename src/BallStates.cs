namespace SolraVio
{
    /// <summary>
    /// The ball's states; BallStateFactory builds the matching BallState for each.
    /// </summary>
    public enum BallStates
    {
        Start,
        Punched,
        Dead
    }
}
