/*
 * Serializable alchemy research row: a Learned flag, type and parameter strings, coin and time
 * costs, a speed-up coin price, and a display name and description. GetInfo copies all eight into
 * a new ResearchAlchemyInfo, so Learned there starts from the stored table value.
 */
using System;

[Serializable]
public class ResearchAlchemyItem : DataItem 
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;
    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;
    public string ResearchName;
    public string ResearchDes;
    
    protected override DataItemInfo GetInfo()
    {
        return new ResearchAlchemyInfo()
        {
            Learned = this.Learned,
            ResearchType = this.ResearchType,
            ReseachPara = this.ReseachPara,
            CoinCost = this.CoinCost,
            TimeCost = this.TimeCost,
            SpeedUpCoin = this.SpeedUpCoin,
            ResearchName = this.ResearchName,
            ResearchDes = this.ResearchDes
        };
    }
}
