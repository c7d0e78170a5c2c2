/// <summary>
/// Serves endless level rows, registered under EndlessLevelInfo's full type name.
/// </summary>
public class EndlessList : DataListObject<EndlessLevelItem>
{
    protected override string GetClassName()
    {
        return typeof (EndlessLevelInfo).ToString();
    }
}
