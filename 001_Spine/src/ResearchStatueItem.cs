/*
 * Serializable statue research row with a level, its coin cost and health, attack and defense
 * increments, all copied by GetInfo into a new ResearchStatueInfo.
 */
using System;

[Serializable]
public class ResearchStatueItem : DataItem
{
    public int Level;
    public int CoinCost;
    public int HealthInc;
    public int AtkInc;
    public int DefInc;
    
    
    protected override DataItemInfo GetInfo()
    {
        return new ResearchStatueInfo()
        {
            Level = this.Level,
            CoinCost = this.CoinCost,
            HealthInc = this.HealthInc,
            AtkInc = this.AtkInc,
            DefInc = this.DefInc,
        };
    }
}
