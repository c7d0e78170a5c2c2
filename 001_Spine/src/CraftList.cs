/// <summary>
/// Serves crafting rows, registered under CraftInfo's full type name.
/// </summary>
public class CraftList : DataListObject<CraftItem>
{
    protected override string GetClassName()
    {
        return typeof(CraftInfo).ToString();
    }
}
