/*
 * Five info types, one per research branch, each holding the same research fields and the same two
 * checks that classify ResearchType by exact string comparison.
 */
using UnityEngine;

public class ResearchBlackSmithInfo : DataItemInfo
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;

    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;

    public string ResearchName;
    public string ResearchDes;

    public bool IsRecipe()
    {
        // The comparison is ordinal and case-sensitive, so "Recipe" or a null ResearchType returns
        // false.
        return ResearchType == "recipe";
    }

    public bool IsOrderCount()
    {
        // Any ResearchType other than these two strings makes both checks return false.
        return ResearchType == "order_count";
    }
}

public class ResearchCarpenterInfo : DataItemInfo
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;

    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;

    public string ResearchName;
    public string ResearchDes;

    public bool IsRecipe()
    {
        // Same exact, case-sensitive match as the blacksmith type's IsRecipe.
        return ResearchType == "recipe";
    }

    public bool IsOrderCount()
    {
        return ResearchType == "order_count";
    }
}

public class ResearchTailorInfo : DataItemInfo
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;

    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;

    public string ResearchName;
    public string ResearchDes;

    public bool IsRecipe()
    {
        // Same exact, case-sensitive match as the blacksmith type's IsRecipe.
        return ResearchType == "recipe";
    }

    public bool IsOrderCount()
    {
        return ResearchType == "order_count";
    }
}

public class ResearchCookInfo : DataItemInfo
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;

    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;

    public string ResearchName;
    public string ResearchDes;

    public bool IsRecipe()
    {
        // Same exact, case-sensitive match as the blacksmith type's IsRecipe.
        return ResearchType == "recipe";
    }

    public bool IsOrderCount()
    {
        return ResearchType == "order_count";
    }
}

public class ResearchAlchemyInfo : DataItemInfo
{
    public bool Learned;
    public string ResearchType;
    public string ReseachPara;

    public int CoinCost;
    public int TimeCost;
    public int SpeedUpCoin;

    public string ResearchName;
    public string ResearchDes;

    public bool IsRecipe()
    {
        // Same exact, case-sensitive match as the blacksmith type's IsRecipe.
        return ResearchType == "recipe";
    }

    public bool IsOrderCount()
    {
        // A null ResearchType returns false here as well.
        return ResearchType == "order_count";
    }
}
