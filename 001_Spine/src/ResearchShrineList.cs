/// <summary>
/// Serves shrine research rows, registered under ResearchShrineInfo's full type name.
/// </summary>
public class ResearchShrineList : DataListObject<ResearchShrineItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchShrineInfo).ToString();
    }
}
