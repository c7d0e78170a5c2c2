/// <summary>
/// Plain record of one equipment row's durability, part, icon and two function settings.
/// </summary>
public class EquipInfo : DataItemInfo
{
    public int durability;
    public string part;
    public string iconName;
    public string duraLossType;
    public string function1;
    public float fun1Para1;
    public string function2;
    public float fun2Para1;
}
