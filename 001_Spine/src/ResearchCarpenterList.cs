/// <summary>
/// Serves carpenter research rows, registered under ResearchCarpenterInfo's full type name.
/// </summary>
public class ResearchCarpenterList : DataListObject<ResearchCarpenterItem>
{
    protected override string GetClassName()
    {
        return typeof(ResearchCarpenterInfo).ToString();
    }
}
