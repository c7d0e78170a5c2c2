/// <summary>
/// Serves exit object rows, registered under ExitInfo's full type name.
/// </summary>
public class ObjectExitList : DataListObject<ObjectExitItem>
{
    protected override string GetClassName()
    {
        return typeof(ExitInfo).ToString();
    }
}
