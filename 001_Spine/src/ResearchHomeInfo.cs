/// <summary>
/// Data record for one research entry: type and parameter strings, coin and time costs, speed-up
/// coin price, name and description.
/// </summary>
public class ResearchHomeInfo : DataItemInfo
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;
    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;
    public string ResearchName;
    public string ResearchDes;
}
