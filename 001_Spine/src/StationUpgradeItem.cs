/*
 * Serialized station upgrade row. GetInfo returns a StationUpgradeInfo holding the same seven
 * fields, assigned one to one by an object initializer.
 */
using System;

[Serializable]
public class StationUpgradeItem:DataItem
{

    public string StationType;
    public int StationLevel;
    public string GetRecipe;
	public int GetOrderLimit;
	public int DefaultSpeed;
	public int	UpgradeTime;
	public int UpgradeCoin;




    protected override DataItemInfo GetInfo()
    {
        return new StationUpgradeInfo{
            StationType = StationType,
            StationLevel = StationLevel,
            GetRecipe = GetRecipe,
            GetOrderLimit = GetOrderLimit,
            DefaultSpeed = DefaultSpeed,
            UpgradeTime = UpgradeTime,
            UpgradeCoin = UpgradeCoin
        };
    }
}
