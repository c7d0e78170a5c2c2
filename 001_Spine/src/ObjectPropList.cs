/// <summary>
/// Serves prop object rows, registered under PropInfo's full type name.
/// </summary>
public class ObjectPropList : DataListObject<ObjectPropItem>
{
    protected override string GetClassName()
    {
        return typeof(PropInfo).ToString();
    }
}
