/// <summary>
/// Serves relic rows, registered under RelicsInfo's full type name.
/// </summary>
public class RelicsList : DataListObject<RelicsItem> 
{
    protected override string GetClassName()
    {
        return typeof(RelicsInfo).ToString();
    }
}
