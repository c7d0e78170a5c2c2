/// <summary>
/// Serves shop entry rows, registered under ShopInfo's full type name.
/// </summary>
public class ShopList : DataListObject<ShopItem>
{
    protected override string GetClassName()
    {
        return typeof(ShopInfo).ToString();
    }
}
