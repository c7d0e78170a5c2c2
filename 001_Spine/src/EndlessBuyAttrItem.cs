/*
 * Serializable row of per-level purchasable attributes: attack, HP, defense and magic-defense each
 * come as a point amount paired with a price. GetInfo copies the level and all eight values into a
 * new EndlessBuyAttrInfo, and EndlessBuyAttrList serves these rows.
 */
using System;

/// <summary>
/// 如果一条配置记录的contents太小，会导致Excel解析失败，因此把几个Attr相关的字段建在一个item里
/// </summary>
[Serializable]
public class EndlessBuyAttrItem : DataItem 
{
    public int Level;
    public int AtkPoint;
    public int AtkPrice;
    public int HpPoint;
    public int HpPrice;
    public int DefPoint;
    public int DefPrice;
    public int MDefPoint;
    public int MDefPrice;

    protected override DataItemInfo GetInfo()
    {
        return new EndlessBuyAttrInfo()
        {
            Level = this.Level,
            AtkPoint = this.AtkPoint,
            AtkPrice = this.AtkPrice,
            HpPoint = this.HpPoint,
            HpPrice = this.HpPrice,
            DefPoint = this.DefPoint,
            DefPrice = this.DefPrice,
            MDefPoint = this.MDefPoint,
            MDefPrice = this.MDefPrice,
        };
    }
}
