/// <summary>
/// Serves enemy object rows, registered under EnemyInfo's full type name.
/// </summary>
public class ObjectEnemyList : DataListObject<ObjectEnemyItem>
{
    protected override string GetClassName()
    {
        return typeof(EnemyInfo).ToString();
    }
}
