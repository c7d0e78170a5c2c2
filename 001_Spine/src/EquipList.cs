/// <summary>
/// Serves equipment rows, registered under EquipInfo's full type name.
/// </summary>
public class EquipList : DataListObject<EquipItem>
{
    protected override string GetClassName()
    {
        return typeof(EquipInfo).ToString();
    }    
}
