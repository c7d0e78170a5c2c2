/// <summary>
/// Serves blacksmith research rows, registered under ResearchBlackSmithInfo's full type name.
/// </summary>
public class ResearchBlackSmithList : DataListObject<ResearchBlackSmithItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchBlackSmithInfo).ToString();
    }
}
