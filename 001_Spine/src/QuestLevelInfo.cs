/*
 * Holds one quest's data row: its target, the target's parameters, rewards and text ids.
 */
using UnityEngine;

public class QuestLevelInfo : DataItemInfo
{
    public string QuestType;
    public string UnlockByQuest;
    public string EventId;
    public string EventFG;
    public string EventBG;
    public int QuestLevel;
    public string QuestTarget;
    public string[] QuestTargetPara;
    public string QuestIcon;

    public int RewardCoin;
    public int RewardDiamond;

    public int RewardWood;
    public int RewardMetal;
    public int RewardSilk;
    public int RewardFood;
    public int RewardGem;

    public string QuestNameIds;
    public string QuestDesIds;

    public int QuestPassLevel()
    {
        // The second target parameter is taken as the level, so ["x", "12"] gives 12; fewer than
        // two entries, or text that is not a number, throws an exception.
        return int.Parse(QuestTargetPara[1]);
    }

    public bool IsDynamicLevel()
    {
        return "PlayDynamicLevel" == QuestTarget;
    }
}
