/// <summary>
/// Serializable character row holding display strings, sounds and a prefab name, unlock
/// requirements, base combat stats, four elemental defenses, five resistances, five upgrade costs
/// and the per-upgrade stat increments. GetInfo hands every field to a new CharacterInfo under the
/// same name, so the two types must keep matching field sets. CharacterList stores these rows, and
/// its GetData returns the info built from them.
/// </summary>
[System.Serializable]
public class CharacterItem :DataItem 
{
    public string prefab;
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
    /// <summary>
    /// Upgrade costs sit in five numbered fields, not an array, starting at 0, so any code choosing
    /// a cost by step must map the step number to the field itself.
    /// </summary>
    public int UpgradeCost0;
    public int UpgradeCost1;
    public int UpgradeCost2;
    public int UpgradeCost3;
    public int UpgradeCost4;
    //五次强化带给角色属性增量,读表时书读顺序要与excel中一致
    public int UpHpInc;
    public int UpDefInc;
    public int UpAtkInc;
    public int UpMDefInc;
    public int UpEpInc;
    
    /// <summary>
    /// Copies each field one to one into a new CharacterInfo; a field declared above but left out
    /// of this initializer would stay at its default value in the info.
    /// </summary>
    protected override DataItemInfo GetInfo()
    {
        return new CharacterInfo()
        {
            prefab = this.prefab,
            MoveSound = this.MoveSound,
            AttackSound = this.AttackSound,
            Name = this.Name,
            Title = this.Title,
            SkillDes = this.SkillDes,
            UnlockDes = this.UnlockDes,
            Stars = this.Stars,
            Cooldown = this.Cooldown,
            UnlockQuest = this.UnlockQuest,
            TrailQuest = this.TrailQuest,
            UnlockCoins = this.UnlockCoins,
            UnlockDiamond = this.UnlockDiamond,
            Relic1 = this.Relic1,
            Relic2 = this.Relic2,
            baseHP = this.baseHP,
            baseEP = this.baseEP,
            baseAtk = this.baseAtk,
            baseDef = this.baseDef,
            baseMagicDef = this.baseMagicDef,
            windDef = this.windDef,
            earthDef = this.earthDef,
            waterDef = this.waterDef,
            fireDef = this.fireDef,
            phyRes = this.phyRes,
            windRes = this.windRes,
            earthRes = this.earthRes,
            waterRes = this.waterRes,
            fireRes = this.fireRes,
            UpgradeCost0 = this.UpgradeCost0,
            UpgradeCost1 = this.UpgradeCost1,
            UpgradeCost2 = this.UpgradeCost2,
            UpgradeCost3 = this.UpgradeCost3,
            UpgradeCost4 = this.UpgradeCost4,
            UpHpInc = this.UpHpInc,
            UpDefInc = this.UpDefInc,
            UpAtkInc = this.UpAtkInc,
            UpMDefInc = this.UpMDefInc,
            UpEpInc = this.UpEpInc
        };
    }
}
