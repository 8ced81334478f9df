/// <summary>
/// Leaderboard time scopes with explicit values zero to two, so their numbering stays fixed.
/// </summary>
public enum GameCenterLeaderboardTimeScope : int
{
    Today = 0,
    Week = 1,
    AllTime = 2,
}
