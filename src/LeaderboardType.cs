/// <summary>
/// The period a leaderboard of the score services covers.
/// </summary>
public enum LeaderboardType
{
}
