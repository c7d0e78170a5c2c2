/// <summary>
/// Serves crafting research rows, registered under ResearchCraftInfo's full type name.
/// </summary>
public class ResearchCraftList : DataListObject<ResearchCraftItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchCraftInfo).ToString();
    }
}
