/// <summary>
/// Serializable crafting row: a craft time, five resource costs, the ProductItem string and three
/// mastery values. GetInfo copies all ten into a new CraftInfo, and CraftList keeps these rows in a
/// list indexed by id.
/// </summary>
[System.Serializable]
public class CraftItem : DataItem 
{
    public int CraftTime;
    public int WoodCost;
    public int MetalCost;
    public int SilkCost;
    public int FoodCost;
    public int GemCost;
    public string ProductItem;
    public int Mastery1;
    public int Mastery2;
    public int Mastery3;

    /// <summary>
    /// Returns a new CraftInfo on each call, so changing one info does not affect this row's
    /// numbers.
    /// </summary>
    protected override DataItemInfo GetInfo()
    {
        return new CraftInfo()
        {
            CraftTime = this.CraftTime,
            WoodCost = this.WoodCost,
            MetalCost = this.MetalCost,
            SilkCost = this.SilkCost,
            FoodCost = this.FoodCost,
            GemCost = this.GemCost,
            ProductItem = this.ProductItem,
            Mastery1 = this.Mastery1,
            Mastery2 = this.Mastery2,
            Mastery3 = this.Mastery3,
        };
    }
}
