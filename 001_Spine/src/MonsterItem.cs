/*
 * Holds one serialized monster record: stat modifiers, an element type, five resistances and event
 * hooks. GetInfo turns it into a MonsterInfo.
 */
using System;

[Serializable]
public class MonsterItem : DataItem {

    public float atkMod;
    public float hpMod;
    public string elementType;
    public float phyRes;
    public float windRes;
    public float earthRes;
    public float waterRes;
    public float fireRes;
    public string roundStart;
    public StrStrPair onAttack;
    public StrStrPair onAttack2;
    public StrStrPair beHit;
    public StrStrPair onDead;

    /// <summary>
    /// The floats are copied by value, while the roundStart string and the four StrStrPair hooks
    /// are assigned directly rather than rebuilt.
    /// </summary>
    protected override DataItemInfo GetInfo() {
        return new MonsterInfo{
            atkMod = atkMod,
            hpMod = hpMod,
            elementType = elementType,
            phyRes = phyRes,
            windRes = windRes,
            earthRes = earthRes,
            waterRes = waterRes,
            fireRes = fireRes,
            roundStart = roundStart,
            onAttack = onAttack,
            onAttack2 = onAttack2,
            beHit = beHit,
            onDead = onDead
        };
    }
}
