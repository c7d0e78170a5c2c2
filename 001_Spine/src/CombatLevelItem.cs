/// <summary>
/// Serializable combat-level row whose GetInfo copies the level, attack increment and HP increment
/// into a new CombatLevelInfo.
/// </summary>
[System.Serializable]
public class CombatLevelItem : DataItem
{  
	public int level;
	public float attackInc;
	public float hpInc;
  
  protected override DataItemInfo GetInfo()
  {
    return new CombatLevelInfo()
    { 
        level = this.level,
        attackInc = this.attackInc,
        hpInc = this.hpInc,
    };
  }
}
