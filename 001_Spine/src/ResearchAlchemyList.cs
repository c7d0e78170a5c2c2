/// <summary>
/// Serves alchemy research rows, registered under ResearchAlchemyInfo's full type name.
/// </summary>
public class ResearchAlchemyList : DataListObject<ResearchAlchemyItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchAlchemyInfo).ToString();
    }
}
