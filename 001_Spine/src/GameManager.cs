using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's central state on the persistent root: the current run, ad and gacha settings, achievements and purchases.
/// </summary>
public class GameManager : MonoBehaviour
{
    private static GameManager __inst;

    public static AssetBundle myLoadedAssetBundle;

    public static QuestLevelInfo CurrentQuestLevelInfo;
    public static int CurrentCampain;
    public static int CurrentMission;
    public static bool IsTutorialLevel;
    public static bool IsEndlessLevel;
    public static int CurrentEndlessDifficult;
    public static string EndlessChooseHero = string.Empty;
    public static int EndlessAddAtk;
    public static int EndlessAddDef;
    public static int EndlessAddHp;
    public static int EndlessAddMDef;
    public static string SpecialSideLevel = string.Empty;
    public static List<TownActor> getCoinBuildList = new List<TownActor>();
    public static int getCoinBuildNum;
    public static bool IsFromDailyGift;
    public static bool ShowRatePanel;

    public static int AdInterval;
    public static int AdPerDay;
    public static int AdRewardNum;
    public static string AdRewardType = string.Empty;
    public static float PopAdInterval;
    public static bool ShowAdControl;
    public static float LevelAdBonusChance;
    public static float LevelAdBonusRate;
    public static int GachaAdInterval;
    public static int GachaAdPerDay;
    public static int GachaFreeInterval;

    public static bool IsShowAnnouncement;
    public static float ShowAnnouncementCD;
    public static string AnnouncementDes_en = string.Empty;
    public static string AnnouncementDes_chs = string.Empty;
    public static string AnnouncementDes_cht = string.Empty;
    public static string AnnouncementDes_fr = string.Empty;
    public static string AnnouncementDes_de = string.Empty;
    public static string AnnouncementDes_ru = string.Empty;

    public static SpineController SpineController = new SpineController();

    public IAPManager IAPManager;

    public static GameManager Instance
    {
        get { return __inst; }
    }

    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;
        DontDestroyOnLoad(this);
    }

    public string GetTimeStr(float seconds) { return string.Empty; }
    public string GetTimeMinStr(float seconds) { return string.Empty; }
    public void HandleRemoteUpdate() { }
    public void SignInGooglePlay() { }
    public void Purchase(string productId) { }
    public void OnIAPSuccess(int iapId) { }
    public void CheckCraftItemAchievement() { }
    public void CheckFinishEndlessModeAchievement() { }
    public void CheckFinishQuestAchievement() { }
    public void CheckFinishSideQuestAchievement() { }
    public void CheckHuntInTileAchievement() { }
    public void CheckMaxoutBuildingAchievement() { }
    public void CheckMaxoutCharAchievement() { }
    public void CheckMaxoutRecipeAchievement() { }
    public void CheckOwnCharAchievement() { }
    public void CheckPetAchievement() { }
    public void CheckResourceAchievement() { }
    public void CheckUnlockBuildingAchievement() { }
    public void CheckUnlockRecipeAchievement() { }
    public void CheckUseObjAchievement() { }
    public void CheckWatchAdsAchievement() { }
}
