/// <summary>
/// Plain field holder for one leaderboard's score, rank, best score and count.
/// </summary>
public sealed class ScoreData
{
    public string leaderBoardID;
    public int score;
    public int rank;
    public int bestScore;
    public int scoreCount;
}
