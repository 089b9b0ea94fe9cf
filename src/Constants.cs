public static class Constants
{
    /// <summary>
    /// Squared distance from the origin past which a target counts as lost.
    /// </summary>
    public const float projMaxDistSqr = 60f * 60f;
}
