/// <summary>
/// Serves character rows, registered under CharacterInfo's full type name for lookups.
/// </summary>
public class CharacterList : DataListObject<CharacterItem>
{
    protected override string GetClassName()
    {
        return typeof(CharacterInfo).ToString();
    }
}
