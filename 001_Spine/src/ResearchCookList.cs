/// <summary>
/// Serves cooking research rows, registered under ResearchCookInfo's full type name.
/// </summary>
public class ResearchCookList : DataListObject<ResearchCookItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchCookInfo).ToString();
    }
}
