/// <summary>
/// Data record for a village function with three levels: per-level costs and parameters, level-wide
/// parameter strings, upgrade id strings for levels 0 to 3, a quest unlock, a level name, and a
/// bonus interval with per-level bonus strings.
/// </summary>
public class ResearchVillageInfo : DataItemInfo
{
    public string FunctionType;
    public int Lv1Cost;
    public int Lv2Cost;
    public int Lv3Cost;
    public int Lv1Para;
    public int Lv2Para;
    public int Lv3Para;
    public string AllLv1Para;
    public string AllLv2Para;
    public string AllLv3Para;

    public string BuildingNameIds;
    public string UpgradeIdsLv0;
    public string UpgradeIdsLv1;
    public string UpgradeIdsLv2;
    public string UpgradeIdsLv3;

    public string UnlockByQuest;
    public string LevelName;
    public int BonusInterval;
    public string Lv1Bonus;
    public string Lv2Bonus;
    public string Lv3Bonus;
}
