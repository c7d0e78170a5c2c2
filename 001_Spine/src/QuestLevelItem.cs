/*
 * Serializable quest-level record whose GetInfo builds a QuestLevelInfo from its unlock, event,
 * target, icon, reward and text fields.
 */
using UnityEngine;
using System;

[Serializable]
public class QuestLevelItem: DataItem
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

    protected override DataItemInfo GetInfo()
    {
        QuestLevelInfo info = new QuestLevelInfo();
        info.QuestType = QuestType;
        info.UnlockByQuest = UnlockByQuest;
        info.EventId = EventId;
        info.EventFG = EventFG;        
        info.EventBG = EventBG;

        info.QuestLevel = QuestLevel;

        info.QuestTarget = QuestTarget;
        info.QuestIcon = QuestIcon;

        info.RewardCoin = RewardCoin;
        info.RewardDiamond = RewardDiamond;
        info.RewardWood = RewardWood;
        info.RewardMetal = RewardMetal;
        info.RewardSilk = RewardSilk;
        info.RewardFood = RewardFood;
        info.RewardGem = RewardGem;
        info.QuestNameIds = QuestNameIds;
        info.QuestDesIds = QuestDesIds;

        // QuestTargetPara must not be null, since its Length is read here; the info gets its own
        // array with the elements copied one by one, so a 3-element array yields a new 3-element
        // array holding the same strings, and later writes into this item's array do not show in
        // the returned info.
        info.QuestTargetPara = new string[this.QuestTargetPara.Length];
        for(int i =0;i < this.QuestTargetPara.Length;i++)
        {
            info.QuestTargetPara[i] = this.QuestTargetPara[i];
        }
       

        return info;
    }
}
