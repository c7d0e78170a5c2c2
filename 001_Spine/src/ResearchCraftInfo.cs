/*
 * Holds the data for researching one recipe: a learned flag, the recipe and upgrade ids, coin
 * costs for levels 0 to 3, and a CantUpgrade string.
 */
using UnityEngine;

public class ResearchCraftInfo : DataItemInfo
{
    public bool Learned;
    public string RecipeId;
    public string UpgradeIds;
    public int Lv0CoinCost;
    public int Lv1CoinCost;
    public int Lv2CoinCost;
    public int Lv3CoinCost;
    public string CantUpgrade;

    public ResearchCraftInfo()
	{
		
	}
}
