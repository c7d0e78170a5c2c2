/// <summary>
/// Per station type and level: recipe, order limit, speed, upgrade time and coin cost.
/// </summary>
public class StationUpgradeInfo :DataItemInfo
{
    
    public string StationType;
    public int StationLevel;
    public string GetRecipe;
	public int GetOrderLimit;
	public int DefaultSpeed;
	public int	UpgradeTime;
	public int UpgradeCoin;
    
}
