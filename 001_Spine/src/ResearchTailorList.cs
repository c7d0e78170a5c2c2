/// <summary>
/// Serves tailor research rows, registered under ResearchTailorInfo's full type name.
/// </summary>
public class ResearchTailorList : DataListObject<ResearchTailorItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchTailorInfo).ToString();
    }
}
