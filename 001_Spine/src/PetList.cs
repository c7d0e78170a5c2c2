/// <summary>
/// Serves pet rows, registered under PetInfo's full type name.
/// </summary>
public class PetList : DataListObject<PetItem>
{
    protected override string GetClassName()
    {
        return typeof (PetInfo).ToString();
    }
}
