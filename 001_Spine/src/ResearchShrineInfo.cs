/// <summary>
/// Data record of a coin cost, four element defence increases and upgrade ids.
/// </summary>
public class ResearchShrineInfo : DataItemInfo
{
    public int CoinCost;
    public int WaterDefInc;
    public int FireDefInc;
    public int WindDefInc;
    public int EarthDefInc;
    public string UpgradeIds;
}
