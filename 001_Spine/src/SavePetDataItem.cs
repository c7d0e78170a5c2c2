/// <summary>
/// One pet's saved progress, written and read field by field through ES2UserType_SavePetDataItem.
/// </summary>
public class SavePetDataItem
{
    public string petID;
    public int curStar;
    public int curExp;
}
