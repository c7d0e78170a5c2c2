/// <summary>
/// Serves level layout rows, registered under LevelInfo's full type name.
/// </summary>
public class LevelList : DataListObject<LevelItem> 
{
    protected override string GetClassName()
    {
        return typeof(LevelInfo).ToString();
    }
}
