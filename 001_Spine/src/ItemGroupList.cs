/// <summary>
/// Serves item group rows, registered under ItemGroupInfo's full type name.
/// </summary>
public class ItemGroupList : DataListObject<ItemGroupItem>
{
    protected override string GetClassName()
    {
        return typeof(ItemGroupInfo).ToString();
    }
}
