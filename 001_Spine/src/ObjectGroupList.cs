/// <summary>
/// Serves object group rows, registered under ObjectGroupInfo's full type name.
/// </summary>
public class ObjectGroupList : DataListObject<ObjectGroupItem>
{
    protected override string GetClassName()
    {
        return typeof(ObjectGroupInfo).ToString();
    }
}
