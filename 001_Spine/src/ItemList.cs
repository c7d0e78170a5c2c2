/// <summary>
/// Serves item rows, registered under ItemInfo's full type name.
/// </summary>
public class ItemList : DataListObject<ItemItem>
{
    protected override string GetClassName()
    {
        return typeof(ItemInfo).ToString();
    }
}
