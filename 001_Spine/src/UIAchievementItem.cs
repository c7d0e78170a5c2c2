/*
 * Fills one achievement row from an AchievementInfo and lets the player claim its diamond reward.
 * Init writes a localized description whose format arguments depend on AchieveType and loads the
 * icon from GameManager's asset bundle. It then picks one of three states from the save data:
 * finished, claimable, or a progress bar whose count comes from a per-type counter or from a scan
 * of the game data. ClaimAchievement reads the info stored by Init, so Init must run first; it
 * credits diamonds and records the reward before raising the update events that make the
 * achievement panel rebuild its rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIAchievementItem : MonoBehaviour
{
    public Image IconImage;

    public Text DesText;

    public Text DiamondText;

    /// <summary>
    /// Init turns on only one of ClaimButton, FinishImage and BarObject and never turns any off, so
    /// the other two keep whatever state the prefab gives them.
    /// </summary>
    public GameObject ClaimButton;

    public GameObject FinishImage;

    public GameObject BarObject;
    public Text BarText;
    public RectTransform FillTransform;

    /// <summary>
    /// Set by Init and read by ClaimAchievement for the reward amount and key; it stays null until
    /// Init has run.
    /// </summary>
    private AchievementInfo _achievementInfo;

	public void Init (AchievementInfo info) {

        this._achievementInfo = info;
		
        // The format arguments differ by type: UseObj passes {0} the count and {1} the object
        // name, FinishQuest and UnlockBuilding pass only a name, EndlessMode passes the raw target
        // string, and every other type passes only the count.
        if ("UseObj" == info.AchieveType)
        {
            // A negative id means the target is not a ResInfo, and the lookup then falls back to
            // ShrineInfo under the same key.
            int tempIndex = DataManager.Instance.GetId<ResInfo>(info.AchieveTarget);

            if(tempIndex >= 0)
            {
                ResInfo tempRes = DataManager.Instance.GetData<ResInfo>(tempIndex);
                    DesText.text = string.Format(L10n.Table[info.AchieveDesIds], info.AchieveCount, L10n.Table[tempRes.NameIds]);
            }
            else
            {
                tempIndex = DataManager.Instance.GetId<ShrineInfo>(info.AchieveTarget);
                ShrineInfo tempShrine = DataManager.Instance.GetData<ShrineInfo>(tempIndex);
                    DesText.text = string.Format(L10n.Table[info.AchieveDesIds], info.AchieveCount, L10n.Table[tempShrine.NameIds]);
            }
        }
        else if ("FinishQuest" == info.AchieveType)
        {
            int tempIndex = DataManager.Instance.GetId<QuestLevelInfo>(info.AchieveTarget);
            QuestLevelInfo tempInfo = DataManager.Instance.GetData<QuestLevelInfo>(tempIndex);
                DesText.text = string.Format(L10n.Table[info.AchieveDesIds], L10n.Table[tempInfo.QuestNameIds]);
        }
        else if ("UnlockBuilding" == info.AchieveType)
        {
            int tempIndex = DataManager.Instance.GetId<ResearchVillageInfo>(info.AchieveTarget);
            ResearchVillageInfo tempInfo = DataManager.Instance.GetData<ResearchVillageInfo>(tempIndex);
                DesText.text = string.Format(L10n.Table[info.AchieveDesIds], L10n.Table[tempInfo.BuildingNameIds]);
        }
        else if("EndlessMode" == info.AchieveType)
        {
            DesText.text = string.Format(L10n.Table[info.AchieveDesIds], info.AchieveTarget);
        }
        else
        {
            DesText.text = string.Format(L10n.Table[info.AchieveDesIds], info.AchieveCount);
        }

        // Concatenating with an empty string turns the int into text, so a reward of 50 shows
        // "50".
        DiamondText.text = string.Empty + info.RewardDiamond;
        Sprite tempSprite = GameManager.myLoadedAssetBundle.LoadAsset<Sprite>(info.AchieveIcon);
        IconImage.sprite = tempSprite;

        // Rewarded is checked before unlocked, so a claimed achievement shows as finished and
        // cannot be claimed a second time.
        if (SaveDataManager.Instance.HaveRewardedAchievement(info.key))
        {
            FinishImage.SetActive(true);
        }
        else if (SaveDataManager.Instance.HaveUnlockedAchievement(info.key))
        {
            ClaimButton.SetActive(true);
        }
        else
        {
            BarObject.SetActive(true);
            // Any type with no branch below, or a HuntInTile or UseObj target that matches no
            // case, keeps this 0 and shows an empty bar.
            int tempNum = 0;
            if("FinishQuest" == info.AchieveType)
            {
                // FinishQuest and UnlockBuilding keep no running count, so until they unlock the
                // bar always reads 0 of the target.
                tempNum = 0;
            }
            else if ("RunSideQuest" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.PassSideQuestCount;
            }
            else if("OwnChar" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.UnlockCharacter.Count;
            }
            else if("MaxoutChar" == info.AchieveType)
            {
                int tempCount = 0;
                // Counts characters at level 5 or higher across the whole character table, so with
                // three characters at level 5, 2 and 6 the result is 2.
                for(int i = 0; i < DataManager.Instance.CharacterListCount; i++)
                {
                    CharacterInfo tempInfo = DataManager.Instance.GetData<CharacterInfo>(i);
                    int tempLevel = SaveDataManager.Instance.GetCharacterLevel(tempInfo.key);
                    if(tempLevel >= 5)
                    {
                        tempCount++;
                    }
                }
                tempNum = tempCount;
            }
            else if("UnlockBuilding" == info.AchieveType)
            {
                tempNum = 0;
            }
            else if("MaxoutBuilding" == info.AchieveType)
            {
                int tempCount = 0;
                // Same scan over village buildings, where a building counts once its town level
                // reaches 3.
                for(int i = 0; i < DataManager.Instance.ResearchVillageListCount; i++)
                {
                    ResearchVillageInfo tempInfo = DataManager.Instance.GetData<ResearchVillageInfo>(i);
                    int tempLevel = SaveDataManager.Instance.GetTownBuildingLevel(tempInfo.key);
                    if(tempLevel >= 3)
                    {
                        tempCount++;
                    }
                }
                tempNum = tempCount;
            }
            else if("CraftItem" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.CraftItemCount;
            }
            else if("UnlockRecipe" == info.AchieveType)
            {
                int tempCount = 0;
                List<ResearchCraftInfo> recipeList = DataManager.Instance.GetRecipeList();
                for(int i = 0; i < recipeList.Count; i++)
                {
                    // A recipe counts when its data marks it as learned from the start or when the
                    // save records it as learned; the || stops the save lookup when the data flag
                    // is already set.
                    if(recipeList[i].Learned ||
                       SaveDataManager.Instance.HaveLearnedRecipe(recipeList[i].key))
                    {
                        tempCount++;
                    }
                }
                tempNum = tempCount;
            }
            else if("MaxoutRecipe" == info.AchieveType)
            {
                int tempCount = 0;
                List<ResearchCraftInfo> recipeList = DataManager.Instance.GetRecipeList();
                for(int i = 0; i < recipeList.Count; i++)
                {
                    // Only recipes at exactly 3 research stars count toward this type.
                    if(SaveDataManager.Instance.GetResearchRecipeStar(recipeList[i].key) == 3)
                    {
                        tempCount++;
                    }
                }
                tempNum = tempCount;
            }
            else if("HuntInTile" == info.AchieveType)
            {
                // The target string selects one of four terrain hunt counters.
                if("grass" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.HuntInTileGrass;
                }
                else if("desert" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.HuntInTileDesert;
                }
                else if("iceland" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.HuntInTileIceland;
                }
                else if("dungeon" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.HuntInTileDungeon;
                }
            }
            else if("ResourceCoin" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.LevelResourceCoin;
            }
            else if("ResourceGem" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.LevelResourceGem;
            }
            else if("ResourceMetal" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.LevelResourceMetal;
            }
            else if("ResourceSilk" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.LevelResourceSilk;
            }
            else if("ResourceWood" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.LevelResourceWood;
            }
            else if("UseObj" == info.AchieveType)
            {
                // The target string selects the usage counter for one named object or shrine.
                if("Golden_Goose" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjGoldenGoose;
                }
                else if("Golden_Beetle" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjGoldenBeetle;
                }
                else if("Golden_Fleece" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjGoldenFleece;
                }
                else if("Golden_Slime" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjGoldenSlime;
                }
                else if("Statues_Of_Easter_Island" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjEasterIsland;
                }
                else if("Pyramid" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjPyramid;
                }
                else if("Iceberg" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjIceberg;
                }
                else if("Dragon_Bone" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjDragonBone;
                }
                else if("MonsterShrine" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjMonsterShrine;
                }
                else if("CombatShrine" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjCombatShrine;
                }
                else if("WaterShrine" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjWaterShrine;
                }
                else if("LightShrine" == info.AchieveTarget)
                {
                    tempNum = SaveDataManager.Instance.UseObjLightShrine;
                }
            }
            else if("WatchAd" == info.AchieveType)
            {
                tempNum = SaveDataManager.Instance.WatchAdsCount;
            }
            else if("UnlockPet" == info.AchieveType)
            {
                // Pet progress is read from the separate pet save manager rather than from the
                // main save instance.
                tempNum = SaveDataManager.PetSaveManager.LoadAchiveUnlockPet();
            }
            else if("MaxoutPet" == info.AchieveType)
            {
                tempNum = SaveDataManager.PetSaveManager.LoadAchiveMaxPet();
            }

            // The fill's x scale is the share done: 3 of 10 gives 0.3. AchieveCount must be
            // non-zero.
            FillTransform.localScale = new Vector3((float)tempNum/info.AchieveCount, FillTransform.localScale.y, 1);
            // Shows the raw count over the goal, for example "3/10", with no clamping, so a count
            // above the goal is shown as it is.
            BarText.text = string.Empty + tempNum + "/" + info.AchieveCount;
        }
	}

    public void ClaimAchievement()
    {
        // The diamonds are credited and the key is recorded before the events fire, so the panel
        // rebuild sees this row as rewarded and the town HUD shows the new total.
        SaveDataManager.Instance.ChangeDiamonds(_achievementInfo.RewardDiamond);
        SaveDataManager.Instance.AddRewardedAchievement(_achievementInfo.key);

        // The panel's handler for this event destroys every row, this one included; Unity's
        // Destroy is deferred to the end of the frame, so the rest of this method still runs.
        GameEventDispatcher.Instance.Call(EventNames.UpdateAchievementPanel, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

        GameObject questWinPanelObj = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
        UIQuestWinPanel tempPanel = questWinPanelObj.GetComponent<UIQuestWinPanel>();
        // Reuses the quest-win panel to show the number of diamonds just gained.
        tempPanel.InitIAP(_achievementInfo.RewardDiamond);

        AnalyticeManager.SendEvent(AnalyticeEvent.hc_get_achievement, new AnalyticeEventParam[] {
            new AnalyticeEventParam(AnalyticeEvent.value, _achievementInfo.RewardDiamond),
            new AnalyticeEventParam(AnalyticeEvent.achievement_id, _achievementInfo.key) });
    }

    public void DestoryMe()
    {
        // Called by the achievement panel when it clears its rows before building them again.
        Destroy(this.gameObject);
    }
}
