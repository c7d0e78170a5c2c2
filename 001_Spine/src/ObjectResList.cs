/// <summary>
/// Serves resource object rows, registered under ResInfo's full type name.
/// </summary>
public class ObjectResList : DataListObject<ObjectResItem>
{
    protected override string GetClassName()
    {
        return typeof(ResInfo).ToString();
    }
}
