/// <summary>
/// Per-level point and price pairs for the Atk, Hp, Def and MDef attributes.
/// </summary>
public class EndlessBuyAttrInfo : DataItemInfo {
    public int Level;
    public int AtkPoint;
    public int AtkPrice;
    public int HpPoint;
    public int HpPrice;
    public int DefPoint;
    public int DefPrice;
    public int MDefPoint;
    public int MDefPrice;
}
