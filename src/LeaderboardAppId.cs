/// <summary>
/// Identifies leaderboard apps; only one value, DEFAULT, is defined.
/// </summary>
public enum LeaderboardAppId
{
    DEFAULT
}
