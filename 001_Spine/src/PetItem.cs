/*
 * Serializable pet record whose GetInfo turns it into a PetInfo by copying every base stat,
 * per-upgrade increment, star cap and per-level experience value, then calls Ini on the result
 * before returning it.
 */
using System;

using UnityEngine;

[Serializable]
public class PetItem : DataItem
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
        
    public int MaxStar;

    public int Lv0Exp;
    public int Lv1Exp;
    public int Lv2Exp;
    public int Lv3Exp;
    public int Lv4Exp;

    protected override DataItemInfo GetInfo()
    {
        // A new PetInfo is built on each call, so reassigning this item's fields afterwards does
        // not change infos already returned.
        PetInfo info = new PetInfo();
        info.PetId = PetId;
        info.PetImage = PetImage;
        info.NameIds = NameIds;
        info.DesIds = DesIds;

        info.Relic = Relic;

        info.BaseHp = BaseHp;
        info.BaseEP = BaseEP;
        info.BaseAtk = BaseAtk;
        info.BaseDef = BaseDef;
        info.BaseMagicDef = BaseMagicDef;
        info.UpHpInc = UpHpInc;
        info.UpEpInc = UpEpInc;
        info.UpAtkInc = UpAtkInc;
        info.UpDefInc = UpDefInc;
        info.UpMDefInc = UpMDefInc;

        info.MaxStar = MaxStar;

        info.Lv0Exp = Lv0Exp;
        info.Lv1Exp = Lv1Exp;
        info.Lv2Exp = Lv2Exp;
        info.Lv3Exp = Lv3Exp;
        info.Lv4Exp = Lv4Exp;

        // Ini runs only after every field is set, so it sees the complete set of values.
        info.Ini();
        return info;
    }

}
