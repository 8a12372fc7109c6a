/// <summary>
/// Carries the new zero-based rank and its reward from RankManager.OnRankUp to the UI.
/// </summary>
public class RankUpInfo
{
    public int newRank;
    public RankUpReward reward;

    public RankUpInfo(int newRank,RankUpReward reward)
    {
        this.newRank = newRank;
        this.reward = reward;
    }
}
