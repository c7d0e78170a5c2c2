/// <summary>
/// Serves trap object rows, registered under TrapInfo's full type name.
/// </summary>
public class ObjectTrapList : DataListObject<ObjectTrapItem>
{
    protected override string GetClassName()
    {
        return typeof(TrapInfo).ToString();
    }
}
