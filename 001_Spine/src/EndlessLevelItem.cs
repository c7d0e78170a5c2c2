/// <summary>
/// Endless-mode row whose string-count pairs become the info's level group through
/// Group.GetGroupFromStrIntPairArray&lt;LevelInfo&gt;.
/// </summary>
[System.Serializable]
public class EndlessLevelItem : DataItem 
{
    public StrIntPair[] LevelConfigGroup;

    protected override DataItemInfo GetInfo()
    {
        return new EndlessLevelInfo()
        {
            levelGroup = Group.GetGroupFromStrIntPairArray<LevelInfo>(this.LevelConfigGroup)
        };
    }
}
