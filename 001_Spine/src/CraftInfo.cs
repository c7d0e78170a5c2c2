/*
 * Holds the data for one crafting recipe: the craft time, five resource costs, the key of the item
 * it produces and three mastery values.
 */
using UnityEngine;

public class CraftInfo : DataItemInfo
{
    public int CraftTime;

    public int WoodCost;
    public int MetalCost;
    public int SilkCost;
    public int FoodCost;
    public int GemCost;

    public string ProductItem;
    public int Mastery1;
    public int Mastery2;
    public int Mastery3;

    public CraftInfo()
	{
		
	}
}
