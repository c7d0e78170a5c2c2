/// <summary>
/// Serves home research rows, registered under ResearchHomeInfo's full type name.
/// </summary>
public class ResearchHomeList : DataListObject<ResearchHomeItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchHomeInfo).ToString();
    }
}
