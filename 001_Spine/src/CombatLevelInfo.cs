/// <summary>
/// Data record pairing a level with attackInc and hpInc values.
/// </summary>
public class CombatLevelInfo : DataItemInfo
{
    public int     level;
    public float   attackInc;
    public float   hpInc;
}
