/// <summary>
/// Plain record of one achievement row, filled field by field by AchievementItem.GetInfo.
/// </summary>
public class AchievementInfo : DataItemInfo 
{
    public string UnlockBy;
    public bool VisibleAfterComplete;
    public string AchieveIcon;
    public string AchieveDesIds;
    public string AchieveType;
    public string AchieveTarget;
    public int AchieveCount;
    public int RewardDiamond;
}
