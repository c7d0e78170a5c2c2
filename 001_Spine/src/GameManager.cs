/*
 * Holds the game's cross-scene state on an object kept alive by DontDestroyOnLoad, with most of it
 * in static fields that Player, the UI and the save code read directly. Start loads the ad, gacha
 * and announcement settings from DataManager and creates the store wrapper, and HandleRemoteUpdate
 * may later overwrite those settings. Purchases go out through IAPManager, which calls
 * OnIAPSuccess back with a row index; that method grants the row, fires the panel-refresh events
 * and shows the reward. Achievement checks all go through UnlockReachedAchievement, which scans
 * every AchievementInfo row and tests each row of one type with a predicate. An unfinished run is
 * saved when the app pauses or quits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Globalization;

/// <summary>
/// The game's central state on the persistent root: the current run, ad and gacha settings, achievements and purchases.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Only the first GameManager sets this; a later one logs an error and stays in the scene
    /// without being registered.
    /// </summary>
    private static GameManager __inst;

    public static AssetBundle myLoadedAssetBundle;

    /// <summary>
    /// These statics outlive scene loads and any one GameManager, so the town can set them before
    /// the level scene reads them.
    /// </summary>
    public static QuestLevelInfo CurrentQuestLevelInfo;
    public static int CurrentCampain;
    public static int CurrentMission;
    /// <summary>
    /// These two flags pick the floor sequence in Player.EnterNextFloor, and IsTutorialLevel also
    /// stops SaveLevelRun.
    /// </summary>
    public static bool IsTutorialLevel;
    public static bool IsEndlessLevel;
    public static int CurrentEndlessDifficult;
    public static string EndlessChooseHero = string.Empty;
    /// <summary>
    /// Player.Init reads Atk, Def and MDef as levels (EndlessBuyAttr row level − 1, so 0 adds
    /// nothing) and adds EndlessAddHp as raw points.
    /// </summary>
    public static int EndlessAddAtk;
    public static int EndlessAddDef;
    public static int EndlessAddHp;
    public static int EndlessAddMDef;
    /// <summary>
    /// Holds "none" only until Start replaces it with the SpecialSideLevel setting.
    /// </summary>
    public static string SpecialSideLevel = "none";
    public static List<TownActor> getCoinBuildList = new List<TownActor>();
    public static int getCoinBuildNum;
    public static bool IsFromDailyGift;
    public static bool ShowRatePanel;

    /// <summary>
    /// Start fills these from DataManager, and HandleRemoteUpdate may replace them later;
    /// GachaFreeInterval is loaded by Start only.
    /// </summary>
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

    /// <summary>
    /// In this class only HandleRemoteUpdate sets this, so it stays false until remote settings
    /// arrive.
    /// </summary>
    public static bool IsShowAnnouncement;
    public static float ShowAnnouncementCD;
    public static string AnnouncementDes_en = string.Empty;
    public static string AnnouncementDes_chs = string.Empty;
    public static string AnnouncementDes_cht = string.Empty;
    public static string AnnouncementDes_fr = string.Empty;
    public static string AnnouncementDes_de = string.Empty;
    public static string AnnouncementDes_ru = string.Empty;

    public static SpineController SpineController = new SpineController();

    /// <summary>
    /// Created in Start, so Purchase and any price lookup need Start to have run first.
    /// </summary>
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
        // Keeps the whole object across scene loads, so the instance and IAPManager survive the
        // switch between town and level.
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Start runs after every Awake, and it needs DataManager.Instance to exist with its settings
    /// loaded.
    /// </summary>
    void Start()
    {
        // The ad, gacha and announcement settings come from the BasicSetting rows of the same names.
        AdInterval = DataManager.Instance.GetIntSetting("AdInterval");
        AdPerDay = DataManager.Instance.GetIntSetting("AdPerDay");
        // The setting is stored as an int; any nonzero value turns the control on.
        ShowAdControl = DataManager.Instance.GetIntSetting("ShowAdControl") != 0;
        PopAdInterval = DataManager.Instance.GetFloatSetting("PopAdInterval");
        LevelAdBonusChance = DataManager.Instance.GetFloatSetting("LevelAdBonusChance");
        LevelAdBonusRate = DataManager.Instance.GetFloatSetting("LevelAdBonusRate");
        GachaAdInterval = DataManager.Instance.GetIntSetting("GachaAdInterval");
        GachaAdPerDay = DataManager.Instance.GetIntSetting("GachaAdPerDay");
        GachaFreeInterval = DataManager.Instance.GetIntSetting("GachaFreeInterval");
        ShowAnnouncementCD = DataManager.Instance.GetFloatSetting("ShowAnnouncementCD");
        SpecialSideLevel = DataManager.Instance.GetStrSetting("SpecialSideLevel");

        IAPManager = new IAPManager();
        // Init only registers the products; the store answers later in OnInitialized or
        // OnInitializeFailed.
        IAPManager.Init();
    }

    void OnApplicationPause(bool pause)
    {
        // Only the move to the background saves; returning (pause false) does nothing.
        if (pause)
        {
            SaveLevelRun();
        }
    }

    void OnApplicationQuit()
    {
        SaveLevelRun();
    }

    /// <summary>
    /// Keeps a campaign or endless run that is still going, so the town offers to resume it. The tutorial is not
    /// kept, and a run whose win or game-over panel is up has already finished its save.
    /// </summary>
    private void SaveLevelRun()
    {
        // Outside the Game scene, in the tutorial, or with no LevelManager there is no run to
        // keep.
        if (SceneManager.GetActiveScene().name != "Game" || IsTutorialLevel || LevelManager.Instance == null)
        {
            return;
        }
        if (UIManager.Instance.IsShowing(UINames.UI_GAMEOVER_PANEL) || UIManager.Instance.IsShowing(UINames.UI_QUESTWIN_PANEL)
            || UIManager.Instance.IsShowing(UINames.UI_ENDLESSWIN_PANEL))
        {
            return;
        }
        SaveDataManager.Instance.SaveInGameData();
    }

    /// <summary>
    /// A countdown as hours, minutes and seconds: 3725 gives "01:02:05".
    /// </summary>
    public string GetTimeStr(float seconds)
    {
        // The cast drops the fraction, so 59.9 shows as "00:00:59".
        int time = (int)seconds;
        // Hours are not capped and D2 sets only a minimum width: 90000 gives "25:00:00" and 360000
        // gives "100:00:00".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", time / 3600, time / 60 % 60, time % 60);
    }

    /// <summary>
    /// A countdown as minutes and seconds, the minutes not capped at an hour: 3725 gives "62:05".
    /// </summary>
    public string GetTimeMinStr(float seconds)
    {
        int time = (int)seconds;
        return string.Format("{0:D2}:{1:D2}", time / 60, time % 60);
    }

    /// <summary>
    /// The ad, level-bonus and announcement settings as the remote settings have them; one they lack keeps its value.
    /// </summary>
    public void HandleRemoteUpdate()
    {
        // Each current value is passed as the fallback; GachaFreeInterval and SpecialSideLevel are
        // not remote values and keep what Start loaded.
        AdInterval = RemoteSettings.GetInt("AdInterval", AdInterval);
        AdPerDay = RemoteSettings.GetInt("AdPerDay", AdPerDay);
        ShowAdControl = RemoteSettings.GetBool("ShowAdControl", ShowAdControl);
        PopAdInterval = RemoteSettings.GetFloat("PopAdInterval", PopAdInterval);
        LevelAdBonusChance = RemoteSettings.GetFloat("LevelAdBonusChance", LevelAdBonusChance);
        LevelAdBonusRate = RemoteSettings.GetFloat("LevelAdBonusRate", LevelAdBonusRate);
        GachaAdInterval = RemoteSettings.GetInt("GachaAdInterval", GachaAdInterval);
        GachaAdPerDay = RemoteSettings.GetInt("GachaAdPerDay", GachaAdPerDay);
        IsShowAnnouncement = RemoteSettings.GetBool("IsShowAnnouncement", IsShowAnnouncement);
        ShowAnnouncementCD = RemoteSettings.GetFloat("ShowAnnouncementCD", ShowAnnouncementCD);
        AnnouncementDes_en = RemoteSettings.GetString("AnnouncementDes_en", AnnouncementDes_en);
        AnnouncementDes_chs = RemoteSettings.GetString("AnnouncementDes_chs", AnnouncementDes_chs);
        AnnouncementDes_cht = RemoteSettings.GetString("AnnouncementDes_cht", AnnouncementDes_cht);
        AnnouncementDes_fr = RemoteSettings.GetString("AnnouncementDes_fr", AnnouncementDes_fr);
        AnnouncementDes_de = RemoteSettings.GetString("AnnouncementDes_de", AnnouncementDes_de);
        AnnouncementDes_ru = RemoteSettings.GetString("AnnouncementDes_ru", AnnouncementDes_ru);
    }

    public void SignInGooglePlay()
    {
        // Authenticates only when the player is not signed in yet; the result is just logged.
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate(success => Log.Info("Sign in: {0}", success));
        }
    }

    /// <summary>
    /// The panels show their waiting screen until the store answers.
    /// </summary>
    public void Purchase(string productId)
    {
        // The loading panel goes up before the request, and both OnIAPSuccess and
        // IAPManager.OnPurchaseFailed take it down.
        GameEventDispatcher.Instance.Call(EventNames.ShowIapLoadingPanel, new EventArgs());
        IAPManager.BuyProduct(productId);
    }

    /// <summary>
    /// Grants the IAPInfo row at this id (a purchase or a gacha prize) and shows what was earned.
    /// </summary>
    public void OnIAPSuccess(int iapId)
    {
        // iapId is the row index that IAPManager found by matching ProductId.
        IAPInfo info = DataManager.Instance.GetData<IAPInfo>(iapId);

        // Diamonds and eggs are changed even when the row gives zero of them.
        SaveDataManager.Instance.ChangeDiamonds(info.IAPDiamond);
        // ChangeCoins reports even a zero change as spent coins.
        if (info.IAPCoins > 0)
        {
            SaveDataManager.Instance.ChangeCoins(info.IAPCoins);
        }
        SaveDataManager.PetSaveManager.ChangePetEggNum(info.IAPEggs);

        // RemoveEmptyEntries makes an empty field grant nothing and turns "a,,b" into two heroes,
        // but entries are not trimmed, so "a, b" yields " b".
        string[] heroes = info.IAPHeroes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < heroes.Length; i++)
        {
            SaveDataManager.Instance.AddUnlockCharacter(heroes[i]);
        }

        string[] shopItems = info.IAPShopItems.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < shopItems.Length; i++)
        {
            // Each item is recorded as bought and then applied, looked up by key through GetId and
            // then GetData.
            SaveDataManager.Instance.AddPurchasedShopItem(shopItems[i]);
            UseShopItem(DataManager.Instance.GetData<ShopInfo>(DataManager.Instance.GetId<ShopInfo>(shopItems[i])));
        }

        SaveDataManager.Instance.PurchasedIAP();
        // Adds this row's diamonds to the purchased total, even when they are 0.
        SaveDataManager.Instance.AddPurchasedDiamond(info.IAPDiamond);

        // The loading panel is hidden first, then every panel that shows currency or purchase
        // state is told to refresh.
        GameEventDispatcher.Instance.Call(EventNames.HideIapLoadingPanel, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.IAPBuy, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateIapPanel, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateShopPanel, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

        // The quest-win panel is reused to show the reward. Eggs take precedence over coins: 10
        // diamonds, 500 coins and 2 eggs call IniIAPWithEgg(10, 500, 2), while 0 diamonds, 500
        // coins and no eggs call InitIAP(0, 500).
        GameObject questWinPanelObj = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
        UIQuestWinPanel tempPanel = questWinPanelObj.GetComponent<UIQuestWinPanel>();
        if (info.IAPEggs > 0)
        {
            tempPanel.IniIAPWithEgg(info.IAPDiamond, info.IAPCoins, info.IAPEggs);
        }
        else if (info.IAPCoins > 0)
        {
            tempPanel.InitIAP(info.IAPDiamond, info.IAPCoins);
        }
        else
        {
            tempPanel.InitIAP(info.IAPDiamond);
        }
    }

    /// <summary>
    /// A shop item that comes with a pack works as if it had been bought in the shop.
    /// </summary>
    private void UseShopItem(ShopInfo shopInfo)
    {
        // An unknown FunctionType does nothing. Int values use the current culture's parse, but
        // the float is parsed with the invariant culture so "0.5" reads the same in every locale.
        if (shopInfo.FunctionType == "CoinMultiple")
        {
            SaveDataManager.Instance.SetCoinMultiple(int.Parse(shopInfo.FunctionPara));
        }
        else if (shopInfo.FunctionType == "QuestCDPercent")
        {
            SaveDataManager.Instance.SetQuestCDPercent(float.Parse(shopInfo.FunctionPara, CultureInfo.InvariantCulture));
        }
        else if (shopInfo.FunctionType == "StartResource")
        {
            SaveDataManager.Instance.SetStartResource(int.Parse(shopInfo.FunctionPara));
        }
        else if (shopInfo.FunctionType == "PackageCapacity")
        {
            SaveDataManager.Instance.AddPackageCapacity(int.Parse(shopInfo.FunctionPara));
        }
    }

    /// <summary>
    /// Unlocks every achievement of this type whose target has been reached; one already unlocked stays as it is.
    /// </summary>
    private void UnlockReachedAchievement(string achieveType, Func<AchievementInfo, bool> reached)
    {
        // Rows are read by index from 0 to AchievementListCount − 1, so every check scans the
        // whole list.
        for (int i = 0; i < DataManager.Instance.AchievementListCount; i++)
        {
            AchievementInfo info = DataManager.Instance.GetData<AchievementInfo>(i);
            if (info.AchieveType == achieveType && reached(info))
            {
                SaveDataManager.Instance.AddUnlockedAchievement(info.key);
            }
        }
    }

    public void CheckCraftItemAchievement()
    {
        UnlockReachedAchievement("CraftItem", info => SaveDataManager.Instance.CraftItemCount >= info.AchieveCount);
    }

    /// <summary>
    /// The target is the endless difficulty to pass.
    /// </summary>
    public void CheckFinishEndlessModeAchievement()
    {
        // AchieveTarget must hold a whole number here; any other text makes int.Parse throw.
        UnlockReachedAchievement("EndlessMode", info => SaveDataManager.Instance.PassEndlessDifficult >= int.Parse(info.AchieveTarget));
    }

    public void CheckFinishQuestAchievement()
    {
        // The target is a level name, and HavePassLevel decides whether it has been passed.
        UnlockReachedAchievement("FinishQuest", info => SaveDataManager.Instance.HavePassLevel(info.AchieveTarget));
    }

    public void CheckFinishSideQuestAchievement()
    {
        UnlockReachedAchievement("RunSideQuest", info => SaveDataManager.Instance.PassSideQuestCount >= info.AchieveCount);
    }

    public void CheckHuntInTileAchievement()
    {
        // The target names a tile, which GetHuntInTileCount maps to its saved hunt count.
        UnlockReachedAchievement("HuntInTile", info => GetHuntInTileCount(info.AchieveTarget) >= info.AchieveCount);
    }

    /// <summary>
    /// A building counts as maxed at level 3 or above, as the achievement list shows it.
    /// </summary>
    public void CheckMaxoutBuildingAchievement()
    {
        // The count is worked out once before the scan; each row's predicate then only compares it
        // with AchieveCount.
        int count = 0;
        for (int i = 0; i < DataManager.Instance.ResearchVillageListCount; i++)
        {
            ResearchVillageInfo villageInfo = DataManager.Instance.GetData<ResearchVillageInfo>(i);
            if (SaveDataManager.Instance.GetTownBuildingLevel(villageInfo.key) >= 3)
            {
                count++;
            }
        }
        UnlockReachedAchievement("MaxoutBuilding", info => count >= info.AchieveCount);
    }

    public void CheckMaxoutCharAchievement()
    {
        int count = 0;
        for (int i = 0; i < DataManager.Instance.CharacterListCount; i++)
        {
            CharacterInfo characterInfo = DataManager.Instance.GetData<CharacterInfo>(i);
            // Level 5 or above counts as maxed: with three heroes at levels 5, 6 and 2, count is
            // 2.
            if (SaveDataManager.Instance.GetCharacterLevel(characterInfo.key) >= 5)
            {
                count++;
            }
        }
        UnlockReachedAchievement("MaxoutChar", info => count >= info.AchieveCount);
    }

    public void CheckMaxoutRecipeAchievement()
    {
        int count = 0;
        List<ResearchCraftInfo> recipeList = DataManager.Instance.GetRecipeList();
        for (int i = 0; i < recipeList.Count; i++)
        {
            // Only exactly 3 stars counts here, unlike the >= tests used for buildings and heroes.
            if (SaveDataManager.Instance.GetResearchRecipeStar(recipeList[i].key) == 3)
            {
                count++;
            }
        }
        UnlockReachedAchievement("MaxoutRecipe", info => count >= info.AchieveCount);
    }

    public void CheckOwnCharAchievement()
    {
        // Counts the unlocked heroes in the save, including those granted by purchases.
        UnlockReachedAchievement("OwnChar", info => SaveDataManager.Instance.UnlockCharacter.Count >= info.AchieveCount);
    }

    public void CheckPetAchievement()
    {
        // One call checks two achievement types, each against its own count from the pet save.
        UnlockReachedAchievement("UnlockPet", info => SaveDataManager.PetSaveManager.LoadAchiveUnlockPet() >= info.AchieveCount);
        UnlockReachedAchievement("MaxoutPet", info => SaveDataManager.PetSaveManager.LoadAchiveMaxPet() >= info.AchieveCount);
    }

    public void CheckResourceAchievement()
    {
        // Each resource has its own achievement type, so one call can unlock rows of all five.
        UnlockReachedAchievement("ResourceCoin", info => SaveDataManager.Instance.LevelResourceCoin >= info.AchieveCount);
        UnlockReachedAchievement("ResourceGem", info => SaveDataManager.Instance.LevelResourceGem >= info.AchieveCount);
        UnlockReachedAchievement("ResourceMetal", info => SaveDataManager.Instance.LevelResourceMetal >= info.AchieveCount);
        UnlockReachedAchievement("ResourceSilk", info => SaveDataManager.Instance.LevelResourceSilk >= info.AchieveCount);
        UnlockReachedAchievement("ResourceWood", info => SaveDataManager.Instance.LevelResourceWood >= info.AchieveCount);
    }

    /// <summary>
    /// The target is the building's key; built at any level counts.
    /// </summary>
    public void CheckUnlockBuildingAchievement()
    {
        UnlockReachedAchievement("UnlockBuilding", info => SaveDataManager.Instance.GetTownBuildingLevel(info.AchieveTarget) > 0);
    }

    public void CheckUnlockRecipeAchievement()
    {
        int count = 0;
        List<ResearchCraftInfo> recipeList = DataManager.Instance.GetRecipeList();
        for (int i = 0; i < recipeList.Count; i++)
        {
            // A recipe counts when the table marks it as learned from the start or the save has it
            // as learned.
            if (recipeList[i].Learned || SaveDataManager.Instance.HaveLearnedRecipe(recipeList[i].key))
            {
                count++;
            }
        }
        UnlockReachedAchievement("UnlockRecipe", info => count >= info.AchieveCount);
    }

    public void CheckUseObjAchievement()
    {
        UnlockReachedAchievement("UseObj", info => GetUseObjCount(info.AchieveTarget) >= info.AchieveCount);
    }

    public void CheckWatchAdsAchievement()
    {
        UnlockReachedAchievement("WatchAd", info => SaveDataManager.Instance.WatchAdsCount >= info.AchieveCount);
    }

    /// <summary>
    /// An unknown tile counts 0.
    /// </summary>
    private int GetHuntInTileCount(string tile)
    {
        // The comparisons are case-sensitive, so "Grass" counts 0.
        if ("grass" == tile)
            return SaveDataManager.Instance.HuntInTileGrass;
        if ("desert" == tile)
            return SaveDataManager.Instance.HuntInTileDesert;
        if ("iceland" == tile)
            return SaveDataManager.Instance.HuntInTileIceland;
        if ("dungeon" == tile)
            return SaveDataManager.Instance.HuntInTileDungeon;
        return 0;
    }

    /// <summary>
    /// The names are SaveDataManager.AddUseObj's; an unknown one counts 0.
    /// </summary>
    private int GetUseObjCount(string name)
    {
        // These are exact, case-sensitive matches; any other name, including a differently cased
        // one, counts 0.
        if ("Golden_Goose" == name)
            return SaveDataManager.Instance.UseObjGoldenGoose;
        if ("Golden_Beetle" == name)
            return SaveDataManager.Instance.UseObjGoldenBeetle;
        if ("Golden_Fleece" == name)
            return SaveDataManager.Instance.UseObjGoldenFleece;
        if ("Golden_Slime" == name)
            return SaveDataManager.Instance.UseObjGoldenSlime;
        if ("Statues_Of_Easter_Island" == name)
            return SaveDataManager.Instance.UseObjEasterIsland;
        if ("Pyramid" == name)
            return SaveDataManager.Instance.UseObjPyramid;
        if ("Iceberg" == name)
            return SaveDataManager.Instance.UseObjIceberg;
        if ("Dragon_Bone" == name)
            return SaveDataManager.Instance.UseObjDragonBone;
        if ("MonsterShrine" == name)
            return SaveDataManager.Instance.UseObjMonsterShrine;
        if ("CombatShrine" == name)
            return SaveDataManager.Instance.UseObjCombatShrine;
        if ("WaterShrine" == name)
            return SaveDataManager.Instance.UseObjWaterShrine;
        if ("LightShrine" == name)
            return SaveDataManager.Instance.UseObjLightShrine;
        return 0;
    }
}
