/*
 * Serializable shrine research row: a coin cost, increments to four elemental defenses and an
 * UpgradeIds string. GetInfo copies each into a new ResearchShrineInfo on every call.
 */
using System;

[Serializable]
public class ResearchShrineItem : DataItem 
{
    public int CoinCost;
    public int WaterDefInc;
    public int FireDefInc;
    public int WindDefInc;
    public int EarthDefInc;
    public string UpgradeIds;

    protected override DataItemInfo GetInfo()
    {
        return new ResearchShrineInfo()
        {
            CoinCost = this.CoinCost,
            WaterDefInc = this.WaterDefInc,
            FireDefInc = this.FireDefInc,
            WindDefInc = this.WindDefInc,
            EarthDefInc = this.EarthDefInc,
            UpgradeIds = this.UpgradeIds,
        };
    }
}
