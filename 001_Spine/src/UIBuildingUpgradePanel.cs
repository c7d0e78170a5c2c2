/*
 * Shows the upgrade offer for one town building and carries out the purchase. Init looks up the
 * building's saved level and fills in its name, description, coin cost and looping Spine
 * animation. The Shrine reads its cost and text from a per-level shrine table, capped at level 9,
 * and animates four skeletons. Every other building reads per-level fields of its village row,
 * capped at level 3. OnButtonClick charges coins, raises the level, broadcasts update events,
 * shows a result dialog and checks achievements; it relies on _buildingType, which only Init sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine.Unity;

public class UIBuildingUpgradePanel : UIPanel 
{
    public Text NameText;
    public Text DesText;
    public Text CoinText;
    public GameObject ButtonObj;

    public GameObject BuildingGroup;
    
    /// <summary>
    /// Set by Init and read by OnButtonClick to pick the Shrine or generic path and to key save
    /// data, table lookups and analytics.
    /// </summary>
    private string _buildingType;

    public GameObject TutorialObject;

	public UIBuildingUpgradePanel () 
    {

	}

    /// <summary>
    /// Only activates the matching children of BuildingGroup and never hides others, so a reused
    /// panel can keep earlier buildings visible. Texts and animations reflect the level saved at
    /// the time of the call.
    /// </summary>
    public void Init(string type)
    {
        _buildingType = type;
        if (type == "Shrine")
        {
            var shrineLive2d = BuildingGroup.transform.Find("Shrine").gameObject;
            var shrine2Live2d = BuildingGroup.transform.Find("Shrine2").gameObject;
            var shrine3Live2d = BuildingGroup.transform.Find("Shrine3").gameObject;
            var shrine4Live2d = BuildingGroup.transform.Find("Shrine4").gameObject;
            shrineLive2d.SetActive(true);
            shrine2Live2d.SetActive(true);
            shrine3Live2d.SetActive(true);
            shrine4Live2d.SetActive(true);
            var live2d = shrineLive2d.GetComponent<SkeletonGraphic>();
            var live2d2 = shrine2Live2d.GetComponent<SkeletonGraphic>();
            var live2d3 = shrine3Live2d.GetComponent<SkeletonGraphic>();
            var live2d4 = shrine4Live2d.GetComponent<SkeletonGraphic>();

            // Table lookups turn a key into an index first, then fetch the row by that index.
            int index = DataManager.Instance.GetId<ResearchVillageInfo>(type);
            var data = DataManager.Instance.GetData<ResearchVillageInfo>(index);
            int buildingLevel = SaveDataManager.Instance.GetTownBuildingLevel(type);
            NameText.text = L10n.Table[data.BuildingNameIds];
            // The shrine row is keyed by the current level as a string; for example, level 3 reads
            // row "3", and OnButtonClick charges that row's CoinCost.
            index = DataManager.Instance.GetId<ResearchShrineInfo>(buildingLevel.ToString());
            var upgradeData = DataManager.Instance.GetData<ResearchShrineInfo>(index);
            DesText.text = L10n.Table[upgradeData.UpgradeIds];
            CoinText.text = upgradeData.CoinCost.ToString();

            // Shows the next level's animation: level 3 gives "Level_04". At level 9 plain
            // concatenation would give "Level_010", so the name is set to "Level_09" and the
            // upgrade button is hidden.
            string animId = "Level_0" + (buildingLevel + 1);
            if (buildingLevel == 9)
            {
                animId = "Level_09";
                ButtonObj.SetActive(false);
            }

            live2d.AnimationState.SetAnimation(0, animId, true);
            live2d2.AnimationState.SetAnimation(0, animId, true);
            live2d3.AnimationState.SetAnimation(0, animId, true);
            live2d4.AnimationState.SetAnimation(0, animId, true);
        }
        else
        {
            int index = DataManager.Instance.GetId<ResearchVillageInfo>(type);
            var data = DataManager.Instance.GetData<ResearchVillageInfo>(index);
            var live2dAvatar = BuildingGroup.transform.Find(type).gameObject;
            live2dAvatar.SetActive(true);
            var live2d = live2dAvatar.GetComponent<SkeletonGraphic>();
            int buildingLevel = SaveDataManager.Instance.GetTownBuildingLevel(type);
            NameText.text = L10n.Table[data.BuildingNameIds];
            // Levels 0 to 2 show that level's description and the cost of the next level, and play
            // "level1" to "level3". Level 3 shows the final text, hides the button and keeps
            // "level3". Any other level leaves the texts as they were.
            if (buildingLevel == 0)
            {
                DesText.text = L10n.Table[data.UpgradeIdsLv0];
                CoinText.text = data.Lv1Cost.ToString();
                live2d.AnimationState.SetAnimation(0, "level1", true);
            }
            else if (buildingLevel == 1)
            {
                DesText.text = L10n.Table[data.UpgradeIdsLv1];
                CoinText.text = data.Lv2Cost.ToString();
                live2d.AnimationState.SetAnimation(0, "level2", true);
            }
            else if (buildingLevel == 2)
            {
                DesText.text = L10n.Table[data.UpgradeIdsLv2];
                CoinText.text = data.Lv3Cost.ToString();
                live2d.AnimationState.SetAnimation(0, "level3", true);
            }
            else if (buildingLevel == 3)
            {
                DesText.text = L10n.Table[data.UpgradeIdsLv3];
                ButtonObj.SetActive(false);
                live2d.AnimationState.SetAnimation(0, "level3", true);
            }
        }

        

        // Until the "UnlockBuilding" tutorial is recorded as finished, the "alpha" child is hidden
        // and the tutorial overlay is shown.
        if (!SaveDataManager.Instance.HaveFinishTutorial("UnlockBuilding"))
        {
            this.gameObject.transform.Find("alpha").gameObject.SetActive(false);
            TutorialObject.SetActive(true);
        }
    }

    /// <summary>
    /// Re-reads the level from save data, so the price follows the current save state rather than
    /// what Init displayed.
    /// </summary>
    public void OnButtonClick()
    {
        int buildingLevel = SaveDataManager.Instance.GetTownBuildingLevel(_buildingType);
        if(_buildingType == "Shrine")
        {
            int index = DataManager.Instance.GetId<ResearchShrineInfo>(buildingLevel.ToString());
            var data = DataManager.Instance.GetData<ResearchShrineInfo>(index);
            // Coins are deducted and the level raised before the events fire, so listeners see the
            // new values.
            if (SaveDataManager.Instance.TotalCoins >= data.CoinCost)
            {
                SaveDataManager.Instance.ChangeCoins(-data.CoinCost);
                SaveDataManager.Instance.UpgradeTownBuildingLevel(_buildingType, buildingLevel + 1);
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownBuilding, new EventArgs());
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
                
                // Refreshes the panel to the new level before it closes.
                Init(_buildingType);

                ClosePanel();

                GameTown.Instance.ShowRightArrow();

                AnalyticeManager.SendEvent(AnalyticeEvent.sc_use_building_upg, new AnalyticeEventParam[] { new AnalyticeEventParam(AnalyticeEvent.value, data.CoinCost), new AnalyticeEventParam(AnalyticeEvent.building_name, _buildingType) });
                
                // The dialog title comes from the village table, because the shrine table row
                // holds no name.
                int villageIndex = DataManager.Instance.GetId<ResearchVillageInfo>(_buildingType);
                var upgradeVillageData = DataManager.Instance.GetData<ResearchVillageInfo>(villageIndex);
                GameObject newDialog = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
                UIQuestWinPanel dialogPanelTool = newDialog.GetComponent<UIQuestWinPanel>();
                dialogPanelTool.InitUpgrade(L10n.Table[upgradeVillageData.BuildingNameIds], false);

                GameManager.Instance.CheckUnlockBuildingAchievement();
                GameManager.Instance.CheckMaxoutBuildingAchievement();
                
            }
            else
            {
                // When coins are short, confirming the message box opens the shop and cancelling
                // just closes the box.
                UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
            }
        }
        else
        {
            int index = DataManager.Instance.GetId<ResearchVillageInfo>(_buildingType);
            var data = DataManager.Instance.GetData<ResearchVillageInfo>(index);
            // Level 0 costs Lv1Cost, 1 costs Lv2Cost and 2 costs Lv3Cost. Any other level falls
            // back to Lv1Cost.
            int upgradeMoney = data.Lv1Cost;
            if (buildingLevel == 1)
            {
                upgradeMoney = data.Lv2Cost;
            }
            else if (buildingLevel == 2)
            {
                upgradeMoney = data.Lv3Cost;
            }
            if (SaveDataManager.Instance.TotalCoins >= upgradeMoney)
            {
                SaveDataManager.Instance.ChangeCoins(-upgradeMoney);
                SaveDataManager.Instance.UpgradeTownBuildingLevel(_buildingType, buildingLevel + 1);
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownBuilding, new EventArgs());
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

                // A zero Lv2Cost marks both building tutorials as done and skips the refresh.
                // Otherwise Init redraws the panel for the new level.
                if (data.Lv2Cost == 0)
                {
                    SaveDataManager.Instance.AddFinishTutorial("OpenUpgradeBuilding");
                    SaveDataManager.Instance.AddFinishTutorial("UnlockBuilding");
                }
                else
                {
                    Init(_buildingType);
                }

                ClosePanel();

                GameTown.Instance.ShowRightArrow();

                AnalyticeManager.SendEvent(AnalyticeEvent.sc_use_building_upg, new AnalyticeEventParam[] { new AnalyticeEventParam(AnalyticeEvent.value, upgradeMoney), new AnalyticeEventParam(AnalyticeEvent.building_name, _buildingType) });

                GameObject newDialog = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
                UIQuestWinPanel dialogPanelTool = newDialog.GetComponent<UIQuestWinPanel>();
                dialogPanelTool.InitUpgrade(L10n.Table[data.BuildingNameIds], false);

                // Starts the building's bonus timer, keyed by the row's key, only for rows with a
                // positive interval.
                if (data.BonusInterval > 0)
                {
                    SaveDataManager.Instance.SetBuildingBonusTime(data.key, data.BonusInterval);
                }

                // Runs after the save update, so both checks count the new level.
                GameManager.Instance.CheckUnlockBuildingAchievement();
                GameManager.Instance.CheckMaxoutBuildingAchievement();
            }
            else
            {
                UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
            }
        }
        
    }

    /// <summary>
    /// Public wrapper over the inherited Close. OnButtonClick also calls it after a successful
    /// upgrade.
    /// </summary>
    public void ClosePanel()
    {
        Close();
    }
}
