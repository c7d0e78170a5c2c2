/// <summary>
/// Serves shrine object rows, registered under ShrineInfo's full type name.
/// </summary>
public class ObjectShrineList : DataListObject<ObjectShrineItem>
{
    protected override string GetClassName()
    {
        return typeof(ShrineInfo).ToString();
    }
}
