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
    public float GetFunctionNum(string functionName) { return 0f; }
    public bool IsFirstStrike() { return false; }
    public bool IsRangeStrike() { return false; }
}
