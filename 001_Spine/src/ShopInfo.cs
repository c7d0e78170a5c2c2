/// <summary>
/// Plain record of one shop entry's icon, sort order, unlock, repeat, function, diamond price and
/// text fields, filled by ShopItem.GetInfo.
/// </summary>
public class ShopInfo : DataItemInfo 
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
}
