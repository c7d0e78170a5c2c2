/// <summary>
/// Serves monster rows, registered under MonsterInfo's full type name.
/// </summary>
public class MonsterList : DataListObject<MonsterItem>
{
    protected override string GetClassName()
    {
        return typeof(MonsterInfo).ToString();
    }
}
