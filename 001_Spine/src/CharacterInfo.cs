/*
 * Holds one character's table row: display text, unlock requirements, base stats, per-element
 * defence and resistance, five upgrade costs and per-level stat increments. GetUpgradeCost picks
 * one of the five costs by level. The GetLevelAdd methods multiply one increment by a level capped
 * at 4, so stat bonuses stop growing after level 4.
 */
using UnityEngine;

public class CharacterInfo : DataItemInfo {

    public string prefab; //角色预制体

 

    public string MoveSound;
    public string AttackSound;
    public string Name;
    public string Title;
    public string SkillDes;
    public string UnlockDes;
    public int Stars;
    public int Cooldown;
    public string UnlockQuest;
    public string TrailQuest;
    public int UnlockCoins;
    public int UnlockDiamond;
    public string Relic1;
    public string Relic2;
    public int baseHP;
    public int baseEP;
    public int baseAtk;
    public int baseDef;
    public int baseMagicDef;
    public int windDef;
    public int earthDef;
    public int waterDef;
    public int fireDef;
    public float phyRes;
    public float windRes;
    public float earthRes;
    public float waterRes;
    public float fireRes;
    public int UpgradeCost0;
    public int UpgradeCost1;
    public int UpgradeCost2;
    public int UpgradeCost3;
    public int UpgradeCost4;
    public int UpHpInc;
    public int UpDefInc;
    public int UpAtkInc;
    public int UpMDefInc;
    public int UpEpInc;

    /// <summary>
    /// Levels 1 to 4 return UpgradeCost0 to UpgradeCost3. Every other level falls through to
    /// UpgradeCost4, including 5 and above, 0 and negative levels.
    /// </summary>
    public int GetUpgradeCost(int level)
    {
        if (level == 1)
        {
            return UpgradeCost0;
        }
        else if (level == 2)
        {
            return UpgradeCost1;
        }
        else if (level == 3)
        {
            return UpgradeCost2;
        }
        else if (level == 4)
        {
            return UpgradeCost3;
        }
        else
        {
            return UpgradeCost4;
        }
    }

    /// <summary>
    /// Level 5 or higher counts as 4, so with UpAtkInc 3 both level 4 and level 6 give 12. The four
    /// methods below use the same cap.
    /// </summary>
    public int GetLevelAddAtk(int level)
    {
        if (level >= 5)
        {
            level = 4;
        }
        return UpAtkInc * level;
    }
    public int GetLevelAddDef(int level)
    {
        if (level >= 5)
        {
            level = 4;
        }
        return UpDefInc * level;
    }
    public int GetLevelAddHp(int level)
    {
        if (level >= 5)
        {
            level = 4;
        }
        return UpHpInc * level;
    }
    public int GetLevelAddMDef(int level)
    {
        if (level >= 5)
        {
            level = 4;
        }
        return UpMDefInc * level;
    }
    public int GetLevelAddEp(int level)
    {
        if (level >= 5)
        {
            level = 4;
        }
        return UpEpInc * level;
    }
    /// <summary>
    /// True when TrailQuest is neither null nor empty.
    /// </summary>
    public bool _canTempUnlock
    {
        get { return !string.IsNullOrEmpty(TrailQuest); }
    }

}
