/*
 * Configuration and display state for one pet. The base stats, per-star increments and per-star
 * exp thresholds come from data. canUse, curStar, curExp and the show fields are filled in by
 * SetDataForUI from saved progress. PetSaveDataManager updates these objects in place and sorts
 * its list by them.
 */
using UnityEngine;

public class PetInfo : DataItemInfo
{
    public string PetId;
    public string PetImage;
    public string NameIds;
    public string DesIds;
    public string Relic;

    public int BaseHp;
    public int BaseEP;
    public int BaseAtk;
    public int BaseDef;
    public int BaseMagicDef;

    public int UpHpInc;
    public int UpEpInc;
    public int UpAtkInc;
    public int UpDefInc;
    public int UpMDefInc;

    /// <summary>
    /// Lv0Exp to Lv4Exp are the exp needed to leave stars 0 to 4. PetSaveDataManager compares them
    /// with saved exp.
    /// </summary>
    public int MaxStar;
    public int Lv0Exp;
    public int Lv1Exp;
    public int Lv2Exp;
    public int Lv3Exp;
    public int Lv4Exp;

    /// <summary>
    /// These runtime fields are overwritten on each refresh and feed the sort in
    /// PetSaveDataManager.
    /// </summary>
    public bool canUse;
    public bool maxLevel;
    public int curStar;
    public int curExp;

    public int showHp;
    public int showEP;
    public int showAtk;
    public int showDef;
    public int showMagicDef;

    public PetInfo()
	{
		
	}

    /// <summary>
    /// Resets only canUse and leaves the other runtime fields as they are.
    /// </summary>
    public void Ini()
    {
        canUse = false;
    }

    /// <summary>
    /// A negative starNum means the pet is not owned. In that case curStar and curExp keep their
    /// old values and all shown stats become 0.
    /// </summary>
    public void SetDataForUI(int starNum,int expNum)
    {
        if (starNum >= 0)
        {
            canUse = true;
            curStar = starNum;
            curExp = expNum;
            // maxLevel is only set to true here and is never cleared by this method.
            if (curStar == MaxStar)
            {
                maxLevel = true;
            }
        }
        else
        {
            canUse = false;
        }
        SetPropertyData();
    }

    private void SetPropertyData()
    {
        if (canUse)
        {
            // Each stat grows linearly with stars. For example, BaseHp 100, UpHpInc 20 and 2 stars
            // show 140.
            showHp = BaseHp + curStar * UpHpInc;
            showEP = BaseEP + curStar * UpEpInc;
            showAtk = BaseAtk + curStar * UpAtkInc;
            showDef = BaseDef + curStar * UpDefInc;
            showMagicDef = BaseMagicDef + curStar * UpMDefInc;
        }
        else
        {
            showHp = 0;
            showEP = 0;
            showAtk = 0;
            showDef = 0;
            showMagicDef = 0;
        }
    }
}
