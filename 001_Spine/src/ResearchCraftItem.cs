/*
 * Serializable research-craft record whose GetInfo copies the learned flag, recipe and upgrade
 * IDs, four per-level coin costs and CantUpgrade into a new ResearchCraftInfo.
 */
using System;

using UnityEngine;

[Serializable]
public class ResearchCraftItem : DataItem
{
    public bool Learned;
    public string RecipeId;
    public string UpgradeIds;

    public int Lv0CoinCost;
    public int Lv1CoinCost;
    public int Lv2CoinCost;
    public int Lv3CoinCost;

    public string CantUpgrade;

    protected override DataItemInfo GetInfo()
    {
        // Each call returns a fresh info object.
        ResearchCraftInfo info = new ResearchCraftInfo();
        info.Learned = Learned;
        info.RecipeId = RecipeId;
        info.UpgradeIds = UpgradeIds;

        info.Lv0CoinCost = Lv0CoinCost;
        info.Lv1CoinCost = Lv1CoinCost;
        info.Lv2CoinCost = Lv2CoinCost;
        info.Lv3CoinCost = Lv3CoinCost;

        info.CantUpgrade = CantUpgrade;

        return info;
    }
}
