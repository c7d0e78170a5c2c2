/// <summary>
/// Serves QuestLevelItem rows, registered under QuestLevelInfo's full type name.
/// </summary>
public class QuestList : DataListObject<QuestLevelItem>
{
    protected override string GetClassName()
    {
        return typeof(QuestLevelInfo).ToString();
    }
}
