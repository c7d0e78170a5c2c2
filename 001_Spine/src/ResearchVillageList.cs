/// <summary>
/// Serves village research rows, registered under ResearchVillageInfo's full type name.
/// </summary>
public class ResearchVillageList : DataListObject<ResearchVillageItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchVillageInfo).ToString();
    }
}
