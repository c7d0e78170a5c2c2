/// <summary>
/// Serves combat level rows, registered under CombatLevelInfo's full type name.
/// </summary>
public class CombatLevelList : DataListObject<CombatLevelItem>
{
    protected override string GetClassName()
    {
        return typeof(CombatLevelInfo).ToString();
    }
}
