/// <summary>
/// Serves achievement rows to the query center under AchievementInfo's full type name.
/// </summary>
public class AchievementList : DataListObject<AchievementItem>
{
    protected override string GetClassName()
    {
        return typeof(AchievementInfo).ToString();
    }
}
