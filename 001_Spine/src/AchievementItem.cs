/// <summary>
/// Serializable achievement row kept in an AchievementList asset. GetInfo copies each of its eight
/// fields into a new AchievementInfo under the same name, so a field added here must also be
/// declared there and listed in the initializer, or it never reaches the info.
/// </summary>
[System.Serializable]
public class AchievementItem : DataItem 
{
    public string UnlockBy ;
    public bool VisibleAfterComplete;
    public string AchieveIcon;
    public string AchieveDesIds;
    public string AchieveType;
    public string AchieveTarget;
    public int AchieveCount;
    public int RewardDiamond;
 
    protected override DataItemInfo GetInfo()
    {
        // A new info is built on every call; strings are copied as references, the ints and bool
        // as values.
        return new AchievementInfo()
        {
            UnlockBy = this.UnlockBy,
            VisibleAfterComplete = this.VisibleAfterComplete,
            AchieveIcon = this.AchieveIcon,
            AchieveDesIds = this.AchieveDesIds,
            AchieveType = this.AchieveType,
            AchieveTarget = this.AchieveTarget,
            AchieveCount =this.AchieveCount,
            RewardDiamond = this.RewardDiamond
        };
    }
}
