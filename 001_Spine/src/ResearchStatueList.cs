/// <summary>
/// Serves statue research rows, registered under ResearchStatueInfo's full type name.
/// </summary>
public class ResearchStatueList : DataListObject<ResearchStatueItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchStatueInfo).ToString();
    }
}
