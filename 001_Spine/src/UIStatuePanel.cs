/*
 * Shows and buys upgrades for four element statues (fire, water, earth and wind), each with its
 * own saved level. A level indexes a row of the ResearchShrineInfo table. While the level is below
 * the table's count, the panel shows that row's defense increase and coin cost; at or past the
 * count, the text reads MAX and the buy button is hidden. Each Buy method spends coins and raises
 * its level, then redraws this panel and notifies the town HUD and the town buildings.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIStatuePanel : UIPanel
{
    public Text FireText;
    public Text WaterText;
    public Text EarthText;
    public Text WindText;

    public Text FireCoinText;
    public Text WaterCoinText;
    public Text EarthCoinText;
    public Text WindCoinText;

    public GameObject FireButton;
    public GameObject WaterButton;
    public GameObject EarthButton;
    public GameObject WindButton;

    void Awake()
    {
        UpdatePanel();
    }


    /// <summary>
    /// Reads all four levels afresh on each call, so it serves both the first draw and the redraw
    /// after a purchase. Example: with a fire level of 3 and 10 rows, row 3's FireDefInc shows
    /// after "+ " and its CoinCost shows as the price; at level 10 the text becomes MAX.
    /// </summary>
    void UpdatePanel()
    {
        int fireLvl = SaveDataManager.Instance.StatueFireLevel;
        int waterLvl = SaveDataManager.Instance.StatueWaterLevel;
        int earthLvl = SaveDataManager.Instance.StatueEarthLevel;
        int windLvl = SaveDataManager.Instance.StatueWindLevel;


        //init FIRE!!!
        if (fireLvl < DataManager.Instance.ResearchShrineListCount)
        {
            FireText.text = "+ " + DataManager.Instance.GetData<ResearchShrineInfo>(fireLvl).FireDefInc;
            FireCoinText.text = "" + DataManager.Instance.GetData<ResearchShrineInfo>(fireLvl).CoinCost;
        }
        else
        {
            FireText.text = "MAX";
            // Hiding the button is what stops BuyFire from being called with a level that has no
            // table row.
            FireButton.SetActive(false);
        }
        //WATER!!!
        if (waterLvl < DataManager.Instance.ResearchShrineListCount)
        {
            WaterText.text = "+ " + DataManager.Instance.GetData<ResearchShrineInfo>(waterLvl).WaterDefInc;
            WaterCoinText.text = "" + DataManager.Instance.GetData<ResearchShrineInfo>(waterLvl).CoinCost;
        }
        else
        {
            WaterText.text = "MAX";
            WaterButton.SetActive(false);
        }
        //EARTH!!!
        if (earthLvl < DataManager.Instance.ResearchShrineListCount)
        {
            EarthText.text = "+ " + DataManager.Instance.GetData<ResearchShrineInfo>(earthLvl).EarthDefInc;
            EarthCoinText.text = "" + DataManager.Instance.GetData<ResearchShrineInfo>(earthLvl).CoinCost;
        }
        else
        {
            EarthText.text = "MAX";
            EarthButton.SetActive(false);
        }
        //WIND!!!
        if (windLvl < DataManager.Instance.ResearchShrineListCount)
        {
            WindText.text = "+ " + DataManager.Instance.GetData<ResearchShrineInfo>(windLvl).WindDefInc;
            WindCoinText.text = "" + DataManager.Instance.GetData<ResearchShrineInfo>(windLvl).CoinCost;
        }
        else
        {
            WindText.text = "MAX";
            WindButton.SetActive(false);
        }
    }



    public void BuyFire()
    {
        // The cost comes from the row at the current level, the same row UpdatePanel showed as the
        // price. This method doesn't test for the maximum itself; it relies on the hidden button.
        int costCoins = DataManager.Instance.GetData<ResearchShrineInfo>(SaveDataManager.Instance.StatueFireLevel).CoinCost;

        // A player holding exactly the cost can buy and is left with zero coins.
        if (SaveDataManager.Instance.TotalCoins >= costCoins)
        {
            // Coins and level change before UpdatePanel, so the redraw shows the next level's
            // bonus and price. The UpdateTownHud event then refreshes the HUD's coin count and
            // stats.
            SaveDataManager.Instance.ChangeCoins(-costCoins);
            SaveDataManager.Instance.AddStatueFireLevel();
            UpdatePanel();
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            GameTown.Instance.UpdateBuildingLevel();
        }
        else
            UIManager.Instance.OpenMessageBox("", L10n.Table["ids_error_no_money"],
                                              UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);

    }

    public void BuyWater()
    {
        // Same flow as BuyFire, using the water level and its row.
        int costCoins = DataManager.Instance.GetData<ResearchShrineInfo>(SaveDataManager.Instance.StatueWaterLevel).CoinCost;

        if (SaveDataManager.Instance.TotalCoins >= costCoins)
        {
            SaveDataManager.Instance.ChangeCoins(-costCoins);
            SaveDataManager.Instance.AddStatueWaterLevel();
            UpdatePanel();
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            GameTown.Instance.UpdateBuildingLevel();
        }
        else
            UIManager.Instance.OpenMessageBox("", L10n.Table["ids_error_no_money"],
                                              UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);

    }

    public void BuyEarth()
    {
        // Same flow as BuyFire, using the earth level and its row.
        int costCoins = DataManager.Instance.GetData<ResearchShrineInfo>(SaveDataManager.Instance.StatueEarthLevel).CoinCost;

        if (SaveDataManager.Instance.TotalCoins >= costCoins)
        {
            SaveDataManager.Instance.ChangeCoins(-costCoins);
            SaveDataManager.Instance.AddStatueEarthLevel();
            UpdatePanel();
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            GameTown.Instance.UpdateBuildingLevel();
        }
        else
            UIManager.Instance.OpenMessageBox("", L10n.Table["ids_error_no_money"],
                                              UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);

    }

    public void BuyWind()
    {
        // Same flow as BuyFire, using the wind level and its row.
        int costCoins = DataManager.Instance.GetData<ResearchShrineInfo>(SaveDataManager.Instance.StatueWindLevel).CoinCost;

        if (SaveDataManager.Instance.TotalCoins >= costCoins)
        {
            SaveDataManager.Instance.ChangeCoins(-costCoins);
            SaveDataManager.Instance.AddStatueWindLevel();
            UpdatePanel();
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
            GameTown.Instance.UpdateBuildingLevel();
        }
        else
            UIManager.Instance.OpenMessageBox("", L10n.Table["ids_error_no_money"],
                                              UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);

    }

    public void ClosePanel()
    {
        Close();
    }
}
