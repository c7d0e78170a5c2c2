/// <summary>
/// Data record of one statue level's coin cost and health, attack and defence increases.
/// </summary>
public class ResearchStatueInfo : DataItemInfo
{
    public int Level;
    public int CoinCost;
    public int HealthInc;
    public int AtkInc;
    public int DefInc;
}
