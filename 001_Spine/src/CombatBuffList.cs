/// <summary>
/// Serves combat buff rows, registered under CombatBuffInfo's full type name.
/// </summary>
public class CombatBuffList : DataListObject<CombatBuffItem>
{
    protected override string GetClassName()
    {
        return typeof(CombatBuffInfo).ToString();
    }
}
