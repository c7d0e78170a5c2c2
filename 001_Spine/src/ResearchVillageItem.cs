/*
 * Serializable village building row describing three upgrade levels, each with a cost, a numeric
 * parameter, a string parameter, an upgrade-id string and a bonus. It also holds a level-0
 * upgrade-id string, a function type, building name ids, an unlocking quest, a level name and a
 * bonus interval. GetInfo copies every field by name into a new ResearchVillageInfo.
 */
using System;

[Serializable]
public class ResearchVillageItem : DataItem 
{
    public string FunctionType;
    /// <summary>
    /// Per-level values are spread over numbered fields rather than arrays, so a read for a given
    /// level has to pick the matching field; only the upgrade ids also have a level-0 entry.
    /// </summary>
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
 
    /// <summary>
    /// Builds a new info on each call, so changes made to one info do not reach this row's numeric
    /// fields.
    /// </summary>
    protected override DataItemInfo GetInfo()
    {
        return new ResearchVillageInfo
        {
            FunctionType = this.FunctionType,
            Lv1Cost = this.Lv1Cost,
            Lv2Cost = this.Lv2Cost,
            Lv3Cost = this.Lv3Cost,
            Lv1Para = this.Lv1Para,
            Lv2Para = this.Lv2Para,
            Lv3Para = this.Lv3Para,
            AllLv1Para = this.AllLv1Para,
            AllLv2Para = this.AllLv2Para,
            AllLv3Para = this.AllLv3Para,
            BuildingNameIds = this.BuildingNameIds,
            UpgradeIdsLv0 = this.UpgradeIdsLv0,
            UpgradeIdsLv1 = this.UpgradeIdsLv1,
            UpgradeIdsLv2 = this.UpgradeIdsLv2,
            UpgradeIdsLv3 = this.UpgradeIdsLv3,
            UnlockByQuest = this.UnlockByQuest,
            LevelName = this.LevelName,
            BonusInterval = this.BonusInterval,
            Lv1Bonus = this.Lv1Bonus,
            Lv2Bonus = this.Lv2Bonus,
            Lv3Bonus = this.Lv3Bonus
        };
    }
}
