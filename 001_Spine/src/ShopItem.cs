/// <summary>
/// Serializable shop entry row whose fields mirror ShopInfo one to one. GetInfo copies all ten into
/// a new ShopInfo, and ShopList serves these rows under ShopInfo's full type name.
/// </summary>
[System.Serializable]
public class ShopItem : DataItem
{
    public string ShopItemIcon;
    public int SortOrder;
    public string UnlockBy;
    public bool VisibleAfterPurchase;
    public string RepeatType;
    public string FunctionType;
    public string FunctionPara;
    public int DiamondCost;
    public string ShopItemName;
    public string ShopItemDes;

    /// <summary>
    /// SortOrder is copied as it is; this row does no sorting or filtering by unlock or visibility.
    /// </summary>
    protected override DataItemInfo GetInfo()
    {
        return new ShopInfo()
        {
            ShopItemIcon = this.ShopItemIcon,
            SortOrder = this.SortOrder,
            UnlockBy = this.UnlockBy,
            VisibleAfterPurchase = this.VisibleAfterPurchase,
            RepeatType = this.RepeatType,
            FunctionType = this.FunctionType,
            FunctionPara = this.FunctionPara,
            DiamondCost = this.DiamondCost,
            ShopItemName = this.ShopItemName,
            ShopItemDes = this.ShopItemDes,
        };
    }
}
