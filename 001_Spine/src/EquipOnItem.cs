/// <summary>
/// An item worn during a level: its durability and its two table functions with their parameters.
/// </summary>
public class EquipOnItem
{
    public string key;
    public string iconName;
    public int Durability;
    public string DuraLossType;

    public string Function1;
    public float Fun1Para1;

    public string Function2;
    public float Fun2Para1;

    /// <summary>
    /// Sums the parameters of the functions with this name, so an item naming it twice counts twice;
    /// 0 when neither function has it.
    /// </summary>
    public float GetFunctionNum(string functionName)
    {
        float num = 0;
        if (Function1 == functionName)
        {
            num += Fun1Para1;
        }
        if (Function2 == functionName)
        {
            num += Fun2Para1;
        }
        return num;
    }

    public bool IsFirstStrike()
    {
        return Function1 == "FirstStrike" || Function2 == "FirstStrike";
    }

    public bool IsRangeStrike()
    {
        return Function1 == "RangeStrike" || Function2 == "RangeStrike";
    }
}
