/*
 * Keeps the player's persistent game state in one scene-surviving singleton and writes each value
 * through ES2 under its own key beneath a shared base path. Awake clears collections, sets
 * defaults and then calls LoadFromFile, which either builds a fresh save through InitSave and
 * SaveToFile or reads every stored key back. After that, most mutators change a field and save
 * only that key at once, so SaveToFile is needed only for a full rewrite. Research, crafting
 * orders, storage caps and stat bonuses combine stored progress with table rows read from
 * DataManager. A separate set of keys snapshots an unfinished level so it can be restored later.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class SaveDataManager : MonoBehaviour
{

    /// <summary>
    /// Enum names used as key suffixes: string concatenation turns each value into its name, so the
    /// save key is the base path followed by "TempUnlockCharacter", or by "TempUnlockCharacterTime"
    /// plus a character name.
    /// </summary>
    public enum EnumNewSaveFile
    {
        TempUnlockCharacter,
        TempUnlockCharacterTime

    }
    /// <summary>
    /// Written by SaveToFile and read back by LoadFromFile. LoadFromFile uses whether this key
    /// exists at all to tell a fresh install from an existing save.
    /// </summary>
    public int SaveVersion = 3;

    /// <summary>
    /// Backing field for Instance. Awake sets it to the first component that wakes; any later copy
    /// destroys itself.
    /// </summary>
    private static SaveDataManager __inst;

    /// <summary>
    /// Starts at 8 and grows only through AddPackageCapacity. LoadFromFile reads it without an
    /// Exists check, because SaveToFile always writes it next to SaveVersion.
    /// </summary>
    public int GamePackageCapacity = 8;

    public int TotalCoins;

    public int TotalDiamonds;

    public int TotalWood;

    public int TotalMetal;

    public int TotalSilk;

    public int TotalFood;

    public int TotalGem;

    /// <summary>
    /// Multiplier kept for quest cooldowns. It defaults to 1.0 and changes only through
    /// SetQuestCDPercent.
    /// </summary>
    public float QuestCDPer = 1.0f;

    /// <summary>
    /// Only ever raised: SetCoinMultiple ignores any value that is not larger than the current one.
    /// </summary>
    public int CoinMultiple = 1;

    public int StartResource;

    public DateTime LastDailyGiftDate;
    public DateTime LastDailyPetGiftDate;

    /// <summary>
    /// Calendar date of the last daily reset of the ad counter. GetDailyWatchAds compares it with
    /// today and zeroes TodayWatchAdsTimes when they differ.
    /// </summary>
    public DateTime LastWatchAdsDate;

    public int TodayWatchAdsTimes;

    /// <summary>
    /// Stored items, one entry per item name. Each entry keeps per-level counts in LvNum and is
    /// saved as a count plus indexed name and LvNum keys.
    /// </summary>
    public List<ProductItem> ProductItemList = new List<ProductItem>();

    /// <summary>
    /// Items gathered during the current level. This list stays in memory only; ClearInGameItem
    /// subtracts its counts from ProductItemList and then empties it.
    /// </summary>
    public List<ProductItem> InGameItemList = new List<ProductItem>();

    /// <summary>
    /// Queued crafting orders for one building, each with a name, an index and a finish time dt.
    /// The Reset*OrderTime methods keep these times chained one after another.
    /// </summary>
    public List<OrderingItem> BlacksmithOrderItemList = new List<OrderingItem>();

    public List<OrderingItem> CarpenterOrderItemList = new List<OrderingItem>();

    public List<OrderingItem> TailorOrderItemList = new List<OrderingItem>();

    public List<OrderingItem> CookOrderItemList = new List<OrderingItem>();

    public List<OrderingItem> AlchemyOrderItemList = new List<OrderingItem>();

    /// <summary>
    /// Number of orders placed per recipe name. GetRecipeStar turns this count into a mastery star
    /// rating.
    /// </summary>
    public Dictionary<string, int> RecipeOrderNumDict = new Dictionary<string, int>();

    public int StatueAtkLevel;

    public int StatueDefLevel;

    public int StatueHpLevel;

    public int StatueFireLevel;

    public int StatueWaterLevel;

    public int StatueEarthLevel;

    public int StatueWindLevel;

    /// <summary>
    /// Key of the research running in this building, or string.Empty when none is running. It pairs
    /// with HomeResearchEndTime and LearnedHome; the other research buildings below follow the same
    /// three-field pattern.
    /// </summary>
    public string HomeCurrentResearch;

    public DateTime HomeResearchEndTime;

    public List<string> LearnedHome = new List<string>();

    public string BlackSmithCurrentResearch;

    public DateTime BlackSmithResearchEndTime;

    public List<string> LearnedBlackSmith = new List<string>();

    public string CarpenterCurrentResearch;

    public DateTime CarpenterResearchEndTime;

    public List<string> LearnedCarpenter = new List<string>();

    public string TailorCurrentResearch;

    public DateTime TailorResearchEndTime;

    public List<string> LearnedTailor = new List<string>();

    public string CookCurrentResearch;

    public DateTime CookResearchEndTime;

    public List<string> LearnedCook = new List<string>();

    public string AlchemyCurrentResearch;

    public DateTime AlchemyResearchEndTime;

    public List<string> LearnedAlchemy = new List<string>();

    public List<string> LearnedRecipe = new List<string>();

    /// <summary>
    /// Star level stored per recipe through UpgradeLearnedRecipe. It is kept apart from the
    /// order-count stars that GetRecipeStar computes.
    /// </summary>
    public Dictionary<string, int> LearnedRecipeStar = new Dictionary<string, int>();

    /// <summary>
    /// Level per village building key. A missing key reads as level 0 through GetTownBuildingLevel.
    /// </summary>
    public Dictionary<string, int> TownBuildingLevel = new Dictionary<string, int>();

    public List<string> FinishQuest = new List<string>();

    public List<string> PurchasedShopItem = new List<string>();

    public List<string> FinishTutorialStep = new List<string>();

    /// <summary>
    /// Four mission slots. Awake allocates this array and MissionKey before loading, and SetMission
    /// writes one slot at a time.
    /// </summary>
    public DateTime[] MissionRefreshTime;

    public string[] MissionKey;

    public string CurrentSelectCharacter;

    public List<string> UnlockCharacter = new List<string>();
    /// <summary>
    /// Characters unlocked only for a while. Each entry also gets a separate timestamp key written
    /// by SaveTempUnlockCharacterTime.
    /// </summary>
    List<string> _tempUnlockCharacter = new List<string>();
    public Dictionary<string, int> CharacterLevel = new Dictionary<string, int>();

    public List<string> UnlockedAchievement = new List<string>();

    public List<string> RewardedAchievement = new List<string>();

    public DateTime LastOfferDate;

    public DateTime NextOfferDate;

    /// <summary>
    /// Random index in the range 0 to 2, drawn again every time an offer is set or bought.
    /// </summary>
    public int LastOfferIndex;

    public bool MusicOn;

    public bool SoundOn;

    public bool PushOn;

    public bool RoleCenterOn;

    public int PassSideQuestCount;

    public int HuntInTileGrass;

    public int HuntInTileDesert;

    public int HuntInTileIceland;

    public int HuntInTileDungeon;

    public int LevelResourceCoin;

    public int LevelResourceGem;

    public int LevelResourceMetal;

    public int LevelResourceSilk;

    public int LevelResourceWood;

    public int UseObjGoldenGoose;

    public int UseObjGoldenBeetle;

    public int UseObjGoldenFleece;

    public int UseObjGoldenSlime;

    public int UseObjEasterIsland;

    public int UseObjPyramid;

    public int UseObjIceberg;

    public int UseObjDragonBone;

    public int UseObjMonsterShrine;

    public int UseObjCombatShrine;

    public int UseObjWaterShrine;

    public int UseObjLightShrine;

    public int CraftItemCount;

    public int PurchasedDiamond;

    /// <summary>
    /// Time at which each building's bonus can next be claimed. An unknown key counts as not
    /// claimable.
    /// </summary>
    public Dictionary<string, System.DateTime> BuildingBonusTime = new Dictionary<string, System.DateTime>();
    /// <summary>
    /// Shared helpers created in Awake after LoadFromFile, both given the same base save path.
    /// </summary>
    public static PetSaveDataManager PetSaveManager = null;
    public static GachaSaveDataManager GachaSaveManager = null;
    public DateTime StartPlayTime;

    public DateTime LastShowAnnouncementTime;

    /// <summary>
    /// Earliest time for the next ad. SetNextAdTime moves it forward by the configured interval.
    /// </summary>
    public DateTime NextAdTime;

    public int WatchAdsCount;

    /// <summary>
    /// Characters the player has already been reminded about. If the key is missing on load, it is
    /// seeded with every character that is already unlocked.
    /// </summary>
    public List<string> ReminderUnlockCharacter = new List<string>();

    public int PassEndlessDifficult;

    public int BestEndlessScore;
    /// <summary>
    /// Score clamped to 0..100 by ChangeFreePlayerPercent. It defaults to 50 when the key has never
    /// been saved, and GetAdsLimit divides it by 10.
    /// </summary>
    public int IsFreePlayerPercent;
    public bool HavePurchaseIAP;
    /// <summary>
    /// Each of these dates limits one free-player adjustment to a single run per calendar day.
    /// </summary>
    public DateTime TodayChangeFreePlayerDate;
    public DateTime TryBuyChangeFreePlayerDate;
    public DateTime CostFreePlayerDate;
    public DateTime OpenShopChangeFreePlayerDate;

    /// <summary>
    /// Time at which each hero becomes free again after an endless run, set by StartEndlessLevel.
    /// </summary>
    public Dictionary<string, System.DateTime> HeroCDTime = new Dictionary<string, System.DateTime>();

    /// <summary>
    /// The order inside Awake matters. Collections are emptied and defaults set first, so keys that
    /// LoadFromFile guards with Exists keep these defaults when absent. The mission arrays must
    /// exist before loading writes into them.
    /// </summary>
    void Awake()
    {
        // Only the first instance survives. A duplicate destroys this component and returns before
        // it clears or loads anything.
        if (__inst != null)
        {
            DestroyObject(this);
            return;
        }
        __inst = this;

        // Keeps this component alive across scene loads, so Instance stays valid for the whole
        // session.
        DontDestroyOnLoad(this);

        ProductItemList.Clear();
        BlacksmithOrderItemList.Clear();
        CarpenterOrderItemList.Clear();
        TailorOrderItemList.Clear();
        CookOrderItemList.Clear();
        AlchemyOrderItemList.Clear();
        RecipeOrderNumDict.Clear();
        LearnedHome.Clear();
        LearnedBlackSmith.Clear();
        LearnedCarpenter.Clear();
        LearnedTailor.Clear();
        LearnedCook.Clear();
        LearnedAlchemy.Clear();
        InGameItemList.Clear();
        FinishQuest.Clear();
        LearnedRecipe.Clear();
        LearnedRecipeStar.Clear();
        TownBuildingLevel.Clear();
        CharacterLevel.Clear();
        UnlockCharacter.Clear();
        _tempUnlockCharacter.Clear();
        PurchasedShopItem.Clear();
        FinishTutorialStep.Clear();
        UnlockedAchievement.Clear();
        RewardedAchievement.Clear();
        MusicOn = true;
        SoundOn = true;
        PushOn = true;
        RoleCenterOn = true;
        // Each of the four slots starts at the current time with an empty key. LoadFromFile
        // overwrites them only when MissionKey0 has been saved.
        MissionRefreshTime = new DateTime[4];
        MissionRefreshTime[0] = DateTime.Now;
        MissionRefreshTime[1] = DateTime.Now;
        MissionRefreshTime[2] = DateTime.Now;
        MissionRefreshTime[3] = DateTime.Now;
        MissionKey = new string[4];
        MissionKey[0] = string.Empty;
        MissionKey[1] = string.Empty;
        MissionKey[2] = string.Empty;
        MissionKey[3] = string.Empty;
        BuildingBonusTime.Clear();
        HeroCDTime.Clear();
        ReminderUnlockCharacter.Clear();

        // Loading must come before the two sub-managers are built, because on a first run it also
        // creates the base save through InitSave and SaveToFile.
        LoadFromFile();

        PetSaveManager = new PetSaveDataManager(savePath);
        GachaSaveManager = new GachaSaveDataManager(savePath);
    }

    public static SaveDataManager Instance
    {
        get { return __inst; }
    }

    /// <summary>
    /// Base path for every key: savedata.txt under Unity's persistentDataPath, followed by an ES2
    /// tag marker. Appending a name such as "TotalCoins" gives each value its own tagged entry
    /// inside the same file.
    /// </summary>
    private string savePath
    {
        get
        {
            string path = Application.persistentDataPath + "/savedata.txt?tag=";
            return path;
        }
    }

    // Use this for initialization
    void Start()
    {
        // The language falls back in steps. It uses the "Language" PlayerPrefs entry if present,
        // otherwise the "Editor_L10n" entry, otherwise a code mapped from the system language.
        L10n.Table.Language = PlayerPrefs.GetString("Language", GetLanguageType());

        // Runs in Start, after every Awake, so the HUD refresh sees the values that were just
        // loaded.
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

        // update town building level
        if (GameTown.Instance != null)
        {
            GameTown.Instance.UpdateBuildingLevel();
        }

    }

    /// <summary>
    /// Builds a first-run save. Resource totals come from BasicSettingInfo rows, and every
    /// character with no unlock quest and no coin cost starts unlocked. Called only from
    /// LoadFromFile when SaveVersion is missing; SaveToFile follows at once.
    /// </summary>
    void InitSave()
    {
        BasicSettingInfo bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseCoin"));
        TotalCoins = bsi.GetValue();

        bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseDiamond"));
        TotalDiamonds = bsi.GetValue();

        bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseWood"));
        TotalWood = bsi.GetValue();

        bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseMetal"));
        TotalMetal = bsi.GetValue();

        bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseSilk"));
        TotalSilk = bsi.GetValue();

        bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseFood"));
        TotalFood = bsi.GetValue();

        bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("BaseGem"));
        TotalGem = bsi.GetValue();

        // Default character, also used by DeleteTempUnlockCharacter as the fallback selection.
        CurrentSelectCharacter = "shepherd";

        for (int i = 0; i < DataManager.Instance.CharacterListCount; i++)
        {
            CharacterInfo charactor = DataManager.Instance.GetData<CharacterInfo>(i);
            // A character counts as free only when both conditions hold; either a quest or a coin
            // cost keeps it locked.
            if (charactor.UnlockQuest == string.Empty && charactor.UnlockCoins == 0)
            {
                UnlockCharacter.Add(charactor.key);
            }
        }

        StartPlayTime = DateTime.Now;

        NextAdTime = DateTime.Now;

        // Set ten days in the past, so any check of elapsed time since the last announcement sees
        // a long gap on a new save.
        LastShowAnnouncementTime = DateTime.Now.AddDays(-10);

        // Offset 2 pushes the first offer two days beyond the random interval. With an interval of
        // 3, the first NextOfferDate is today plus 5 days.
        SetNextOffer(2);
    }

    /// <summary>
    /// True only when the key has a stored time and that time is now or already past. A key that
    /// was never set returns false.
    /// </summary>
    public bool CanGetBuildingBonus(string key)
    {

        if (BuildingBonusTime.ContainsKey(key))
        {
            // A negative span means the stored time is already in the past. For example, a bonus
            // due at 10:00 checked at 10:05 gives -300 seconds, which is claimable.
            TimeSpan duration = GetBuildingBonusTime(key) - DateTime.Now;
            return duration.TotalSeconds <= 0;
        }
        else
        {
            return false;
        }
    }

    public DateTime GetBuildingBonusTime(string key)
    {
        // The default for unknown keys is ten years ahead, so callers that read a remaining time
        // see a very long wait.
        DateTime overTime = DateTime.Now.AddYears(10);

        if (BuildingBonusTime.ContainsKey(key))
        {
            BuildingBonusTime.TryGetValue(key, out overTime);
        }

        return overTime;
    }

    /// <summary>
    /// Works as an upsert: any old entry is removed, then the time is set to now plus minutes and
    /// the whole dictionary is saved.
    /// </summary>
    public void SetBuildingBonusTime(string key, int minutes)
    {
        if (BuildingBonusTime.ContainsKey(key))
        {
            BuildingBonusTime.Remove(key);
        }

        BuildingBonusTime.Add(key, DateTime.Now.AddMinutes(minutes));

        ES2.Save(BuildingBonusTime, savePath + "BuildingBonusTime");
    }

    /// <summary>
    /// Reads "OfferInterval" as "min,max". Unity's integer Random.Range excludes its upper bound,
    /// so max+1 makes max reachable: "3,5" gives 3, 4 or 5 days. Fewer than two entries throws when
    /// indexing param.
    /// </summary>
    public int GetRandomOfferInterval()
    {
        BasicSettingInfo bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("OfferInterval"));
        string[] param = bsi.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        int min = int.Parse(param[0]);
        int max = int.Parse(param[1]);

        return UnityEngine.Random.Range(min, max + 1);
    }

    /// <summary>
    /// Moves LastOfferDate to one day before now and draws a new offer index. NextOfferDate is left
    /// as it was.
    /// </summary>
    public void HaveBoughtOffer()
    {
        LastOfferDate = DateTime.Now.AddDays(-1);
        LastOfferIndex = UnityEngine.Random.Range(0, 3);

        ES2.Save(LastOfferDate, savePath + "LastOfferDate");
        ES2.Save(LastOfferIndex, savePath + "LastOfferIndex");
    }

    /// <summary>
    /// Moves StartPlayTime back two days and saves it, then applies the normal bought-offer update.
    /// </summary>
    public void HaveBoughtNewUserOffer()
    {
        StartPlayTime = DateTime.Now.AddDays(-2);

        ES2.Save(StartPlayTime, savePath + "StartPlayTime");

        HaveBoughtOffer();
    }

    /// <summary>
    /// The table value "AdInterval" is overridden whenever GameManager.AdInterval is positive. For
    /// example, 30 in the table and 0 in GameManager gives an ad 30 minutes from now.
    /// </summary>
    public void SetNextAdTime()
    {
        BasicSettingInfo bsi = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("AdInterval"));

        var adInterval = bsi.GetValue();
        if (GameManager.AdInterval > 0)
        {
            adInterval = GameManager.AdInterval;
        }

        NextAdTime = DateTime.Now.AddMinutes(adInterval);

        ES2.Save(NextAdTime, savePath + "NextAdTime");
    }

    /// <summary>
    /// Starts a new offer window from midnight today. NextOfferDate is today plus the random
    /// interval plus offset, and all three offer keys are saved together.
    /// </summary>
    public void SetNextOffer(int offset = 0)
    {
        LastOfferDate = DateTime.Now.Date;
        LastOfferIndex = UnityEngine.Random.Range(0, 3);

        int days = GetRandomOfferInterval();

        NextOfferDate = LastOfferDate.AddDays(days + offset);
        ES2.Save(LastOfferDate, savePath + "LastOfferDate");
        ES2.Save(LastOfferIndex, savePath + "LastOfferIndex");
        ES2.Save(NextOfferDate, savePath + "NextOfferDate");
    }

    public void ShowedAnnouncement()
    {
        LastShowAnnouncementTime = DateTime.Now;

        ES2.Save(LastShowAnnouncementTime, savePath + "LastShowAnnouncementTime");
    }

    /// <summary>
    /// Turning music on or off also sets the global music volume to 1 or 0 straight away.
    /// </summary>
    public void SwitchMusic()
    {
        MusicOn = !MusicOn;

        SoundManager.globalMusicVolume = MusicOn ? 1 : 0;

        ES2.Save(MusicOn, savePath + "MusicOn");
    }

    public void SwitchSound()
    {
        SoundOn = !SoundOn;

        ES2.Save(SoundOn, savePath + "SoundOn");
    }

    /// <summary>
    /// Turning push off clears scheduled notifications; turning it back on restarts them before the
    /// new flag is saved.
    /// </summary>
    public void SwitchPush()
    {
        PushOn = !PushOn;

        if (!PushOn)
        {
            PushManager.Instance.CleanNotification();
        }
        else
        {
            PushManager.Instance.StartPush();
        }

        ES2.Save(PushOn, savePath + "PushOn");
    }

    public void SwitchDrag()
    {
        RoleCenterOn = !RoleCenterOn;

        ES2.Save(RoleCenterOn, savePath + "RoleCenterOn");
    }

    /// <summary>
    /// Writes the same PlayerPrefs key that GetLanguageType reads, so the preset wins over the
    /// system language.
    /// </summary>
    public void SetPresetLanguage(string lang)
    {
        PlayerPrefs.SetString("Editor_L10n", lang);
    }
    public string GetLanguageType()
    {
        return PlayerPrefs.GetString("Editor_L10n", GetDefaultLanguage());
    }

    /// <summary>
    /// Maps Unity's system language to a localisation code. Chinese and ChineseSimplified both map
    /// to "chs"; any language not listed falls back to "en".
    /// </summary>
    string GetDefaultLanguage()
    {
        SystemLanguage sysLang = Application.systemLanguage;
        switch (sysLang)
        {
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.Chinese:
                return "chs";
            case SystemLanguage.ChineseSimplified:
                return "chs";
            case SystemLanguage.ChineseTraditional:
                return "cht";
            case SystemLanguage.German:
                return "de";
            case SystemLanguage.French:
                return "fr";
            case SystemLanguage.Russian:
                return "ru";
        }

        return "en";
    }

    /// <summary>
    /// Rewrites every core key. Keys for the elemental statue levels, missions, offers, free-player
    /// data and IAP state are not written here; they are saved only by their own setters.
    /// </summary>
    public void SaveToFile()
    {
        ES2.Save(SaveVersion, savePath + "SaveVersion");
        ES2.Save(GamePackageCapacity, savePath + "GamePackageCapacity");

        ES2.Save(TotalCoins, savePath + "TotalCoins");

        ES2.Save(TotalDiamonds, savePath + "TotalDiamonds");

        ES2.Save(TotalWood, savePath + "TotalWood");

        ES2.Save(TotalMetal, savePath + "TotalMetal");

        ES2.Save(TotalSilk, savePath + "TotalSilk");

        ES2.Save(TotalFood, savePath + "TotalFood");

        ES2.Save(TotalGem, savePath + "TotalGem");

        ES2.Save(QuestCDPer, savePath + "QuestCDPer");

        ES2.Save(CoinMultiple, savePath + "CoinMultiple");

        ES2.Save(StartResource, savePath + "StartResource");

        ES2.Save(LastDailyGiftDate, savePath + "LastDailyGiftDate");
        ES2.Save(LastDailyPetGiftDate, savePath + "LastDailyPetGiftDate");

        ES2.Save(LastWatchAdsDate, savePath + "LastWatchAdsDate");
        ES2.Save(TodayWatchAdsTimes, savePath + "TodayWatchAdsTimes");

        ES2.Save(StatueAtkLevel, savePath + "StatueAtkLevel");
        ES2.Save(StatueDefLevel, savePath + "StatueDefLevel");
        ES2.Save(StatueHpLevel, savePath + "StatueHpLevel");

        // Lists of objects are saved as a count plus one key per index and field. The loader reads
        // exactly count entries, so indexed keys beyond a shrunken count stay in the file but are
        // never read.
        ES2.Save(ProductItemList.Count, savePath + "ProductItemListCount");
        for (int i = 0; i < ProductItemList.Count; i++)
        {
            ES2.Save(ProductItemList[i].name, savePath + "ProductItemListName" + i);
            ES2.Save(ProductItemList[i].LvNum, savePath + "ProductItemListLvNum" + i);
        }

        ES2.Save(BlacksmithOrderItemList.Count, savePath + "BlacksmithOrderItemListCount");
        for (int i = 0; i < BlacksmithOrderItemList.Count; i++)
        {
            ES2.Save(BlacksmithOrderItemList[i].name, savePath + "BlacksmithOrderItemListName" + i);
            ES2.Save(BlacksmithOrderItemList[i].index, savePath + "BlacksmithOrderItemListIndex" + i);
            ES2.Save(BlacksmithOrderItemList[i].dt, savePath + "BlacksmithOrderItemListDateTime" + i);
        }

        ES2.Save(CarpenterOrderItemList.Count, savePath + "CarpenterOrderItemListCount");
        for (int i = 0; i < CarpenterOrderItemList.Count; i++)
        {
            ES2.Save(CarpenterOrderItemList[i].name, savePath + "CarpenterOrderItemListName" + i);
            ES2.Save(CarpenterOrderItemList[i].index, savePath + "CarpenterOrderItemListIndex" + i);
            ES2.Save(CarpenterOrderItemList[i].dt, savePath + "CarpenterOrderItemListDateTime" + i);
        }

        ES2.Save(TailorOrderItemList.Count, savePath + "TailorOrderItemListCount");
        for (int i = 0; i < TailorOrderItemList.Count; i++)
        {
            ES2.Save(TailorOrderItemList[i].name, savePath + "TailorOrderItemListName" + i);
            ES2.Save(TailorOrderItemList[i].index, savePath + "TailorOrderItemListIndex" + i);
            ES2.Save(TailorOrderItemList[i].dt, savePath + "TailorOrderItemListDateTime" + i);
        }

        ES2.Save(CookOrderItemList.Count, savePath + "CookOrderItemListCount");
        for (int i = 0; i < CookOrderItemList.Count; i++)
        {
            ES2.Save(CookOrderItemList[i].name, savePath + "CookOrderItemListName" + i);
            ES2.Save(CookOrderItemList[i].index, savePath + "CookOrderItemListIndex" + i);
            ES2.Save(CookOrderItemList[i].dt, savePath + "CookOrderItemListDateTime" + i);
        }

        ES2.Save(AlchemyOrderItemList.Count, savePath + "AlchemyOrderItemListCount");
        for (int i = 0; i < AlchemyOrderItemList.Count; i++)
        {
            ES2.Save(AlchemyOrderItemList[i].name, savePath + "AlchemyOrderItemListName" + i);
            ES2.Save(AlchemyOrderItemList[i].index, savePath + "AlchemyOrderItemListIndex" + i);
            ES2.Save(AlchemyOrderItemList[i].dt, savePath + "AlchemyOrderItemListDateTime" + i);
        }

        ES2.Save(RecipeOrderNumDict, savePath + "RecipeOrderNumDict");

        ES2.Save(LearnedHome, savePath + "LearnedHome");
        ES2.Save(LearnedBlackSmith, savePath + "LearnedBlackSmith");
        ES2.Save(LearnedCarpenter, savePath + "LearnedCarpenter");
        ES2.Save(LearnedTailor, savePath + "LearnedTailor");
        ES2.Save(LearnedCook, savePath + "LearnedCook");
        ES2.Save(LearnedAlchemy, savePath + "LearnedAlchemy");
        ES2.Save(FinishQuest, savePath + "FinishQuest");
        ES2.Save(PurchasedShopItem, savePath + "PurchasedShopItem");
        ES2.Save(LearnedRecipe, savePath + "LearnedRecipe");
        ES2.Save(LearnedRecipeStar, savePath + "LearnedRecipeStar");
        ES2.Save(TownBuildingLevel, savePath + "TownBuildingLevel");
        ES2.Save(CharacterLevel, savePath + "CharacterLevel");
        ES2.Save(HomeCurrentResearch, savePath + "HomeCurrentResearch");
        ES2.Save(BlackSmithCurrentResearch, savePath + "BlackSmithCurrentResearch");
        ES2.Save(CarpenterCurrentResearch, savePath + "CarpenterCurrentResearch");
        ES2.Save(TailorCurrentResearch, savePath + "TailorCurrentResearch");
        ES2.Save(CookCurrentResearch, savePath + "CookCurrentResearch");
        ES2.Save(AlchemyCurrentResearch, savePath + "AlchemyCurrentResearch");
        ES2.Save(HomeResearchEndTime, savePath + "HomeResearchEndTime");
        ES2.Save(BlackSmithResearchEndTime, savePath + "BlackSmithResearchEndTime");
        ES2.Save(CarpenterResearchEndTime, savePath + "CarpenterResearchEndTime");
        ES2.Save(TailorResearchEndTime, savePath + "TailorResearchEndTime");
        ES2.Save(CookResearchEndTime, savePath + "CookResearchEndTime");
        ES2.Save(AlchemyResearchEndTime, savePath + "AlchemyResearchEndTime");
        ES2.Save(CurrentSelectCharacter, savePath + "CurrentSelectCharacter");
        ES2.Save(UnlockCharacter, savePath + "UnlockCharacter");
        // The enum value becomes its name in the key, matching the ToString form that LoadFromFile
        // uses.
        ES2.Save(_tempUnlockCharacter, savePath + EnumNewSaveFile.TempUnlockCharacter);
        ES2.Save(FinishTutorialStep, savePath + "FinishTutorialStep");
        ES2.Save(UnlockedAchievement, savePath + "UnlockedAchievement");
        ES2.Save(RewardedAchievement, savePath + "RewardedAchievement");

        ES2.Save(PassSideQuestCount, savePath + "PassSideQuestCount");

        ES2.Save(HuntInTileGrass, savePath + "HuntInTileGrass");
        ES2.Save(HuntInTileDesert, savePath + "HuntInTileDesert");
        ES2.Save(HuntInTileIceland, savePath + "HuntInTileIceland");
        ES2.Save(HuntInTileDungeon, savePath + "HuntInTileDungeon");

        ES2.Save(LevelResourceCoin, savePath + "LevelResourceCoin");
        ES2.Save(LevelResourceGem, savePath + "LevelResourceGem");
        ES2.Save(LevelResourceMetal, savePath + "LevelResourceMetal");
        ES2.Save(LevelResourceSilk, savePath + "LevelResourceSilk");
        ES2.Save(LevelResourceWood, savePath + "LevelResourceWood");

        ES2.Save(UseObjGoldenGoose, savePath + "UseObjGoldenGoose");
        ES2.Save(UseObjGoldenBeetle, savePath + "UseObjGoldenBeetle");
        ES2.Save(UseObjGoldenFleece, savePath + "UseObjGoldenFleece");
        ES2.Save(UseObjGoldenSlime, savePath + "UseObjGoldenSlime");
        ES2.Save(UseObjEasterIsland, savePath + "UseObjEasterIsland");
        ES2.Save(UseObjPyramid, savePath + "UseObjPyramid");
        ES2.Save(UseObjIceberg, savePath + "UseObjIceberg");
        ES2.Save(UseObjDragonBone, savePath + "UseObjDragonBone");
        ES2.Save(UseObjMonsterShrine, savePath + "UseObjMonsterShrine");
        ES2.Save(UseObjCombatShrine, savePath + "UseObjCombatShrine");
        ES2.Save(UseObjWaterShrine, savePath + "UseObjWaterShrine");
        ES2.Save(UseObjLightShrine, savePath + "UseObjLightShrine");

        ES2.Save(CraftItemCount, savePath + "CraftItemCount");

        ES2.Save(PurchasedDiamond, savePath + "PurchasedDiamond");

        ES2.Save(StartPlayTime, savePath + "StartPlayTime");

        ES2.Save(MusicOn, savePath + "MusicOn");

        ES2.Save(SoundOn, savePath + "SoundOn");

        ES2.Save(PushOn, savePath + "PushOn");

        ES2.Save(NextAdTime, savePath + "NextAdTime");

        ES2.Save(BuildingBonusTime, savePath + "BuildingBonusTime");
        ES2.Save(ReminderUnlockCharacter, savePath + "ReminderUnlockCharacter");
        ES2.Save(WatchAdsCount, savePath + "WatchAdsCount");
        ES2.Save(LastShowAnnouncementTime, savePath + "LastShowAnnouncementTime");
        ES2.Save(RoleCenterOn, savePath + "RoleCenterOn");
        ES2.Save(PassEndlessDifficult, savePath + "PassEndlessDifficult");
        ES2.Save(BestEndlessScore, savePath + "BestEndlessScore");
        ES2.Save(HeroCDTime, savePath + "HeroCDTime");
    }
    /// <summary>
    /// Restores state saved by SaveToFile and the individual setters. It appends to the item and
    /// order lists, so it relies on Awake having cleared them; a second call would duplicate
    /// entries.
    /// </summary>
    public void LoadFromFile()
    {
        // With no SaveVersion key this is treated as a fresh install: defaults are built, written
        // once in full, and loading stops.
        if (!ES2.Exists(savePath + "SaveVersion"))
        {
            InitSave();
            SaveToFile();
            return;
        }

        SaveVersion = ES2.Load<int>(savePath + "SaveVersion");

        // Read without an Exists check. It, the first three statue levels, the order lists, the
        // research fields and most learned lists are always written together by SaveToFile, so
        // they are present whenever SaveVersion is.
        GamePackageCapacity = ES2.Load<int>(savePath + "GamePackageCapacity");

        if (ES2.Exists(savePath + "TotalCoins"))
        {
            TotalCoins = ES2.Load<int>(savePath + "TotalCoins");
        }

        if (ES2.Exists(savePath + "TotalDiamonds"))
        {
            TotalDiamonds = ES2.Load<int>(savePath + "TotalDiamonds");
        }

        if (ES2.Exists(savePath + "TotalWood"))
        {
            TotalWood = ES2.Load<int>(savePath + "TotalWood");
        }

        if (ES2.Exists(savePath + "TotalMetal"))
        {
            TotalMetal = ES2.Load<int>(savePath + "TotalMetal");
        }

        if (ES2.Exists(savePath + "TotalSilk"))
        {
            TotalSilk = ES2.Load<int>(savePath + "TotalSilk");
        }

        if (ES2.Exists(savePath + "TotalFood"))
        {
            TotalFood = ES2.Load<int>(savePath + "TotalFood");
        }

        if (ES2.Exists(savePath + "TotalGem"))
        {
            TotalGem = ES2.Load<int>(savePath + "TotalGem");
        }

        if (ES2.Exists(savePath + "QuestCDPer"))
        {
            QuestCDPer = ES2.Load<float>(savePath + "QuestCDPer");
        }

        if (ES2.Exists(savePath + "CoinMultiple"))
        {
            CoinMultiple = ES2.Load<int>(savePath + "CoinMultiple");
        }

        if (ES2.Exists(savePath + "StartResource"))
        {
            StartResource = ES2.Load<int>(savePath + "StartResource");
        }

        if (ES2.Exists(savePath + "LastDailyGiftDate"))
        {
            LastDailyGiftDate = ES2.Load<DateTime>(savePath + "LastDailyGiftDate");
        }
        if (ES2.Exists(savePath + "LastDailyPetGiftDate"))
        {
            LastDailyPetGiftDate = ES2.Load<DateTime>(savePath + "LastDailyPetGiftDate");
        }

        // The daily ad counter is loaded only together with its date, since GetDailyWatchAds
        // resets it whenever the date is not today.
        if (ES2.Exists(savePath + "LastWatchAdsDate"))
        {
            LastWatchAdsDate = ES2.Load<DateTime>(savePath + "LastWatchAdsDate");

            TodayWatchAdsTimes = ES2.Load<int>(savePath + "TodayWatchAdsTimes");
        }

        StatueAtkLevel = ES2.Load<int>(savePath + "StatueAtkLevel");
        StatueDefLevel = ES2.Load<int>(savePath + "StatueDefLevel");
        StatueHpLevel = ES2.Load<int>(savePath + "StatueHpLevel");
        // Elemental statue levels are written only by AddStatue*Level, so each is guarded and
        // stays 0 until first raised.
        if (ES2.Exists(savePath + "StatueFireLevel")) StatueFireLevel = ES2.Load<int>(savePath + "StatueFireLevel");
        if (ES2.Exists(savePath + "StatueWaterLevel")) StatueWaterLevel = ES2.Load<int>(savePath + "StatueWaterLevel");
        if (ES2.Exists(savePath + "StatueEarthLevel")) StatueEarthLevel = ES2.Load<int>(savePath + "StatueEarthLevel");
        if (ES2.Exists(savePath + "StatueWindLevel")) StatueWindLevel = ES2.Load<int>(savePath + "StatueWindLevel");

        // Rebuilds each product item from its indexed name and per-level count array, in the order
        // they were saved.
        int listCount = ES2.Load<int>(savePath + "ProductItemListCount");
        for (int i = 0; i < listCount; i++)
        {
            string tmpName = ES2.Load<string>(savePath + "ProductItemListName" + i);
            int[] tmpNum = ES2.LoadArray<int>(savePath + "ProductItemListLvNum" + i);

            ProductItemList.Add(new ProductItem(tmpName, tmpNum));
        }

        listCount = ES2.Load<int>(savePath + "BlacksmithOrderItemListCount");
        for (int i = 0; i < listCount; i++)
        {
            string tmpName = ES2.Load<string>(savePath + "BlacksmithOrderItemListName" + i);
            int tmpIndex = ES2.Load<int>(savePath + "BlacksmithOrderItemListIndex" + i);
            DateTime tmpDT = ES2.Load<DateTime>(savePath + "BlacksmithOrderItemListDateTime" + i);

            BlacksmithOrderItemList.Add(new OrderingItem(tmpName, tmpIndex, tmpDT));
        }

        listCount = ES2.Load<int>(savePath + "CarpenterOrderItemListCount");
        for (int i = 0; i < listCount; i++)
        {
            string tmpName = ES2.Load<string>(savePath + "CarpenterOrderItemListName" + i);
            int tmpIndex = ES2.Load<int>(savePath + "CarpenterOrderItemListIndex" + i);
            DateTime tmpDT = ES2.Load<DateTime>(savePath + "CarpenterOrderItemListDateTime" + i);

            CarpenterOrderItemList.Add(new OrderingItem(tmpName, tmpIndex, tmpDT));
        }

        listCount = ES2.Load<int>(savePath + "TailorOrderItemListCount");
        for (int i = 0; i < listCount; i++)
        {
            string tmpName = ES2.Load<string>(savePath + "TailorOrderItemListName" + i);
            int tmpIndex = ES2.Load<int>(savePath + "TailorOrderItemListIndex" + i);
            DateTime tmpDT = ES2.Load<DateTime>(savePath + "TailorOrderItemListDateTime" + i);

            TailorOrderItemList.Add(new OrderingItem(tmpName, tmpIndex, tmpDT));
        }

        listCount = ES2.Load<int>(savePath + "CookOrderItemListCount");
        for (int i = 0; i < listCount; i++)
        {
            string tmpName = ES2.Load<string>(savePath + "CookOrderItemListName" + i);
            int tmpIndex = ES2.Load<int>(savePath + "CookOrderItemListIndex" + i);
            DateTime tmpDT = ES2.Load<DateTime>(savePath + "CookOrderItemListDateTime" + i);

            CookOrderItemList.Add(new OrderingItem(tmpName, tmpIndex, tmpDT));
        }

        listCount = ES2.Load<int>(savePath + "AlchemyOrderItemListCount");
        for (int i = 0; i < listCount; i++)
        {
            string tmpName = ES2.Load<string>(savePath + "AlchemyOrderItemListName" + i);
            int tmpIndex = ES2.Load<int>(savePath + "AlchemyOrderItemListIndex" + i);
            DateTime tmpDT = ES2.Load<DateTime>(savePath + "AlchemyOrderItemListDateTime" + i);

            AlchemyOrderItemList.Add(new OrderingItem(tmpName, tmpIndex, tmpDT));
        }

        RecipeOrderNumDict = ES2.LoadDictionary<string, int>(savePath + "RecipeOrderNumDict");

        LearnedHome = ES2.LoadList<string>(savePath + "LearnedHome");
        LearnedBlackSmith = ES2.LoadList<string>(savePath + "LearnedBlackSmith");
        LearnedCarpenter = ES2.LoadList<string>(savePath + "LearnedCarpenter");
        LearnedTailor = ES2.LoadList<string>(savePath + "LearnedTailor");
        LearnedCook = ES2.LoadList<string>(savePath + "LearnedCook");
        LearnedAlchemy = ES2.LoadList<string>(savePath + "LearnedAlchemy");
        FinishQuest = ES2.LoadList<string>(savePath + "FinishQuest");
        LearnedRecipe = ES2.LoadList<string>(savePath + "LearnedRecipe");
        LearnedRecipeStar = ES2.LoadDictionary<string, int>(savePath + "LearnedRecipeStar");
        TownBuildingLevel = ES2.LoadDictionary<string, int>(savePath + "TownBuildingLevel");
        if (ES2.Exists(savePath + "CharacterLevel"))
        {
            CharacterLevel = ES2.LoadDictionary<string, int>(savePath + "CharacterLevel");
        }

        HomeCurrentResearch = ES2.Load<string>(savePath + "HomeCurrentResearch");
        BlackSmithCurrentResearch = ES2.Load<string>(savePath + "BlackSmithCurrentResearch");
        CarpenterCurrentResearch = ES2.Load<string>(savePath + "CarpenterCurrentResearch");
        TailorCurrentResearch = ES2.Load<string>(savePath + "TailorCurrentResearch");
        CookCurrentResearch = ES2.Load<string>(savePath + "CookCurrentResearch");
        AlchemyCurrentResearch = ES2.Load<string>(savePath + "AlchemyCurrentResearch");
        HomeResearchEndTime = ES2.Load<DateTime>(savePath + "HomeResearchEndTime");
        BlackSmithResearchEndTime = ES2.Load<DateTime>(savePath + "BlackSmithResearchEndTime");
        CarpenterResearchEndTime = ES2.Load<DateTime>(savePath + "CarpenterResearchEndTime");
        TailorResearchEndTime = ES2.Load<DateTime>(savePath + "TailorResearchEndTime");
        CookResearchEndTime = ES2.Load<DateTime>(savePath + "CookResearchEndTime");
        AlchemyResearchEndTime = ES2.Load<DateTime>(savePath + "AlchemyResearchEndTime");

        if (ES2.Exists(savePath + "CurrentSelectCharacter"))
        {
            CurrentSelectCharacter = ES2.Load<string>(savePath + "CurrentSelectCharacter");
        }

        // Replaces the list that InitSave or Awake left behind with the stored one.
        if (ES2.Exists(savePath + "UnlockCharacter"))
        {
            UnlockCharacter.Clear();
            UnlockCharacter = ES2.LoadList<string>(savePath + "UnlockCharacter");
        }

        if (ES2.Exists(savePath + EnumNewSaveFile.TempUnlockCharacter.ToString()))
        {
            _tempUnlockCharacter.Clear();
            _tempUnlockCharacter = ES2.LoadList<string>(savePath + EnumNewSaveFile.TempUnlockCharacter.ToString());
        }

        // Once MissionKey0 exists, all four keys and refresh times are read, so every slot is
        // expected to have been saved through SetMission.
        if (ES2.Exists(savePath + "MissionKey0"))
        {
            MissionKey[0] = ES2.Load<string>(savePath + "MissionKey0");
            MissionKey[1] = ES2.Load<string>(savePath + "MissionKey1");
            MissionKey[2] = ES2.Load<string>(savePath + "MissionKey2");
            MissionKey[3] = ES2.Load<string>(savePath + "MissionKey3");

            MissionRefreshTime[0] = ES2.Load<DateTime>(savePath + "MissionRefreshTime0");
            MissionRefreshTime[1] = ES2.Load<DateTime>(savePath + "MissionRefreshTime1");
            MissionRefreshTime[2] = ES2.Load<DateTime>(savePath + "MissionRefreshTime2");
            MissionRefreshTime[3] = ES2.Load<DateTime>(savePath + "MissionRefreshTime3");
        }

        if (ES2.Exists(savePath + "PurchasedShopItem"))
        {
            PurchasedShopItem = ES2.LoadList<string>(savePath + "PurchasedShopItem");
        }

        if (ES2.Exists(savePath + "FinishTutorialStep"))
        {
            FinishTutorialStep = ES2.LoadList<string>(savePath + "FinishTutorialStep");
        }

        // Explicitly false when missing, because the free-player rates below branch on it.
        if (ES2.Exists(savePath + "HavePurchaseIAP"))
        {
            HavePurchaseIAP = ES2.Load<bool>(savePath + "HavePurchaseIAP");
        }
        else
        {
            HavePurchaseIAP = false;
        }

        if (ES2.Exists(savePath + "TodayChangeFreePlayerDate"))
        {
            TodayChangeFreePlayerDate = ES2.Load<DateTime>(savePath + "TodayChangeFreePlayerDate");
        }
        if (ES2.Exists(savePath + "TryBuyChangeFreePlayerDate"))
        {
            TryBuyChangeFreePlayerDate = ES2.Load<DateTime>(savePath + "TryBuyChangeFreePlayerDate");
        }
        if (ES2.Exists(savePath + "CostFreePlayerDate"))
        {
            CostFreePlayerDate = ES2.Load<DateTime>(savePath + "CostFreePlayerDate");
        }
        if (ES2.Exists(savePath + "OpenShopChangeFreePlayerDate"))
        {
            OpenShopChangeFreePlayerDate = ES2.Load<DateTime>(savePath + "OpenShopChangeFreePlayerDate");
        }
        // Offer data is written by SetNextOffer. If the saved next date is today or earlier, a new
        // window is rolled at once with no extra offset.
        if (ES2.Exists(savePath + "LastOfferDate"))
        {
            LastOfferDate = ES2.Load<DateTime>(savePath + "LastOfferDate");
            LastOfferIndex = ES2.Load<int>(savePath + "LastOfferIndex");
            NextOfferDate = ES2.Load<DateTime>(savePath + "NextOfferDate");

            if (NextOfferDate <= DateTime.Now.Date)
            {
                SetNextOffer(0);
            }
        }

        // A stored score gets its once-a-day rise applied during load. A missing score gets 50 in
        // memory only, which is saved on its first change.
        if (ES2.Exists(savePath + "IsFreePlayerPercent"))
        {
            IsFreePlayerPercent = ES2.Load<int>(savePath + "IsFreePlayerPercent");
            TodayChangeFreePlayer();
        }
        else
        {
            IsFreePlayerPercent = 50;
        }

        if (ES2.Exists(savePath + "UnlockedAchievement"))
        {
            UnlockedAchievement.Clear();
            UnlockedAchievement = ES2.LoadList<string>(savePath + "UnlockedAchievement");
        }

        if (ES2.Exists(savePath + "RewardedAchievement"))
        {
            RewardedAchievement.Clear();
            RewardedAchievement = ES2.LoadList<string>(savePath + "RewardedAchievement");
        }

        if (ES2.Exists(savePath + "PassSideQuestCount"))
        {
            PassSideQuestCount = ES2.Load<int>(savePath + "PassSideQuestCount");
        }

        if (ES2.Exists(savePath + "HuntInTileGrass"))
        {
            HuntInTileGrass = ES2.Load<int>(savePath + "HuntInTileGrass");
        }

        if (ES2.Exists(savePath + "HuntInTileDesert"))
        {
            HuntInTileDesert = ES2.Load<int>(savePath + "HuntInTileDesert");
        }

        if (ES2.Exists(savePath + "HuntInTileIceland"))
        {
            HuntInTileIceland = ES2.Load<int>(savePath + "HuntInTileIceland");
        }

        if (ES2.Exists(savePath + "HuntInTileDungeon"))
        {
            HuntInTileDungeon = ES2.Load<int>(savePath + "HuntInTileDungeon");
        }

        if (ES2.Exists(savePath + "LevelResourceCoin"))
        {
            LevelResourceCoin = ES2.Load<int>(savePath + "LevelResourceCoin");
        }

        if (ES2.Exists(savePath + "LevelResourceGem"))
        {
            LevelResourceGem = ES2.Load<int>(savePath + "LevelResourceGem");
        }

        if (ES2.Exists(savePath + "LevelResourceMetal"))
        {
            LevelResourceMetal = ES2.Load<int>(savePath + "LevelResourceMetal");
        }

        if (ES2.Exists(savePath + "LevelResourceSilk"))
        {
            LevelResourceSilk = ES2.Load<int>(savePath + "LevelResourceSilk");
        }

        if (ES2.Exists(savePath + "LevelResourceWood"))
        {
            LevelResourceWood = ES2.Load<int>(savePath + "LevelResourceWood");
        }

        if (ES2.Exists(savePath + "UseObjGoldenGoose"))
        {
            UseObjGoldenGoose = ES2.Load<int>(savePath + "UseObjGoldenGoose");
        }

        if (ES2.Exists(savePath + "UseObjGoldenBeetle"))
        {
            UseObjGoldenBeetle = ES2.Load<int>(savePath + "UseObjGoldenBeetle");
        }

        if (ES2.Exists(savePath + "UseObjGoldenFleece"))
        {
            UseObjGoldenFleece = ES2.Load<int>(savePath + "UseObjGoldenFleece");
        }

        if (ES2.Exists(savePath + "UseObjGoldenSlime"))
        {
            UseObjGoldenSlime = ES2.Load<int>(savePath + "UseObjGoldenSlime");
        }

        if (ES2.Exists(savePath + "UseObjEasterIsland"))
        {
            UseObjEasterIsland = ES2.Load<int>(savePath + "UseObjEasterIsland");
        }

        if (ES2.Exists(savePath + "UseObjPyramid"))
        {
            UseObjPyramid = ES2.Load<int>(savePath + "UseObjPyramid");
        }

        if (ES2.Exists(savePath + "UseObjIceberg"))
        {
            UseObjIceberg = ES2.Load<int>(savePath + "UseObjIceberg");
        }

        if (ES2.Exists(savePath + "UseObjDragonBone"))
        {
            UseObjDragonBone = ES2.Load<int>(savePath + "UseObjDragonBone");
        }

        if (ES2.Exists(savePath + "UseObjMonsterShrine"))
        {
            UseObjMonsterShrine = ES2.Load<int>(savePath + "UseObjMonsterShrine");
        }

        if (ES2.Exists(savePath + "UseObjCombatShrine"))
        {
            UseObjCombatShrine = ES2.Load<int>(savePath + "UseObjCombatShrine");
        }

        if (ES2.Exists(savePath + "UseObjWaterShrine"))
        {
            UseObjWaterShrine = ES2.Load<int>(savePath + "UseObjWaterShrine");
        }

        if (ES2.Exists(savePath + "UseObjLightShrine"))
        {
            UseObjLightShrine = ES2.Load<int>(savePath + "UseObjLightShrine");
        }

        if (ES2.Exists(savePath + "CraftItemCount"))
        {
            CraftItemCount = ES2.Load<int>(savePath + "CraftItemCount");
        }

        if (ES2.Exists(savePath + "PurchasedDiamond"))
        {
            PurchasedDiamond = ES2.Load<int>(savePath + "PurchasedDiamond");
        }

        if (ES2.Exists(savePath + "StartPlayTime"))
        {
            StartPlayTime = ES2.Load<DateTime>(savePath + "StartPlayTime");
        }

        // Restoring the music flag also applies it to the global volume, as SwitchMusic does.
        if (ES2.Exists(savePath + "MusicOn"))
        {
            MusicOn = ES2.Load<bool>(savePath + "MusicOn");

            SoundManager.globalMusicVolume = MusicOn ? 1 : 0;
        }

        if (ES2.Exists(savePath + "SoundOn"))
        {
            SoundOn = ES2.Load<bool>(savePath + "SoundOn");
        }

        if (ES2.Exists(savePath + "PushOn"))
        {
            PushOn = ES2.Load<bool>(savePath + "PushOn");
        }

        if (ES2.Exists(savePath + "NextAdTime"))
        {
            NextAdTime = ES2.Load<DateTime>(savePath + "NextAdTime");
        }

        if (ES2.Exists(savePath + "BuildingBonusTime"))
        {
            BuildingBonusTime = ES2.LoadDictionary<string, DateTime>(savePath + "BuildingBonusTime");
        }

        // When no reminder list exists, every already unlocked character is copied in and saved
        // straight away, so HaveReminderUnlockCharacter returns true for them from then on.
        if (ES2.Exists(savePath + "ReminderUnlockCharacter"))
        {
            ReminderUnlockCharacter.Clear();
            ReminderUnlockCharacter = ES2.LoadList<string>(savePath + "ReminderUnlockCharacter");
        }
        else
        {
            for (var i = 0; i < UnlockCharacter.Count; i++)
            {
                ReminderUnlockCharacter.Add(UnlockCharacter[i]);
            }
            ES2.Save(ReminderUnlockCharacter, savePath + "ReminderUnlockCharacter");
        }

        if (ES2.Exists(savePath + "WatchAdsCount"))
        {
            WatchAdsCount = ES2.Load<int>(savePath + "WatchAdsCount");
        }

        if (ES2.Exists(savePath + "LastShowAnnouncementTime"))
        {
            LastShowAnnouncementTime = ES2.Load<DateTime>(savePath + "LastShowAnnouncementTime");
        }

        if (ES2.Exists(savePath + "RoleCenterOn"))
        {
            RoleCenterOn = ES2.Load<bool>(savePath + "RoleCenterOn");
        }

        if (ES2.Exists(savePath + "PassEndlessDifficult"))
        {
            PassEndlessDifficult = ES2.Load<int>(savePath + "PassEndlessDifficult");
        }

        if (ES2.Exists(savePath + "BestEndlessScore"))
        {
            BestEndlessScore = ES2.Load<int>(savePath + "BestEndlessScore");
        }

        if (ES2.Exists(savePath + "HeroCDTime"))
        {
            HeroCDTime = ES2.LoadDictionary<string, System.DateTime>(savePath + "HeroCDTime");
        }

        // Endless-run selections are written by SaveInGameData into the same file; when present
        // they are put back into GameManager's static fields at start-up.
        if (ES2.Exists(savePath + "EndlessChooseHero"))
        {
            GameManager.EndlessChooseHero = ES2.Load<string>(savePath + "EndlessChooseHero");
        }

        // The difficulty key gates all four endless stat bonuses, which SaveInGameData always
        // writes together with it.
        if (ES2.Exists(savePath + "CurrentEndlessDifficult"))
        {
            GameManager.CurrentEndlessDifficult = ES2.Load<int>(savePath + "CurrentEndlessDifficult");
            GameManager.EndlessAddAtk = ES2.Load<int>(savePath + "EndlessAddAtk");
            GameManager.EndlessAddDef = ES2.Load<int>(savePath + "EndlessAddDef");
            GameManager.EndlessAddHp = ES2.Load<int>(savePath + "EndlessAddHp");
            GameManager.EndlessAddMDef = ES2.Load<int>(savePath + "EndlessAddMDef");
        }
    }

    /// <summary>
    /// Each counter method below adds to its field and saves only that key, so the counter is kept
    /// even if SaveToFile never runs.
    /// </summary>
    public void AddHuntInTileGrass()
    {
        HuntInTileGrass++;

        ES2.Save(HuntInTileGrass, savePath + "HuntInTileGrass");
    }

    public void AddHuntInTileDesert()
    {
        HuntInTileDesert++;

        ES2.Save(HuntInTileDesert, savePath + "HuntInTileDesert");
    }

    public void AddHuntInTileIceland()
    {
        HuntInTileIceland++;

        ES2.Save(HuntInTileIceland, savePath + "HuntInTileIceland");
    }

    public void AddHuntInTileDungeon()
    {
        HuntInTileDungeon++;

        ES2.Save(HuntInTileDungeon, savePath + "HuntInTileDungeon");
    }

    /// <summary>
    /// Adds num as given, with no clamp; a negative num lowers the total.
    /// </summary>
    public void AddLevelResourceCoin(int num)
    {
        LevelResourceCoin += num;

        ES2.Save(LevelResourceCoin, savePath + "LevelResourceCoin");
    }

    public void AddLevelResourceGem(int num)
    {
        LevelResourceGem += num;

        ES2.Save(LevelResourceGem, savePath + "LevelResourceGem");
    }

    public void AddLevelResourceMetal(int num)
    {
        LevelResourceMetal += num;

        ES2.Save(LevelResourceMetal, savePath + "LevelResourceMetal");
    }

    public void AddLevelResourceSilk(int num)
    {
        LevelResourceSilk += num;

        ES2.Save(LevelResourceSilk, savePath + "LevelResourceSilk");
    }

    public void AddLevelResourceWood(int num)
    {
        LevelResourceWood += num;

        ES2.Save(LevelResourceWood, savePath + "LevelResourceWood");
    }

    /// <summary>
    /// Maps a placed object's name to its counter. Matching is exact and case-sensitive, and any
    /// name not listed is ignored without saving.
    /// </summary>
    public void AddUseObj(string name)
    {
        if (name == "Golden_Goose")
        {
            AddUseObjGoldenGoose();
        }
        else if (name == "Golden_Beetle")
        {
            AddUseObjGoldenBeetle();
        }
        else if (name == "Golden_Fleece")
        {
            AddUseObjGoldenFleece();
        }
        else if (name == "Golden_Slime")
        {
            AddUseObjGoldenSlime();
        }
        else if (name == "Statues_Of_Easter_Island")
        {
            AddUseObjEasterIsland();
        }
        else if (name == "Pyramid")
        {
            AddUseObjPyramid();
        }
        else if (name == "Iceberg")
        {
            AddUseObjIceberg();
        }
        else if (name == "Dragon_Bone")
        {
            AddUseObjDragonBone();
        }
        else if (name == "MonsterShrine")
        {
            AddUseObjMonsterShrine();
        }
        else if (name == "CombatShrine")
        {
            AddUseObjCombatShrine();
        }
        else if (name == "WaterShrine")
        {
            AddUseObjWaterShrine();
        }
        else if (name == "LightShrine")
        {
            AddUseObjLightShrine();
        }
    }

    public void AddUseObjGoldenGoose()
    {
        UseObjGoldenGoose++;

        ES2.Save(UseObjGoldenGoose, savePath + "UseObjGoldenGoose");
    }

    public void AddUseObjGoldenBeetle()
    {
        UseObjGoldenBeetle++;

        ES2.Save(UseObjGoldenBeetle, savePath + "UseObjGoldenBeetle");
    }

    public void AddUseObjGoldenFleece()
    {
        UseObjGoldenFleece++;

        ES2.Save(UseObjGoldenFleece, savePath + "UseObjGoldenFleece");
    }

    public void AddUseObjGoldenSlime()
    {
        UseObjGoldenSlime++;

        ES2.Save(UseObjGoldenSlime, savePath + "UseObjGoldenSlime");
    }

    public void AddUseObjEasterIsland()
    {
        UseObjEasterIsland++;

        ES2.Save(UseObjEasterIsland, savePath + "UseObjEasterIsland");
    }

    public void AddUseObjPyramid()
    {
        UseObjPyramid++;

        ES2.Save(UseObjPyramid, savePath + "UseObjPyramid");
    }

    public void AddUseObjIceberg()
    {
        UseObjIceberg++;

        ES2.Save(UseObjIceberg, savePath + "UseObjIceberg");
    }

    public void AddUseObjDragonBone()
    {
        UseObjDragonBone++;

        ES2.Save(UseObjDragonBone, savePath + "UseObjDragonBone");
    }

    public void AddUseObjMonsterShrine()
    {
        UseObjMonsterShrine++;

        ES2.Save(UseObjMonsterShrine, savePath + "UseObjMonsterShrine");
    }

    public void AddUseObjCombatShrine()
    {
        UseObjCombatShrine++;

        ES2.Save(UseObjCombatShrine, savePath + "UseObjCombatShrine");
    }

    public void AddUseObjWaterShrine()
    {
        UseObjWaterShrine++;

        ES2.Save(UseObjWaterShrine, savePath + "UseObjWaterShrine");
    }

    public void AddUseObjLightShrine()
    {
        UseObjLightShrine++;

        ES2.Save(UseObjLightShrine, savePath + "UseObjLightShrine");
    }

    public void AddCraftItem()
    {
        CraftItemCount++;

        ES2.Save(CraftItemCount, savePath + "CraftItemCount");
    }

    public void AddPurchasedDiamond(int num)
    {
        PurchasedDiamond += num;

        ES2.Save(PurchasedDiamond, savePath + "PurchasedDiamond");
    }

    public void AddTotalWatchAds()
    {
        WatchAdsCount++;

        ES2.Save(WatchAdsCount, savePath + "WatchAdsCount");
    }

    /// <summary>
    /// An unknown hero returns the current time, which means no wait is pending.
    /// </summary>
    public DateTime GetHeroWaitTime(string key)
    {
        if (HeroCDTime.ContainsKey(key))
        {
            DateTime cdTime;
            HeroCDTime.TryGetValue(key, out cdTime);
            return cdTime;
        }
        return DateTime.Now;
    }
    /// <summary>
    /// Upserts the hero's cooldown end as now plus minutes and saves the whole dictionary.
    /// </summary>
    public void StartEndlessLevel(string key, int minutes)
    {

        if (HeroCDTime.ContainsKey(key))
        {
            HeroCDTime.Remove(key);
        }

        HeroCDTime.Add(key, System.DateTime.Now.AddMinutes(minutes));

        ES2.Save(HeroCDTime, savePath + "HeroCDTime");


    }

    /// <summary>
    /// Stores the new value only when it beats the saved best; equal or lower values change
    /// nothing.
    /// </summary>
    public void SavePassEndlessDifficult(int difficult)
    {
        if (difficult > PassEndlessDifficult)
        {
            PassEndlessDifficult = difficult;

            ES2.Save(PassEndlessDifficult, savePath + "PassEndlessDifficult");
        }
    }

    public void SaveBestEndlessScore(int score)
    {
        if (score > BestEndlessScore)
        {
            BestEndlessScore = score;

            ES2.Save(BestEndlessScore, savePath + "BestEndlessScore");
        }
    }

    /// <summary>
    /// Adds a name once and saves the list; a repeated name returns before saving.
    /// </summary>
    public void AddUnlockedAchievement(string name)
    {
        if (HaveUnlockedAchievement(name))
        {
            return;
        }

        UnlockedAchievement.Add(name);

        ES2.Save(UnlockedAchievement, savePath + "UnlockedAchievement");
    }

    public bool HaveUnlockedAchievement(string name)
    {
        for (int i = 0; i < UnlockedAchievement.Count; i++)
        {
            if (UnlockedAchievement[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public void AddRewardedAchievement(string name)
    {
        if (HaveRewardedAchievement(name))
        {
            return;
        }

        RewardedAchievement.Add(name);

        ES2.Save(RewardedAchievement, savePath + "RewardedAchievement");
    }

    public bool HaveRewardedAchievement(string name)
    {
        for (int i = 0; i < RewardedAchievement.Count; i++)
        {
            if (RewardedAchievement[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// True if any achievement table row is unlocked and not yet rewarded, and has either no
    /// prerequisite (UnlockBy empty) or a prerequisite that has been rewarded. For example, B
    /// unlocked with UnlockBy A counts only after A is rewarded.
    /// </summary>
    public bool HaveCanClaimAchievement()
    {
        for (int i = 0; i < DataManager.Instance.AchievementListCount; i++)
        {
            AchievementInfo ai = DataManager.Instance.GetData<AchievementInfo>(i);

            if (!HaveRewardedAchievement(ai.key) && HaveUnlockedAchievement(ai.key))
            {
                if (ai.UnlockBy == string.Empty || HaveRewardedAchievement(ai.UnlockBy))
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void AddPackageCapacity(int num)
    {
        GamePackageCapacity += num;

        ES2.Save(GamePackageCapacity, savePath + "GamePackageCapacity");
    }

    public void SaveSelectCharacter(string key)
    {
        CurrentSelectCharacter = key;

        ES2.Save(CurrentSelectCharacter, savePath + "CurrentSelectCharacter");
    }

    /// <summary>
    /// Duplicate names are logged and skipped, so the list holds each character at most once.
    /// </summary>
    public void AddUnlockCharacter(string name)
    {
        if (HaveUnlockCharacter(name))
        {
            Log.Debug("Have unlock: " + name);
            return;
        }

        UnlockCharacter.Add(name);

        ES2.Save(UnlockCharacter, savePath + "UnlockCharacter");
    }

    public bool HaveUnlockCharacter(string name)
    {
        for (int i = 0; i < UnlockCharacter.Count; i++)
        {
            if (UnlockCharacter[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public int TempUnlockCharacterCount
    {
        get
        {
            return _tempUnlockCharacter.Count;
        }
    }

    public bool HaveTempUnlockCharacter(string cName)
    {
        for (int i = 0; i < _tempUnlockCharacter.Count; ++i)
        {
            if (_tempUnlockCharacter[i] == cName)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns the minutes elapsed since the character's temporary unlock was recorded. With no
    /// stored time it uses midnight ten days ago, giving at least 14400 minutes.
    /// </summary>
    public float GetTempUnlockCharacterTime(string cName)
    {
        DateTime now = DateTime.Now;

        DateTime lastTime = DateTime.Now;

        string key = savePath + EnumNewSaveFile.TempUnlockCharacterTime + cName;
        if (ES2.Exists(key))
        {
            lastTime = ES2.Load<DateTime>(key);
        }
        else
        {
            // Turning the date into a short date string and parsing it back drops the time of day,
            // leaving midnight of that day.
            string date = now.AddDays(-10).ToShortDateString();
            lastTime = DateTime.Parse(date);
        }

        float time = (float)(now - lastTime).TotalMinutes;
        return time;
    }

    void SaveTempUnlockCharacterTime(string cName)
    {
        DateTime now = DateTime.Now;

        string key = savePath + EnumNewSaveFile.TempUnlockCharacterTime + cName;
        ES2.Save(now, key);
    }

    /// <summary>
    /// Records the unlock time before adding the name, and only on the first add, so the elapsed
    /// time counts from the first unlock.
    /// </summary>
    public void AddTempUnlockCharacter(string cName)
    {
        if (HaveTempUnlockCharacter(cName))
        {
            return;
        }

        SaveTempUnlockCharacterTime(cName);

        _tempUnlockCharacter.Add(cName);
        ES2.Save(_tempUnlockCharacter, savePath + EnumNewSaveFile.TempUnlockCharacter);
    }

    /// <summary>
    /// Removes every temporary character, but compares only the first one with the current
    /// selection. If that character is selected, the selection falls back to "shepherd" and the
    /// town character and HUD are refreshed.
    /// </summary>
    public void DeleteTempUnlockCharacter()
    {
        string cName = null;
        if (_tempUnlockCharacter.Count > 0)
        {
            cName = _tempUnlockCharacter[0];
        }

        _tempUnlockCharacter.Clear();
        ES2.Save(_tempUnlockCharacter, savePath + EnumNewSaveFile.TempUnlockCharacter);

        if (CurrentSelectCharacter == cName)
        {
            SaveSelectCharacter("shepherd");

            GameTown.Instance.UpdateCharacter();
            GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        }
    }

    public void AddReminderUnlockCharacter(string name)
    {
        if (HaveReminderUnlockCharacter(name))
        {
            return;
        }

        ReminderUnlockCharacter.Add(name);

        ES2.Save(ReminderUnlockCharacter, savePath + "ReminderUnlockCharacter");
    }

    public bool HaveReminderUnlockCharacter(string name)
    {
        for (int i = 0; i < ReminderUnlockCharacter.Count; i++)
        {
            if (ReminderUnlockCharacter[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Highest "building_level" parameter among home research the player has learned. Rows flagged
    /// Learned in the table are not counted here, unlike GetHomeStorage; with none learned the
    /// level is 0.
    /// </summary>
    public int GetHomeBuildingLevel()
    {
        int level = 0;

        for (int i = 0; i < DataManager.Instance.HomeListCount; i++)
        {
            ResearchHomeInfo rh = DataManager.Instance.GetData<ResearchHomeInfo>(i);

            if (rh.ResearchType == "building_level" && HaveLearnedHome(rh.key))
            {
                int tmpLevel = int.Parse(rh.ReseachPara);
                if (tmpLevel > level)
                {
                    level = tmpLevel;
                }
            }
        }

        return level;
    }

    /// <summary>
    /// Largest ReseachPara among rows of the given type that are learned or flagged Learned in the
    /// table. For example, rows 100 (flagged) and 250 (learned) give 250; with no match the cap is
    /// 0.
    /// </summary>
    public int GetHomeStorage(string type)
    {
        int cap = 0;

        for (int i = 0; i < DataManager.Instance.HomeListCount; i++)
        {
            ResearchHomeInfo rh = DataManager.Instance.GetData<ResearchHomeInfo>(i);

            if (rh.ResearchType == type)
            {
                if (HaveLearnedHome(rh.key) || rh.Learned)
                {
                    int tmpLevel = int.Parse(rh.ReseachPara);
                    if (tmpLevel > cap)
                    {
                        cap = tmpLevel;
                    }
                }
            }
        }

        return cap;
    }

    public bool HaveLearnedHome(string name)
    {
        for (int i = 0; i < LearnedHome.Count; i++)
        {
            if (LearnedHome[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Upsert: the old level is removed before the new one is added, so the value is replaced and
    /// never summed.
    /// </summary>
    public void UpgradeCharacterLevel(string name, int level)
    {
        if (CharacterLevel.ContainsKey(name))
        {
            CharacterLevel.Remove(name);
        }

        CharacterLevel.Add(name, level);

        ES2.Save(CharacterLevel, savePath + "CharacterLevel");
    }

    public void UpgradeTownBuildingLevel(string name, int level)
    {
        if (TownBuildingLevel.ContainsKey(name))
        {
            TownBuildingLevel.Remove(name);
        }

        TownBuildingLevel.Add(name, level);

        ES2.Save(TownBuildingLevel, savePath + "TownBuildingLevel");
    }

    /// <summary>
    /// Missing names read as 0. The ContainsKey test before TryGetValue keeps the default of 0 for
    /// them.
    /// </summary>
    public int GetTownBuildingLevel(string name)
    {
        int level = 0;
        if (TownBuildingLevel.ContainsKey(name))
        {
            TownBuildingLevel.TryGetValue(name, out level);
        }
        return level;
    }

    public int GetCharacterLevel(string name)
    {
        int level = 0;
        if (CharacterLevel.ContainsKey(name))
        {
            CharacterLevel.TryGetValue(name, out level);
        }
        return level;
    }

    public void UpgradeLearnedRecipe(string name, int star)
    {
        if (LearnedRecipeStar.ContainsKey(name))
        {
            LearnedRecipeStar.Remove(name);
        }

        LearnedRecipeStar.Add(name, star);

        ES2.Save(LearnedRecipeStar, savePath + "LearnedRecipeStar");
    }

    /// <summary>
    /// Empty names and names already in the list are logged and ignored before anything is saved.
    /// </summary>
    public void AddLearnedRecipe(string name)
    {
        if (name == string.Empty)
        {
            Log.Debug("Recipe is null!");
            return;
        }

        if (HaveLearnedRecipe(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedRecipe.Add(name);

        ES2.Save(LearnedRecipe, savePath + "LearnedRecipe");
    }

    public bool HaveLearnedRecipe(string name)
    {
        for (int i = 0; i < LearnedRecipe.Count; i++)
        {
            if (LearnedRecipe[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public int GetResearchRecipeStar(string name)
    {
        int level = 0;
        if (LearnedRecipeStar.ContainsKey(name))
        {
            LearnedRecipeStar.TryGetValue(name, out level);
        }
        return level;
    }

    /// <summary>
    /// Seconds left on the home research, rounded toward zero. It turns negative once the end time
    /// has passed and is 0 when nothing is running.
    /// </summary>
    public int GetHomeResearchTime()
    {
        if(HomeCurrentResearch != string.Empty)
        {
            return (int) (HomeResearchEndTime - DateTime.Now).TotalSeconds;
        }

        return 0;
    }

    public bool IsHomeResearchComplete()
    {
        if (HomeCurrentResearch != string.Empty && GetHomeResearchTime() <= 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts a research that ends time seconds from now. It overwrites whatever research is
    /// current, and the key moves into LearnedHome only when AddHomeResearch runs later.
    /// </summary>
    public void LearnHomeResearch(string name, int time)
    {
        if (HaveLearnedHome(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        HomeCurrentResearch = name;
        HomeResearchEndTime = DateTime.Now.AddSeconds(time);

        ES2.Save(HomeCurrentResearch, savePath + "HomeCurrentResearch");
        ES2.Save(HomeResearchEndTime, savePath + "HomeResearchEndTime");
    }

    /// <summary>
    /// Finishes the current research: its key moves into LearnedHome and the current field is
    /// cleared. It does not check the end time; IsHomeResearchComplete does that.
    /// </summary>
    public void AddHomeResearch()
    {
        if (HomeCurrentResearch == string.Empty)
        {
            Log.Debug("Not Find research: " + name);
            return;
        }

        if (HaveLearnedHome(HomeCurrentResearch))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedHome.Add(HomeCurrentResearch);

        HomeCurrentResearch = string.Empty;

        ES2.Save(HomeCurrentResearch, savePath + "HomeCurrentResearch");
        ES2.Save(LearnedHome, savePath + "LearnedHome");
    }

    /// <summary>
    /// Walks the table in order and returns the first row that is neither flagged Learned nor in
    /// LearnedHome, or null when every row is done.
    /// </summary>
    public ResearchHomeInfo GetNextResearchHome()
    {
        for (int i = 0; i < DataManager.Instance.HomeListCount; i++)
        {
            ResearchHomeInfo rh = DataManager.Instance.GetData<ResearchHomeInfo>(i);

            if (rh.Learned)
            {
                continue;
            }

            if (!HaveLearnedHome(rh.key))
            {
                return rh;
            }
        }

        return null;
    }

    /// <summary>
    /// The research methods for each of the other buildings follow the home pattern: Learn sets the
    /// key and end time, Get*ResearchTime counts down in seconds, Is*ResearchComplete checks that a
    /// research is running with no time left, and Add moves the key into the learned list.
    /// </summary>
    public int GetBlackSmithResearchTime()
    {
        if(BlackSmithCurrentResearch != string.Empty)
        {
            return (int)(BlackSmithResearchEndTime - DateTime.Now).TotalSeconds;
        }

        return 0;
    }

    public bool IsBlackSmithResearchComplete()
    {
        if (BlackSmithCurrentResearch != string.Empty && GetBlackSmithResearchTime() <= 0)
        {
            return true;
        }

        return false;
    }

    public void LearnBlackSmithResearch(string name, int time)
    {
        if (HaveLearnedBlackSmith(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        BlackSmithCurrentResearch = name;
        BlackSmithResearchEndTime = DateTime.Now.AddSeconds(time);

        ES2.Save(BlackSmithCurrentResearch, savePath + "BlackSmithCurrentResearch");
        ES2.Save(BlackSmithResearchEndTime, savePath + "BlackSmithResearchEndTime");
    }

    public void AddBlackSmithResearch()
    {
        if (BlackSmithCurrentResearch == string.Empty)
        {
            Log.Debug("Not Find research: " + name);
            return;
        }

        if (HaveLearnedBlackSmith(BlackSmithCurrentResearch))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedBlackSmith.Add(BlackSmithCurrentResearch);

        BlackSmithCurrentResearch = string.Empty;

        ES2.Save(BlackSmithCurrentResearch, savePath + "BlackSmithCurrentResearch");
        ES2.Save(LearnedBlackSmith, savePath + "LearnedBlackSmith");
    }



    public int GetCarpenterResearchTime()
    {
        if (CarpenterCurrentResearch != string.Empty)
        {
            return (int)(CarpenterResearchEndTime - DateTime.Now).TotalSeconds;
        }

        return 0;
    }

    public bool IsCarpenterResearchComplete()
    {
        if (CarpenterCurrentResearch != string.Empty && GetCarpenterResearchTime() <= 0)
        {
            return true;
        }

        return false;
    }

    public void LearnCarpenterResearch(string name, int time)
    {
        if (HaveLearnedCarpenter(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        CarpenterCurrentResearch = name;
        CarpenterResearchEndTime = DateTime.Now.AddSeconds(time);

        ES2.Save(CarpenterCurrentResearch, savePath + "CarpenterCurrentResearch");
        ES2.Save(CarpenterResearchEndTime, savePath + "CarpenterResearchEndTime");
    }

    public void AddCarpenterResearch()
    {
        if (CarpenterCurrentResearch == string.Empty)
        {
            Log.Debug("Not Find research: " + name);
            return;
        }

        if (HaveLearnedCarpenter(CarpenterCurrentResearch))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedCarpenter.Add(CarpenterCurrentResearch);

        CarpenterCurrentResearch = string.Empty;

        ES2.Save(CarpenterCurrentResearch, savePath + "CarpenterCurrentResearch");
        ES2.Save(LearnedCarpenter, savePath + "LearnedCarpenter");
    }



    public int GetTailorResearchTime()
    {
        if (TailorCurrentResearch != string.Empty)
        {
            return (int)(TailorResearchEndTime - DateTime.Now).TotalSeconds;
        }

        return 0;
    }

    public bool IsTailorResearchComplete()
    {
        if (TailorCurrentResearch != string.Empty && GetTailorResearchTime() <= 0)
        {
            return true;
        }

        return false;
    }

    public void LearnTailorResearch(string name, int time)
    {
        if (HaveLearnedTailor(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        TailorCurrentResearch = name;
        TailorResearchEndTime = DateTime.Now.AddSeconds(time);

        ES2.Save(TailorCurrentResearch, savePath + "TailorCurrentResearch");
        ES2.Save(TailorResearchEndTime, savePath + "TailorResearchEndTime");
    }

    public void AddTailorResearch()
    {
        if (TailorCurrentResearch == string.Empty)
        {
            Log.Debug("Not Find research: " + name);
            return;
        }

        if (HaveLearnedTailor(TailorCurrentResearch))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedTailor.Add(TailorCurrentResearch);

        TailorCurrentResearch = string.Empty;

        ES2.Save(LearnedTailor, savePath + "LearnedTailor");
        ES2.Save(TailorCurrentResearch, savePath + "TailorCurrentResearch");
    }



    public int GetCookResearchTime()
    {
        if (CookCurrentResearch != string.Empty)
        {
            return (int)(CookResearchEndTime - DateTime.Now).TotalSeconds;
        }

        return 0;
    }

    public bool IsCookResearchComplete()
    {
        if (CookCurrentResearch != string.Empty && GetCookResearchTime() <= 0)
        {
            return true;
        }

        return false;
    }

    public void LearnCookResearch(string name, int time)
    {
        if (HaveLearnedCook(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        CookCurrentResearch = name;
        CookResearchEndTime = DateTime.Now.AddSeconds(time);

        ES2.Save(CookCurrentResearch, savePath + "CookCurrentResearch");
        ES2.Save(CookResearchEndTime, savePath + "CookResearchEndTime");
    }

    public void AddCookResearch()
    {
        if (CookCurrentResearch == string.Empty)
        {
            Log.Debug("Not Find research: " + name);
            return;
        }

        if (HaveLearnedCook(CookCurrentResearch))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedCook.Add(CookCurrentResearch);

        CookCurrentResearch = string.Empty;

        ES2.Save(LearnedCook, savePath + "LearnedCook");
        ES2.Save(CookCurrentResearch, savePath + "CookCurrentResearch");
    }



    public int GetAlchemyResearchTime()
    {
        if (AlchemyCurrentResearch != string.Empty)
        {
            return (int)(AlchemyResearchEndTime - DateTime.Now).TotalSeconds;
        }

        return 0;
    }

    public bool IsAlchemyResearchComplete()
    {
        if (AlchemyCurrentResearch != string.Empty && GetAlchemyResearchTime() <= 0)
        {
            return true;
        }

        return false;
    }

    public void LearnAlchemyResearch(string name, int time)
    {
        if (HaveLearnedAlchemy(name))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        AlchemyCurrentResearch = name;
        AlchemyResearchEndTime = DateTime.Now.AddSeconds(time);

        ES2.Save(AlchemyCurrentResearch, savePath + "AlchemyCurrentResearch");
        ES2.Save(AlchemyResearchEndTime, savePath + "AlchemyResearchEndTime");
    }

    public void AddAlchemyResearch()
    {
        if (AlchemyCurrentResearch == string.Empty)
        {
            Log.Debug("Not Find research: " + name);
            return;
        }

        if (HaveLearnedAlchemy(AlchemyCurrentResearch))
        {
            Log.Debug("Have learned: " + name);
            return;
        }

        LearnedAlchemy.Add(AlchemyCurrentResearch);

        AlchemyCurrentResearch = string.Empty;

        ES2.Save(LearnedAlchemy, savePath + "LearnedAlchemy");
        ES2.Save(AlchemyCurrentResearch, savePath + "AlchemyCurrentResearch");
    }



    public bool HaveLearnedBlackSmith(string name)
    {
        for (int i = 0; i < LearnedBlackSmith.Count; i++)
        {
            if (LearnedBlackSmith[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Maximum "building_level" parameter among learned blacksmith research, or 0 when none is
    /// learned.
    /// </summary>
    public int GetBlackSmithBuildingLevel()
    {
        int level = 0;

        for (int i = 0; i < DataManager.Instance.BlackSmithListCount; i++)
        {
            ResearchBlackSmithInfo data = DataManager.Instance.GetData<ResearchBlackSmithInfo>(i);

            if (data.ResearchType == "building_level" && HaveLearnedBlackSmith(data.key))
            {
                int tmpLevel = int.Parse(data.ReseachPara);
                if (tmpLevel > level)
                {
                    level = tmpLevel;
                }
            }
        }

        return level;
    }

    /// <summary>
    /// Unlike the building level, order capacity is a sum: learned "order_count" rows of 1 and 2
    /// give 3.
    /// </summary>
    public int GetBlackSmithOrderCount()
    {
        int sum = 0;

        for (int i = 0; i < DataManager.Instance.BlackSmithListCount; i++)
        {
            ResearchBlackSmithInfo data = DataManager.Instance.GetData<ResearchBlackSmithInfo>(i);

            if (data.ResearchType == "order_count" && HaveLearnedBlackSmith(data.key))
            {
                int tmpCount = int.Parse(data.ReseachPara);
                sum += tmpCount;
            }
        }

        return sum;
    }

    public ResearchBlackSmithInfo GetNextResearchBlackSmith()
    {
        for (int i = 0; i < DataManager.Instance.BlackSmithListCount; i++)
        {
            ResearchBlackSmithInfo rh = DataManager.Instance.GetData<ResearchBlackSmithInfo>(i);

            if (rh.Learned)
            {
                continue;
            }

            if (!HaveLearnedBlackSmith(rh.key))
            {
                return rh;
            }
        }

        return null;
    }



    public bool HaveLearnedCarpenter(string name)
    {
        for (int i = 0; i < LearnedCarpenter.Count; i++)
        {
            if (LearnedCarpenter[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public int GetCarpenterBuildingLevel()
    {
        int level = 0;

        for (int i = 0; i < DataManager.Instance.CarpenterListCount; i++)
        {
            ResearchCarpenterInfo data = DataManager.Instance.GetData<ResearchCarpenterInfo>(i);

            if (data.ResearchType == "building_level" && HaveLearnedCarpenter(data.key))
            {
                int tmpLevel = int.Parse(data.ReseachPara);
                if (tmpLevel > level)
                {
                    level = tmpLevel;
                }
            }
        }

        return level;
    }

    public int GetCarpenterOrderCount()
    {
        int sum = 0;

        for (int i = 0; i < DataManager.Instance.CarpenterListCount; i++)
        {
            ResearchCarpenterInfo data = DataManager.Instance.GetData<ResearchCarpenterInfo>(i);

            if (data.ResearchType == "order_count" && HaveLearnedCarpenter(data.key))
            {
                int tmpCount = int.Parse(data.ReseachPara);
                sum += tmpCount;
            }
        }

        return sum;
    }

    public ResearchCarpenterInfo GetNextResearchCarpenter()
    {
        for (int i = 0; i < DataManager.Instance.CarpenterListCount; i++)
        {
            ResearchCarpenterInfo data = DataManager.Instance.GetData<ResearchCarpenterInfo>(i);

            if (data.Learned)
            {
                continue;
            }

            if (!HaveLearnedCarpenter(data.key))
            {
                return data;
            }
        }

        return null;
    }

    public bool HaveLearnedTailor(string name)
    {
        for (int i = 0; i < LearnedTailor.Count; i++)
        {
            if (LearnedTailor[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public int GetTailorBuildingLevel()
    {
        int level = 0;

        for (int i = 0; i < DataManager.Instance.TailorListCount; i++)
        {
            ResearchTailorInfo data = DataManager.Instance.GetData<ResearchTailorInfo>(i);

            if (data.ResearchType == "building_level" && HaveLearnedTailor(data.key))
            {
                int tmpLevel = int.Parse(data.ReseachPara);
                if (tmpLevel > level)
                {
                    level = tmpLevel;
                }
            }
        }

        return level;
    }

    public int GetTailorOrderCount()
    {
        int sum = 0;

        for (int i = 0; i < DataManager.Instance.TailorListCount; i++)
        {
            ResearchTailorInfo data = DataManager.Instance.GetData<ResearchTailorInfo>(i);

            if (data.ResearchType == "order_count" && HaveLearnedTailor(data.key))
            {
                int tmpCount = int.Parse(data.ReseachPara);
                sum += tmpCount;
            }
        }

        return sum;
    }

    public ResearchTailorInfo GetNextResearchTailor()
    {
        for (int i = 0; i < DataManager.Instance.TailorListCount; i++)
        {
            ResearchTailorInfo data = DataManager.Instance.GetData<ResearchTailorInfo>(i);

            if (data.Learned)
            {
                continue;
            }

            if (!HaveLearnedTailor(data.key))
            {
                return data;
            }
        }

        return null;
    }

    public bool HaveLearnedCook(string name)
    {
        for (int i = 0; i < LearnedCook.Count; i++)
        {
            if (LearnedCook[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public int GetCookBuildingLevel()
    {
        int level = 0;

        for (int i = 0; i < DataManager.Instance.CookListCount; i++)
        {
            ResearchCookInfo data = DataManager.Instance.GetData<ResearchCookInfo>(i);

            if (data.ResearchType == "building_level" && HaveLearnedCook(data.key))
            {
                int tmpLevel = int.Parse(data.ReseachPara);
                if (tmpLevel > level)
                {
                    level = tmpLevel;
                }
            }
        }

        return level;
    }

    public int GetCookOrderCount()
    {
        int sum = 0;

        for (int i = 0; i < DataManager.Instance.CookListCount; i++)
        {
            ResearchCookInfo data = DataManager.Instance.GetData<ResearchCookInfo>(i);

            if (data.ResearchType == "order_count" && HaveLearnedCook(data.key))
            {
                int tmpCount = int.Parse(data.ReseachPara);
                sum += tmpCount;
            }
        }

        return sum;
    }

    public ResearchCookInfo GetNextResearchCook()
    {
        for (int i = 0; i < DataManager.Instance.CookListCount; i++)
        {
            ResearchCookInfo data = DataManager.Instance.GetData<ResearchCookInfo>(i);

            if (data.Learned)
            {
                continue;
            }

            if (!HaveLearnedCook(data.key))
            {
                return data;
            }
        }

        return null;
    }

    public bool HaveLearnedAlchemy(string name)
    {
        for (int i = 0; i < LearnedAlchemy.Count; i++)
        {
            if (LearnedAlchemy[i] == name)
            {
                return true;
            }
        }

        return false;
    }

    public int GetAlchemyBuildingLevel()
    {
        int level = 0;

        for (int i = 0; i < DataManager.Instance.AlchemyListCount; i++)
        {
            ResearchAlchemyInfo data = DataManager.Instance.GetData<ResearchAlchemyInfo>(i);

            if (data.ResearchType == "building_level" && HaveLearnedAlchemy(data.key))
            {
                int tmpLevel = int.Parse(data.ReseachPara);
                if (tmpLevel > level)
                {
                    level = tmpLevel;
                }
            }
        }

        return level;
    }

    public int GetAlchemyOrderCount()
    {
        int sum = 0;

        for (int i = 0; i < DataManager.Instance.AlchemyListCount; i++)
        {
            ResearchAlchemyInfo data = DataManager.Instance.GetData<ResearchAlchemyInfo>(i);

            if (data.ResearchType == "order_count" && HaveLearnedAlchemy(data.key))
            {
                int tmpCount = int.Parse(data.ReseachPara);
                sum += tmpCount;
            }
        }

        return sum;
    }

    public ResearchAlchemyInfo GetNextResearchAlchemy()
    {
        for (int i = 0; i < DataManager.Instance.AlchemyListCount; i++)
        {
            ResearchAlchemyInfo data = DataManager.Instance.GetData<ResearchAlchemyInfo>(i);

            if (data.Learned)
            {
                continue;
            }

            if (!HaveLearnedAlchemy(data.key))
            {
                return data;
            }
        }

        return null;
    }

    /// <summary>
    /// Applies the change and clamps the total at 0, then saves. A gain is reported as income; a
    /// loss is reported as spending and also lowers the free-player score once per day. A zero
    /// change sends nothing.
    /// </summary>
    public void ChangeDiamonds(int diamond)
    {
        TotalDiamonds += diamond;
        if (TotalDiamonds < 0)
        {
            TotalDiamonds = 0;
        }

        ES2.Save(TotalDiamonds, savePath + "TotalDiamonds");

        if (diamond > 0)
        {
            AnalyticeManager.SendEvent(AnalyticeEvent.hc_get_total, diamond);
        }
        else if (diamond < 0)
        {
            AnalyticeManager.SendEvent(AnalyticeEvent.hc_use_total, diamond);

            CostChangeFreePlayer();
        }
    }

    /// <summary>
    /// Clamped at 0 like diamonds. Any non-positive change, including 0, is reported as spending.
    /// </summary>
    public void ChangeCoins(int coins)
    {
        TotalCoins += coins;
        if (TotalCoins < 0)
        {
            TotalCoins = 0;
        }

        ES2.Save(TotalCoins, savePath + "TotalCoins");

        if (coins > 0)
        {
            AnalyticeManager.SendEvent(AnalyticeEvent.sc_get_total, coins);
        }
        else
        {
            AnalyticeManager.SendEvent(AnalyticeEvent.sc_use_total, coins);
        }
    }

    public void AddPassSideQuest()
    {
        PassSideQuestCount++;

        ES2.Save(PassSideQuestCount, savePath + "PassSideQuestCount");
    }

    public void SetQuestCDPercent(float per)
    {
        QuestCDPer = per;

        ES2.Save(QuestCDPer, savePath + "QuestCDPer");
    }

    public void SetCoinMultiple(int multiple)
    {
        if (CoinMultiple < multiple)
        {
            CoinMultiple = multiple;

            ES2.Save(CoinMultiple, savePath + "CoinMultiple");
        }
    }

    public void SetStartResource(int num)
    {
        StartResource = num;

        ES2.Save(StartResource, savePath + "StartResource");
    }

    /// <summary>
    /// Clamped into 0..cap, where cap is the largest learned "wood_storage" value. With no such
    /// research the cap is 0, so wood always ends at 0. Metal, silk and gem follow the same rule;
    /// food has no upper cap.
    /// </summary>
    public void ChangeWood(int wood)
    {
        TotalWood += wood;
        if (TotalWood < 0)
        {
            TotalWood = 0;
        }

        if (TotalWood > GetHomeStorage("wood_storage"))
        {
            TotalWood = GetHomeStorage("wood_storage");
        }

        ES2.Save(TotalWood, savePath + "TotalWood");
    }

    public void ChangeMetal(int metal)
    {
        TotalMetal += metal;
        if (TotalMetal < 0)
        {
            TotalMetal = 0;
        }

        if (TotalMetal > GetHomeStorage("metal_storage"))
        {
            TotalMetal = GetHomeStorage("metal_storage");
        }

        ES2.Save(TotalMetal, savePath + "TotalMetal");
    }

    public void ChangeSilk(int silk)
    {
        TotalSilk += silk;
        if (TotalSilk < 0)
        {
            TotalSilk = 0;
        }

        if (TotalSilk > GetHomeStorage("silk_storage"))
        {
            TotalSilk = GetHomeStorage("silk_storage");
        }

        ES2.Save(TotalSilk, savePath + "TotalSilk");
    }

    public void ChangeFood(int food)
    {
        TotalFood += food;
        if (TotalFood < 0)
        {
            TotalFood = 0;
        }

        ES2.Save(TotalFood, savePath + "TotalFood");
    }

    public void ChangeGem(int gem)
    {
        TotalGem += gem;
        if (TotalGem < 0)
        {
            TotalGem = 0;
        }

        if (TotalGem > GetHomeStorage("gem_storage"))
        {
            TotalGem = GetHomeStorage("gem_storage");
        }

        ES2.Save(TotalGem, savePath + "TotalGem");
    }

    public void AddStatueFireLevel()
    {
        StatueFireLevel++;
        ES2.Save(StatueFireLevel, savePath + "StatueFireLevel");
    }

    public void AddStatueWaterLevel()
    {
        StatueWaterLevel++;
        ES2.Save(StatueWaterLevel, savePath + "StatueWaterLevel");
    }

    public void AddStatueEarthLevel()
    {
        StatueEarthLevel++;
        ES2.Save(StatueEarthLevel, savePath + "StatueEarthLevel");
    }

    public void AddStatueWindLevel()
    {
        StatueWindLevel++;
        ES2.Save(StatueWindLevel, savePath + "StatueWindLevel");
    }

    /// <summary>
    /// Sums the fire bonus of the first level rows of the shrine table: level 3 adds rows 0, 1 and
    /// 2. The caller passes the level, and level 0 gives 0.
    /// </summary>
    public int GetStatueAddFire(int level)
    {
        int sum = 0;

        for (int i = 0; i < level; i++)
        {
            sum += DataManager.Instance.GetData<ResearchShrineInfo>(i).FireDefInc;
        }

        return sum;
    }

    public int GetStatueAddWater(int level)
    {
        int sum = 0;

        for (int i = 0; i < level; i++)
        {
            sum += DataManager.Instance.GetData<ResearchShrineInfo>(i).WaterDefInc;
        }

        return sum;
    }

    public int GetStatueAddEarth(int level)
    {
        int sum = 0;

        for (int i = 0; i < level; i++)
        {
            sum += DataManager.Instance.GetData<ResearchShrineInfo>(i).EarthDefInc;
        }

        return sum;
    }

    public int GetStatueAddWind(int level)
    {
        int sum = 0;

        for (int i = 0; i < level; i++)
        {
            sum += DataManager.Instance.GetData<ResearchShrineInfo>(i).WindDefInc;
        }

        return sum;
    }


    public void AddStatueAtkLevel()
    {
        StatueAtkLevel++;
        ES2.Save(StatueAtkLevel, savePath + "StatueAtkLevel");
    }

    public void AddStatueDefLevel()
    {
        StatueDefLevel++;
        ES2.Save(StatueDefLevel, savePath + "StatueDefLevel");
    }

    public void AddStatueHpLevel()
    {
        StatueHpLevel++;
        ES2.Save(StatueHpLevel, savePath + "StatueHpLevel");
    }

    /// <summary>
    /// Sums AtkInc over the first StatueAtkLevel rows of the statue table, so each level adds its
    /// own row rather than multiplying one value.
    /// </summary>
    public int GetStatueAddAtk()
    {
        int sum = 0;

        for (int i = 0; i < StatueAtkLevel; i++)
        {
            sum += DataManager.Instance.GetData<ResearchStatueInfo>(i).AtkInc;
        }

        return sum;
    }

    public int GetStatueAddDef()
    {
        int sum = 0;

        for (int i = 0; i < StatueDefLevel; i++)
        {
            sum += DataManager.Instance.GetData<ResearchStatueInfo>(i).DefInc;
        }

        return sum;
    }

    public int GetStatueAddHp()
    {
        int sum = 0;

        for (int i = 0; i < StatueHpLevel; i++)
        {
            sum += DataManager.Instance.GetData<ResearchStatueInfo>(i).HealthInc;
        }

        return sum;
    }

    /// <summary>
    /// Adds the three attack buildings to slot 0 of the shared "All1" building. Defence uses slot 2
    /// and health slot 1.
    /// </summary>
    public int GetBuildingAddAtk()
    {
        int atk = 0;
        atk += GetBuildingAdd("Atk1");
        atk += GetBuildingAdd("Atk2");
        atk += GetBuildingAdd("Atk3");
        atk += GetBuildingAllAdd(0);

        return atk;
    }

    public int GetBuildingAddDef()
    {
        int def = 0;
        def += GetBuildingAdd("Def1");
        def += GetBuildingAdd("Def2");
        def += GetBuildingAdd("Def3");
        def += GetBuildingAllAdd(2);

        return def;
    }

    public int GetBuildingAddHp()
    {
        int hp = 0;
        hp += GetBuildingAdd("Hp1");
        hp += GetBuildingAdd("Hp2");
        hp += GetBuildingAdd("Hp3");
        hp += GetBuildingAllAdd(1);

        return hp;
    }

    /// <summary>
    /// Bonuses stack by level: level 2 gives Lv1Para+Lv2Para, and levels above 3 add nothing more.
    /// </summary>
    public int GetBuildingAdd(string type)
    {
        int para = 0;

        int level = Instance.GetTownBuildingLevel(type);
        int index = DataManager.Instance.GetId<ResearchVillageInfo>(type);

        ResearchVillageInfo data = DataManager.Instance.GetData<ResearchVillageInfo>(index);

        if (level > 0)
        {
            para += data.Lv1Para;
        }
        if (level > 1)
        {
            para += data.Lv2Para;
        }
        if (level > 2)
        {
            para += data.Lv3Para;
        }

        return para;
    }

    /// <summary>
    /// Reads the "All1" row's comma lists and takes the entry at position type from each level
    /// reached. For example, AllLv1Para "5,10,3" at level 1 with type 2 adds 3.
    /// </summary>
    public int GetBuildingAllAdd(int type)
    {
        int para = 0;

        int level = Instance.GetTownBuildingLevel("All1");
        int index = DataManager.Instance.GetId<ResearchVillageInfo>("All1");

        ResearchVillageInfo data = DataManager.Instance.GetData<ResearchVillageInfo>(index);

        string[] lv1Para = data.AllLv1Para.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] lv2Para = data.AllLv2Para.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
        string[] lv3Para = data.AllLv3Para.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

        if (level > 0)
        {
            para += int.Parse(lv1Para[type]);
        }
        if (level > 1)
        {
            para += int.Parse(lv2Para[type]);
        }
        if (level > 2)
        {
            para += int.Parse(lv3Para[type]);
        }

        return para;
    }

    /// <summary>
    /// Rewrites the count and every indexed item of ProductItemList. Each product mutator calls it
    /// after changing the list.
    /// </summary>
    public void SaveProductItem()
    {
        ES2.Save(ProductItemList.Count, savePath + "ProductItemListCount");
        for (int i = 0; i < ProductItemList.Count; i++)
        {
            ES2.Save(ProductItemList[i].name, savePath + "ProductItemListName" + i);
            ES2.Save(ProductItemList[i].LvNum, savePath + "ProductItemListLvNum" + i);
        }
    }

    /// <summary>
    /// Adds to an existing entry with the same name when one exists, otherwise appends a new entry,
    /// then saves the list.
    /// </summary>
    public void AddProductItem(string name, int lv, int num)
    {
        Log.Debug("Add Product Item: " + name + "   lv:" + lv + "   num:" + num);

        for (int i = 0; i < ProductItemList.Count; i++)
        {
            if (ProductItemList[i].name == name)
            {
                ProductItemList[i].AddItem(lv, num);

                SaveProductItem();

                return;
            }
        }

        ProductItemList.Add(new ProductItem(name, lv, num));

        SaveProductItem();
    }
    
    /// <summary>
    /// Removes num at one level but keeps the entry even at zero, unlike the two-argument overload
    /// that drops empty entries.
    /// </summary>
    public void DeleteProductItem(string name, int lv, int num)
    {
        Log.Debug("Delete Product Item: " + name + "   lv:" + lv + "   num:" + num);

        for (int i = 0; i < ProductItemList.Count; i++)
        {
            if (ProductItemList[i].name == name)
            {
                ProductItemList[i].DelItem(lv, num);

                SaveProductItem();
                
                return;
            }
        }

        Log.Error("Can not find: " + name);
    }

    public void AddInGameItem(string name, int lv)
    {
        for (var i = 0; i < InGameItemList.Count; ++i)
        {
            if (InGameItemList[i].name == name)
            {
                InGameItemList[i].AddItem(lv, 1);
                return;
            }
        }

        InGameItemList.Add(new ProductItem(name, lv, 1));
    }

    /// <summary>
    /// Takes one item at level lv and removes the entry once its total reaches 0. Nothing is saved,
    /// since the in-game list is not stored.
    /// </summary>
    public void RemoveInGameItem(string name, int lv)
    {
        for (var i = 0; i < InGameItemList.Count; ++i)
        {
            if (InGameItemList[i].name == name)
            {
                InGameItemList[i].DelItem(lv, 1);
                if (InGameItemList[i].ItemCount() <= 0)
                {
                    InGameItemList.RemoveAt(i);
                }

                return;
            }
        }

        Log.Error("Can not find: " + name);
    }

    public int GetInGameItemCount()
    {
        int num = 0;
        for (var i = 0; i < InGameItemList.Count; ++i)
        {
            num += InGameItemList[i].ItemCount();
        }

        return num;
    }

    /// <summary>
    /// Subtracts every positive per-level count of each in-game item from the stored product of the
    /// same name, removes stored entries that are now empty, then empties the in-game list.
    /// </summary>
    public void ClearInGameItem()
    {
        for (var i = 0; i < InGameItemList.Count; ++i)
        {
            for (var j = 0; j < InGameItemList[i].LvNum.Length; ++j)
            {
                if (InGameItemList[i].LvNum[j] > 0)
                {
                    DeleteProductItem(InGameItemList[i].name, j, InGameItemList[i].LvNum[j]);
                }
            }
        }

        // Walks backward so RemoveAt does not shift entries the loop has not yet reached.
        for (var i = ProductItemList.Count - 1; i >= 0; --i)
        {
            if (ProductItemList[i].ItemCount() <= 0)
            {
                ProductItemList.RemoveAt(i);
            }

            SaveProductItem();
        }

        InGameItemList.Clear();
    }

    public void SaveBlackSmithOrderItem()
    {
        ES2.Save(BlacksmithOrderItemList.Count, savePath + "BlacksmithOrderItemListCount");
        for (int i = 0; i < BlacksmithOrderItemList.Count; i++)
        {
            ES2.Save(BlacksmithOrderItemList[i].name, savePath + "BlacksmithOrderItemListName" + i);
            ES2.Save(BlacksmithOrderItemList[i].index, savePath + "BlacksmithOrderItemListIndex" + i);
            ES2.Save(BlacksmithOrderItemList[i].dt, savePath + "BlacksmithOrderItemListDateTime" + i);
        }
    }

    public void SaveCarpenterOrderItem()
    {
        ES2.Save(CarpenterOrderItemList.Count, savePath + "CarpenterOrderItemListCount");
        for (int i = 0; i < CarpenterOrderItemList.Count; i++)
        {
            ES2.Save(CarpenterOrderItemList[i].name, savePath + "CarpenterOrderItemListName" + i);
            ES2.Save(CarpenterOrderItemList[i].index, savePath + "CarpenterOrderItemListIndex" + i);
            ES2.Save(CarpenterOrderItemList[i].dt, savePath + "CarpenterOrderItemListDateTime" + i);
        }
    }

    public void SaveTailorOrderItem()
    {
        ES2.Save(TailorOrderItemList.Count, savePath + "TailorOrderItemListCount");
        for (int i = 0; i < TailorOrderItemList.Count; i++)
        {
            ES2.Save(TailorOrderItemList[i].name, savePath + "TailorOrderItemListName" + i);
            ES2.Save(TailorOrderItemList[i].index, savePath + "TailorOrderItemListIndex" + i);
            ES2.Save(TailorOrderItemList[i].dt, savePath + "TailorOrderItemListDateTime" + i);
        }
    }

    public void SaveCookOrderItem()
    {
        ES2.Save(CookOrderItemList.Count, savePath + "CookOrderItemListCount");
        for (int i = 0; i < CookOrderItemList.Count; i++)
        {
            ES2.Save(CookOrderItemList[i].name, savePath + "CookOrderItemListName" + i);
            ES2.Save(CookOrderItemList[i].index, savePath + "CookOrderItemListIndex" + i);
            ES2.Save(CookOrderItemList[i].dt, savePath + "CookOrderItemListDateTime" + i);
        }
    }

    public void SaveAlchemyOrderItem()
    {
        ES2.Save(AlchemyOrderItemList.Count, savePath + "AlchemyOrderItemListCount");
        for (int i = 0; i < AlchemyOrderItemList.Count; i++)
        {
            ES2.Save(AlchemyOrderItemList[i].name, savePath + "AlchemyOrderItemListName" + i);
            ES2.Save(AlchemyOrderItemList[i].index, savePath + "AlchemyOrderItemListIndex" + i);
            ES2.Save(AlchemyOrderItemList[i].dt, savePath + "AlchemyOrderItemListDateTime" + i);
        }
    }

    /// <summary>
    /// Appends the order and rewrites the whole list, so the indexed keys always match the list's
    /// current order.
    /// </summary>
    public void AddBlacksmithOrderItem(string name, int index, System.DateTime dt)
    {
        BlacksmithOrderItemList.Add(new OrderingItem(name, index, dt));

        SaveBlackSmithOrderItem();
    }

    /// <summary>
    /// Removes the first order whose name and index both match, then saves. With no match it logs
    /// an error and changes nothing.
    /// </summary>
    public void RemoveBlacksmithOrderItem(string name, int index)
    {
        for (int i = 0; i < BlacksmithOrderItemList.Count; i++)
        {
            if (BlacksmithOrderItemList[i].name == name && BlacksmithOrderItemList[i].index == index)
            {
                BlacksmithOrderItemList.RemoveAt(i);

                SaveBlackSmithOrderItem();

                return;
            }
        }

        Log.Error("Can not find: " + name + "  index:" + index);
    }

    public void AddCarpenterOrderItem(string name, int index, System.DateTime dt)
    {
        CarpenterOrderItemList.Add(new OrderingItem(name, index, dt));

        SaveCarpenterOrderItem();
    }

    public void RemoveCarpenterOrderItem(string name, int index)
    {
        for (int i = 0; i < CarpenterOrderItemList.Count; i++)
        {
            if (CarpenterOrderItemList[i].name == name && CarpenterOrderItemList[i].index == index)
            {
                CarpenterOrderItemList.RemoveAt(i);

                SaveCarpenterOrderItem();

                return;
            }
        }

        Log.Error("Can not find: " + name + "  index:" + index);
    }

    public void AddTailorOrderItem(string name, int index, System.DateTime dt)
    {
        TailorOrderItemList.Add(new OrderingItem(name, index, dt));

        SaveTailorOrderItem();
    }

    public void RemoveTailorOrderItem(string name, int index)
    {
        for (int i = 0; i < TailorOrderItemList.Count; i++)
        {
            if (TailorOrderItemList[i].name == name && TailorOrderItemList[i].index == index)
            {
                TailorOrderItemList.RemoveAt(i);

                SaveTailorOrderItem();

                return;
            }
        }

        Log.Error("Can not find: " + name + "  index:" + index);
    }

    public void AddCookOrderItem(string name, int index, System.DateTime dt)
    {
        CookOrderItemList.Add(new OrderingItem(name, index, dt));

        SaveCookOrderItem();
    }

    public void RemoveCookOrderItem(string name, int index)
    {
        for (int i = 0; i < CookOrderItemList.Count; i++)
        {
            if (CookOrderItemList[i].name == name && CookOrderItemList[i].index == index)
            {
                CookOrderItemList.RemoveAt(i);

                SaveCookOrderItem();

                return;
            }
        }

        Log.Error("Can not find: " + name + "  index:" + index);
    }

    public void AddAlchemyOrderItem(string name, int index, System.DateTime dt)
    {
        AlchemyOrderItemList.Add(new OrderingItem(name, index, dt));

        SaveAlchemyOrderItem();
    }

    public void RemoveAlchemyOrderItem(string name, int index)
    {
        for (int i = 0; i < AlchemyOrderItemList.Count; i++)
        {
            if (AlchemyOrderItemList[i].name == name && AlchemyOrderItemList[i].index == index)
            {
                AlchemyOrderItemList.RemoveAt(i);

                SaveAlchemyOrderItem();

                return;
            }
        }

        Log.Error("Can not find: " + name + "  index:" + index);
    }

    /// <summary>
    /// True if any queued order's finish time is now or already past.
    /// </summary>
    public bool BlackSmithHaveFinishOrder()
    {
        for (int i = 0; i < BlacksmithOrderItemList.Count; i++)
        {
            if (BlacksmithOrderItemList[i].dt <= System.DateTime.Now)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Seconds until the earliest order finishes, negative when one is overdue. The list must hold
    /// at least one order, because element 0 is read without a check.
    /// </summary>
    public int GetBlackSmithOrderTime()
    {
        System.DateTime minTime = BlacksmithOrderItemList[0].dt;
        for (int i = 1; i < BlacksmithOrderItemList.Count; i++)
        {
            if (BlacksmithOrderItemList[i].dt <= minTime)
            {
                minTime = BlacksmithOrderItemList[i].dt;
            }
        }

        return (int)(minTime - System.DateTime.Now).TotalSeconds;
    }

    public bool CarpenterHaveFinishOrder()
    {
        for (int i = 0; i < CarpenterOrderItemList.Count; i++)
        {
            if (CarpenterOrderItemList[i].dt <= System.DateTime.Now)
            {
                return true;
            }
        }

        return false;
    }

    public int GetCarpenterOrderTime()
    {
        System.DateTime minTime = CarpenterOrderItemList[0].dt;
        for (int i = 1; i < CarpenterOrderItemList.Count; i++)
        {
            if (CarpenterOrderItemList[i].dt <= minTime)
            {
                minTime = CarpenterOrderItemList[i].dt;
            }
        }

        return (int)(minTime - System.DateTime.Now).TotalSeconds;
    }

    public bool CookHaveFinishOrder()
    {
        for (int i = 0; i < CookOrderItemList.Count; i++)
        {
            if (CookOrderItemList[i].dt <= System.DateTime.Now)
            {
                return true;
            }
        }

        return false;
    }

    public int GetCookOrderTime()
    {
        System.DateTime minTime = CookOrderItemList[0].dt;
        for (int i = 1; i < CookOrderItemList.Count; i++)
        {
            if (CookOrderItemList[i].dt <= minTime)
            {
                minTime = CookOrderItemList[i].dt;
            }
        }

        return (int)(minTime - System.DateTime.Now).TotalSeconds;
    }

    public bool AlchemyHaveFinishOrder()
    {
        for (int i = 0; i < AlchemyOrderItemList.Count; i++)
        {
            if (AlchemyOrderItemList[i].dt <= System.DateTime.Now)
            {
                return true;
            }
        }

        return false;
    }

    public int GetAlchemyOrderTime()
    {
        System.DateTime minTime = AlchemyOrderItemList[0].dt;
        for (int i = 1; i < AlchemyOrderItemList.Count; i++)
        {
            if (AlchemyOrderItemList[i].dt <= minTime)
            {
                minTime = AlchemyOrderItemList[i].dt;
            }
        }

        return (int)(minTime - System.DateTime.Now).TotalSeconds;
    }

    public bool TailorHaveFinishOrder()
    {
        for (int i = 0; i < TailorOrderItemList.Count; i++)
        {
            if (TailorOrderItemList[i].dt <= System.DateTime.Now)
            {
                return true;
            }
        }

        return false;
    }

    public int GetTailorOrderTime()
    {
        System.DateTime minTime = TailorOrderItemList[0].dt;
        for (int i = 1; i < TailorOrderItemList.Count; i++)
        {
            if (TailorOrderItemList[i].dt <= minTime)
            {
                minTime = TailorOrderItemList[i].dt;
            }
        }

        return (int)(minTime - System.DateTime.Now).TotalSeconds;
    }

    /// <summary>
    /// Sorts the queue by finish time, keeps the first time, and sets each later finish time to the
    /// previous one plus CraftTime divided by the blacksmith speed. For example, 10:00:00 then a
    /// 60-second craft at speed 1.5 gives 10:00:40.
    /// </summary>
    public void ResetBlackSmithOrderTime()
    {
        BlacksmithOrderItemList.Sort(delegate(OrderingItem x, OrderingItem y)
        {
            return x.dt.CompareTo(y.dt);
        });

        for (int i = 1; i < BlacksmithOrderItemList.Count; i++)
        {
            int id = DataManager.Instance.GetId<CraftInfo>(BlacksmithOrderItemList[i].name);
            CraftInfo cftInfo = DataManager.Instance.GetData<CraftInfo>(id);

            BlacksmithOrderItemList[i].dt = BlacksmithOrderItemList[i - 1].dt.AddSeconds(cftInfo.CraftTime / Instance.GetOrderSpeed(OrderType.BlackSmith));
        }

        SaveBlackSmithOrderItem();
    }

    /// <summary>
    /// Same rechaining as the blacksmith queue, using the speed for OrderType.Shield.
    /// </summary>
    public void ResetCarpenterOrderTime()
    {
        CarpenterOrderItemList.Sort(delegate(OrderingItem x, OrderingItem y)
        {
            return x.dt.CompareTo(y.dt);
        });

        for (int i = 1; i < CarpenterOrderItemList.Count; i++)
        {
            int id = DataManager.Instance.GetId<CraftInfo>(CarpenterOrderItemList[i].name);
            CraftInfo cftInfo = DataManager.Instance.GetData<CraftInfo>(id);

            CarpenterOrderItemList[i].dt = CarpenterOrderItemList[i - 1].dt.AddSeconds(cftInfo.CraftTime / Instance.GetOrderSpeed(OrderType.Shield));
        }

        SaveCarpenterOrderItem();
    }

    /// <summary>
    /// Same rechaining, using the speed for OrderType.Cloth.
    /// </summary>
    public void ResetTailorOrderTime()
    {
        TailorOrderItemList.Sort(delegate(OrderingItem x, OrderingItem y)
        {
            return x.dt.CompareTo(y.dt);
        });

        for (int i = 1; i < TailorOrderItemList.Count; i++)
        {
            int id = DataManager.Instance.GetId<CraftInfo>(TailorOrderItemList[i].name);
            CraftInfo cftInfo = DataManager.Instance.GetData<CraftInfo>(id);

            TailorOrderItemList[i].dt = TailorOrderItemList[i - 1].dt.AddSeconds(cftInfo.CraftTime / Instance.GetOrderSpeed(OrderType.Cloth));
        }

        SaveTailorOrderItem();
    }

    /// <summary>
    /// Same rechaining, using the speed for OrderType.Cafe.
    /// </summary>
    public void ResetCookOrderTime()
    {
        CookOrderItemList.Sort(delegate (OrderingItem x, OrderingItem y)
        {
            return x.dt.CompareTo(y.dt);
        });

        for (int i = 1; i < CookOrderItemList.Count; i++)
        {
            int id = DataManager.Instance.GetId<CraftInfo>(CookOrderItemList[i].name);
            CraftInfo cftInfo = DataManager.Instance.GetData<CraftInfo>(id);

            CookOrderItemList[i].dt = CookOrderItemList[i - 1].dt.AddSeconds(cftInfo.CraftTime / Instance.GetOrderSpeed(OrderType.Cafe));
        }

        SaveCookOrderItem();
    }

    /// <summary>
    /// Same rechaining, using the speed for OrderType.Magic.
    /// </summary>
    public void ResetAlchemyOrderTime()
    {
        AlchemyOrderItemList.Sort(delegate(OrderingItem x, OrderingItem y)
        {
            return x.dt.CompareTo(y.dt);
        });
        
        for (int i = 1; i < AlchemyOrderItemList.Count; i++)
        {
            int id = DataManager.Instance.GetId<CraftInfo>(AlchemyOrderItemList[i].name);
            CraftInfo cftInfo = DataManager.Instance.GetData<CraftInfo>(id);

            AlchemyOrderItemList[i].dt = AlchemyOrderItemList[i - 1].dt.AddSeconds(cftInfo.CraftTime / Instance.GetOrderSpeed(OrderType.Magic));
        }

        SaveAlchemyOrderItem();
    }

    /// <summary>
    /// Maps each order type to the speed of its building: BlackSmith to blacksmith, Shield to
    /// carpenter, Cloth to tailor, Cafe to cook, Magic to alchemy. Any other type gets 1.0.
    /// </summary>
    public float GetOrderSpeed(OrderType type)
    {
        if (type == OrderType.BlackSmith)
            return GetBlackSmithOrderSpeed();

        if (type == OrderType.Shield)
            return GetCarpenterOrderSpeed();

        if (type == OrderType.Cloth)
            return GetTailorOrderSpeed();

        if (type == OrderType.Cafe)
            return GetCookOrderSpeed();

        if (type == OrderType.Magic)
            return GetAlchemyOrderSpeed();

        return 1.0f;
    }

    /// <summary>
    /// Sums every "speed_inc" parameter that is learned or flagged Learned, starting from 0 rather
    /// than 1. Rows of "0.5" and "1.0" give 1.5. Invariant culture keeps "0.5" parsing the same in
    /// every locale.
    /// </summary>
    public float GetBlackSmithOrderSpeed()
    {
        float speed = 0;

        for (int i = 0; i < DataManager.Instance.BlackSmithListCount; i++)
        {
            ResearchBlackSmithInfo data = DataManager.Instance.GetData<ResearchBlackSmithInfo>(i);

            if (data.ResearchType == "speed_inc")
            {
                if (HaveLearnedBlackSmith(data.key) || data.Learned)
                {
                    speed += float.Parse(data.ReseachPara, CultureInfo.InvariantCulture);
                }
            }
        }

        return speed;
    }

    public float GetCarpenterOrderSpeed()
    {
        float speed = 0;

        for (int i = 0; i < DataManager.Instance.CarpenterListCount; i++)
        {
            ResearchCarpenterInfo data = DataManager.Instance.GetData<ResearchCarpenterInfo>(i);

            if (data.ResearchType == "speed_inc")
            {
                if (HaveLearnedCarpenter(data.key) || data.Learned)
                {
                    speed += float.Parse(data.ReseachPara, CultureInfo.InvariantCulture);
                }
            }
        }

        return speed;
    }

    public float GetTailorOrderSpeed()
    {
        float speed = 0;

        for (int i = 0; i < DataManager.Instance.TailorListCount; i++)
        {
            ResearchTailorInfo data = DataManager.Instance.GetData<ResearchTailorInfo>(i);

            if (data.ResearchType == "speed_inc")
            {
                if (HaveLearnedTailor(data.key) || data.Learned)
                {
                    speed += float.Parse(data.ReseachPara, CultureInfo.InvariantCulture);
                }
            }
        }

        return speed;
    }

    public float GetCookOrderSpeed()
    {
        float speed = 0;

        for (int i = 0; i < DataManager.Instance.CookListCount; i++)
        {
            ResearchCookInfo data = DataManager.Instance.GetData<ResearchCookInfo>(i);

            if (data.ResearchType == "speed_inc")
            {
                if (HaveLearnedCook(data.key) || data.Learned)
                {
                    speed += float.Parse(data.ReseachPara, CultureInfo.InvariantCulture);
                }
            }
        }

        return speed;
    }

    public float GetAlchemyOrderSpeed()
    {
        float speed = 0;

        for (int i = 0; i < DataManager.Instance.AlchemyListCount; i++)
        {
            ResearchAlchemyInfo data = DataManager.Instance.GetData<ResearchAlchemyInfo>(i);

            if (data.ResearchType == "speed_inc")
            {
                if (HaveLearnedAlchemy(data.key) || data.Learned)
                {
                    speed += float.Parse(data.ReseachPara, CultureInfo.InvariantCulture);
                }
            }
        }

        return speed;
    }

    /// <summary>
    /// Sets every queued order in all five buildings to finish now, so each *HaveFinishOrder check
    /// returns true, then saves all five lists.
    /// </summary>
    public void FinishAllOrder()
    {
        for (int i = 0; i < BlacksmithOrderItemList.Count; i++)
            BlacksmithOrderItemList[i].dt = System.DateTime.Now;
        for (int i = 0; i < CarpenterOrderItemList.Count; i++)
            CarpenterOrderItemList[i].dt = System.DateTime.Now;
        for (int i = 0; i < CookOrderItemList.Count; i++)
            CookOrderItemList[i].dt = System.DateTime.Now;
        for (int i = 0; i < AlchemyOrderItemList.Count; i++)
            AlchemyOrderItemList[i].dt = System.DateTime.Now;
        for (int i = 0; i < TailorOrderItemList.Count; i++)
            TailorOrderItemList[i].dt = System.DateTime.Now;

        SaveBlackSmithOrderItem();
        SaveCarpenterOrderItem();
        SaveTailorOrderItem();
        SaveCookOrderItem();
        SaveAlchemyOrderItem();
    }

    /// <summary>
    /// Counts one more order for the recipe: the old entry is replaced by count+1, or a first order
    /// stores 1.
    /// </summary>
    public void AddRecipeOrderNum(string name)
    {
        Log.Debug("Add recipe order: " + name);

        if (RecipeOrderNumDict.ContainsKey(name))
        {
            int num;
            RecipeOrderNumDict.TryGetValue(name, out num);
            num++;
            RecipeOrderNumDict.Remove(name);
            RecipeOrderNumDict.Add(name, num);
        }
        else
        {
            RecipeOrderNumDict.Add(name, 1);
        }

        ES2.Save(RecipeOrderNumDict, savePath + "RecipeOrderNumDict");
    }

    public int GetRecipeOrderNum(string name)
    {
        int num = 0;
        if (RecipeOrderNumDict.ContainsKey(name))
        {
            RecipeOrderNumDict.TryGetValue(name, out num);
        }
        return num;
    }

    /// <summary>
    /// Spends the order count through three thresholds in turn. With Mastery values 5, 10 and 20, a
    /// count of 17 passes 5 (leaving 12) and 10 (leaving 2) but not 20, giving 2 stars. An unknown
    /// recipe gives 0.
    /// </summary>
    public int GetRecipeStar(string name)
    {
        int star = 0;

        int id = DataManager.Instance.GetId<CraftInfo>(name);
        CraftInfo cftInfo = DataManager.Instance.GetData<CraftInfo>(id);
        if (cftInfo == null)
        {
            return 0;
        }

        int num = GetRecipeOrderNum(name);
        if (num >= cftInfo.Mastery1)
        {
            num -= cftInfo.Mastery1;
            star++;
        }
        if (num >= cftInfo.Mastery2)
        {
            num -= cftInfo.Mastery2;
            star++;
        }
        if (num >= cftInfo.Mastery3)
        {
            num = cftInfo.Mastery3;
            star++;
        }

        return star;
    }

    public bool HavePassLevel(string name)
    {
        return FinishQuest.Contains(name);
    }

    public bool HavePurchasedShopItem(string name)
    {
        return PurchasedShopItem.Contains(name);
    }

    /// <summary>
    /// Adds the name only once but saves the list on every call.
    /// </summary>
    public void AddPurchasedShopItem(string name)
    {
        if(!PurchasedShopItem.Contains(name))
        {
            PurchasedShopItem.Add(name);
        }

        ES2.Save(PurchasedShopItem, savePath + "PurchasedShopItem");
    }

    public bool HaveFinishTutorial(string name)
    {
        return FinishTutorialStep.Contains(name);     
    }

    /// <summary>
    /// The tutorial analytic is sent only the first time a step is added; the list is saved on
    /// every call.
    /// </summary>
    public void AddFinishTutorial(string name)
    {
        if (!FinishTutorialStep.Contains(name))
        {
            FinishTutorialStep.Add(name); 
            AnalyticeManager.SendEvent(AnalyticeEvent.tutorial_step, name);
        }

        ES2.Save(FinishTutorialStep, savePath + "FinishTutorialStep");
    }

    public void GetDailyGift()
    {
        LastDailyGiftDate = DateTime.Now.Date;

        ES2.Save(LastDailyGiftDate, savePath + "LastDailyGiftDate");
    }

    /// <summary>
    /// Compares calendar dates only, so a gift claimed at 23:59 allows a new claim one minute
    /// later, at midnight.
    /// </summary>
    public bool HaveGetDailyGift()
    {
        DateTime now = DateTime.Now.Date;
        return now == LastDailyGiftDate;
    }
    public void GetDailyPetGift()
    {
        LastDailyPetGiftDate = DateTime.Now.Date;
        ES2.Save(LastDailyPetGiftDate, savePath + "LastDailyPetGiftDate");
    }

    public bool HaveGetDailyPetGift()
    {
        DateTime now = DateTime.Now.Date;
        return now == LastDailyPetGiftDate;
    }

    /// <summary>
    /// Resets the counter to 0 and saves it the first time it is read on a new day, then returns
    /// today's count.
    /// </summary>
    public int GetDailyWatchAds()
    {
        if (LastWatchAdsDate != DateTime.Now.Date)
        {
            LastWatchAdsDate = DateTime.Now.Date;
            TodayWatchAdsTimes = 0;

            ES2.Save(LastWatchAdsDate, savePath + "LastWatchAdsDate");
            ES2.Save(TodayWatchAdsTimes, savePath + "TodayWatchAdsTimes");
        }

        return TodayWatchAdsTimes;
    }

    /// <summary>
    /// Each watched ad raises today's count and also pushes NextAdTime forward by the ad interval.
    /// </summary>
    public void AddWatchAds()
    {
        TodayWatchAdsTimes++;

        ES2.Save(TodayWatchAdsTimes, savePath + "TodayWatchAdsTimes");
        SetNextAdTime();
    }

    /// <summary>
    /// Starts at the first main quest, then takes every later quest whose prerequisite is finished;
    /// the last one in list order wins. For quests A, B (needs A) and C (needs B) with only A
    /// finished, the result is B. The list must not be empty.
    /// </summary>
    public string GetNextMainLevel()
    {
        List<QuestLevelInfo> list = DataManager.Instance.GetMainQuest();

        string nextLevel = list[0].key;
        for (int i = 1; i < list.Count; i++)
        {
            string preName = list[i].UnlockByQuest;
            if (FinishQuest.Contains(preName))
            {
                nextLevel = list[i].key;
            }
        }

        return nextLevel;
    }

    public int GetProductItemCount(string name)
    {
        for (int i = 0; i < ProductItemList.Count; i++)
        {
            if (ProductItemList[i].name == name)
            {
                return ProductItemList[i].ItemCount();
            }
        }
        return 0;
    }

    /// <summary>
    /// Removes num across levels through ProductItem.DelItem and drops the entry once its total is
    /// 0 or less.
    /// </summary>
    public void DeleteProductItem(string name, int num)
    {
        for (int i = 0; i < ProductItemList.Count; i++)
        {
            if (ProductItemList[i].name == name)
            {
                ProductItemList[i].DelItem(num);

                if (ProductItemList[i].ItemCount() <= 0)
                {
                    ProductItemList.RemoveAt(i);
                }

                SaveProductItem();
                return;
            }
        }

        Log.Error("Can Not find " + name);
    }

    public int GetDynamicStartLevel()
    {
        return FinishQuest.Count;
    }

    /// <summary>
    /// Records a finished quest once, unlocks every character tied to it, and sends the success
    /// analytic when the current mission index is 0. In every case it then saves the quest list and
    /// clears the in-game flag.
    /// </summary>
    public void AddFinishLevel(string name)
    {
        if (!FinishQuest.Contains(name))
        {
            FinishQuest.Add(name);

            // unlock character
            for (var i = 0; i < DataManager.Instance.CharacterListCount; ++i)
            {
                CharacterInfo ci = DataManager.Instance.GetData<CharacterInfo>(i);
                if (ci.UnlockQuest == name)
                {
                    AddUnlockCharacter(ci.key);
                }
            }

            // send analytic
            if (GameManager.CurrentMission == 0)
            {
                AnalyticeManager.SendEvent(AnalyticeEvent.main_quest_success, name);
            }
        }

        ES2.Save(FinishQuest, savePath + "FinishQuest");

        FinishInGame();
    }

    /// <summary>
    /// Clears the flag written by SaveInGameData, so IsInGame returns false until the next
    /// snapshot.
    /// </summary>
    public void FinishInGame()
    {
        ES2.Save(false, savePath + "IsInGame");
    }

    public bool IsInGame()
    {
        if (ES2.Exists(savePath + "IsInGame"))
        {
            bool res = ES2.Load<bool>(savePath + "IsInGame");
            return res;
        }
 
        return false;
    }

    public bool IsEndlessGame()
    {
        if (ES2.Exists(savePath + "IsEndlessLevel"))
        {
            bool res = ES2.Load<bool>(savePath + "IsEndlessLevel");
            return res;
        }

        return false;
    }

    /// <summary>
    /// These two read keys that only SaveInGameData writes; the level name exists only for
    /// non-endless runs.
    /// </summary>
    public string LoadInGameLevelName()
    {
        return ES2.Load<string>(savePath + "InGameLevelName");
    }

    public int LoadInGameCurrentLevel()
    {
        return ES2.Load<int>(savePath + "InGameCurrentLevel");
    }

    /// <summary>
    /// Restores the snapshot written by SaveInGameData, with key names matching exactly. The
    /// level's player, buff, equipment and prop managers must already exist.
    /// </summary>
    public void LoadInGameData()
    {
        LevelManager.Instance.GetPlayer().ActorHP = ES2.Load<int>(savePath + "InGameHp");
        LevelManager.Instance.GetPlayer().ActorEP = ES2.Load<int>(savePath + "InGameEp");

        LevelManager.Instance.SetLevelGet(ES2.Load<int>(savePath + "InGameWood"),
            ES2.Load<int>(savePath + "InGameMetal"),
            ES2.Load<int>(savePath + "InGameFood"),
            ES2.Load<int>(savePath + "InGameSilk"),
            ES2.Load<int>(savePath + "InGameGem"),
            ES2.Load<int>(savePath + "InGameCoin"));

        int buffListCount = ES2.Load<int>(savePath + "InGamBuffListCount");
        for (int i = 0; i < buffListCount; i++)
        {
            string key = ES2.Load<string>(savePath + "InGamBuffKey" + i);
            int stack = ES2.Load<int>(savePath + "InGamBuffRemain" + i);
            float para = ES2.Load<float>(savePath + "InGamBuffPara" + i);

            int id = DataManager.Instance.GetId<CombatBuffInfo>(key);
            CombatBuffInfo cInfo = DataManager.Instance.GetData<CombatBuffInfo>(id);

            CombatBuffManager.Instance.AddSavedBuff(cInfo, stack, para);
        }

        // An empty key means no item was equipped in that slot; its durability is read only when a
        // key was saved.
        string weaponKey = ES2.Load<string>(savePath + "InGameWeaponKey");
        if (weaponKey != string.Empty)
        {
            int weaponDurability = ES2.Load<int>(savePath + "InGameWeaponDurability");
            LevelEquipManager.Instance.SavedEquipOn(weaponKey, weaponDurability);
        }

        string shieldKey = ES2.Load<string>(savePath + "InGameShieldKey");
        if (shieldKey != string.Empty)
        {
            int shieldDurability = ES2.Load<int>(savePath + "InGameShieldDurability");
            LevelEquipManager.Instance.SavedEquipOn(shieldKey, shieldDurability);
        }

        string armorKey = ES2.Load<string>(savePath + "InGameArmorKey");
        if (armorKey != string.Empty)
        {
            int armorDurability = ES2.Load<int>(savePath + "InGameArmorDurability");
            LevelEquipManager.Instance.SavedEquipOn(armorKey, armorDurability);
        }

        string toolsKey = ES2.Load<string>(savePath + "InGameToolsKey");
        if (toolsKey != string.Empty)
        {
            int toolsDurability = ES2.Load<int>(savePath + "InGameToolsDurability");
            LevelEquipManager.Instance.SavedEquipOn(toolsKey, toolsDurability);
        }

        int propListCount = ES2.Load<int>(savePath + "InGamPropListCount");
        for (int i = 0; i < propListCount; i++)
        {
            string propName = ES2.Load<string>(savePath + "InGamPropName" + i);
            int[] propLvNum = ES2.LoadArray<int>(savePath + "InGamPropLvNum" + i);
            // LvNum index j is the prop level. Each level with a positive count is restored as one
            // AddProp call of that count at level j.
            for (int j = 0; j < propLvNum.Length; j++)
            {
                if (propLvNum[j] > 0)
                {
                    LevelPropsManager.Instance.AddProp(propName, propLvNum[j], j, false);
                }
            }
        }

        // Endless runs also restore explored cells, kills, the chosen hero and the difficulty
        // bonuses.
        if (IsEndlessGame())
        {
            LevelManager.Instance.AddExploreCell(ES2.Load<int>(savePath + "InGameExploreCell"));
            LevelManager.Instance.AddKillEnemy(ES2.Load<int>(savePath + "InGameKillEnemy"));

            GameManager.EndlessChooseHero = ES2.Load<string>(savePath + "EndlessChooseHero");

            GameManager.CurrentEndlessDifficult = ES2.Load<int>(savePath + "CurrentEndlessDifficult");
            GameManager.EndlessAddAtk = ES2.Load<int>(savePath + "EndlessAddAtk");
            GameManager.EndlessAddDef = ES2.Load<int>(savePath + "EndlessAddDef");
            GameManager.EndlessAddHp = ES2.Load<int>(savePath + "EndlessAddHp");
            GameManager.EndlessAddMDef = ES2.Load<int>(savePath + "EndlessAddMDef");
        }

        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
        GameEventDispatcher.Instance.Call(EventNames.UpdatEquipPanel, new EventArgs());
    }

    /// <summary>
    /// Snapshots the running level and sets IsInGame true. LoadInGameData reads the keys back under
    /// the same names, including the "InGam" prefix on the buff and prop keys.
    /// </summary>
    public void SaveInGameData()
    {
        ES2.Save(true, savePath + "IsInGame");

        ES2.Save(GameManager.IsEndlessLevel, savePath + "IsEndlessLevel");
        if (GameManager.IsEndlessLevel)
        {
            ES2.Save(LevelManager.Instance.GetExploreCell(), savePath + "InGameExploreCell");
            ES2.Save(LevelManager.Instance.GetKillEnemy(), savePath + "InGameKillEnemy");

            ES2.Save(GameManager.EndlessChooseHero, savePath + "EndlessChooseHero");

            ES2.Save(GameManager.CurrentEndlessDifficult, savePath + "CurrentEndlessDifficult");
            ES2.Save(GameManager.EndlessAddAtk, savePath + "EndlessAddAtk");
            ES2.Save(GameManager.EndlessAddDef, savePath + "EndlessAddDef");
            ES2.Save(GameManager.EndlessAddHp, savePath + "EndlessAddHp");
            ES2.Save(GameManager.EndlessAddMDef, savePath + "EndlessAddMDef");
        }
        else
        {
            ES2.Save(GameManager.CurrentQuestLevelInfo.key, savePath + "InGameLevelName");
        }

        ES2.Save(LevelManager.Instance.GetCurrentLevel(), savePath + "InGameCurrentLevel");
        ES2.Save(LevelManager.Instance.GetPlayer().ActorHP, savePath + "InGameHp");
        ES2.Save(LevelManager.Instance.GetPlayer().ActorEP, savePath + "InGameEp");

        ES2.Save(LevelManager.Instance.GetLevelWood(), savePath + "InGameWood");
        ES2.Save(LevelManager.Instance.GetLevelMetal(), savePath + "InGameMetal");
        ES2.Save(LevelManager.Instance.GetLevelFood(), savePath + "InGameFood");
        ES2.Save(LevelManager.Instance.GetLevelSilk(), savePath + "InGameSilk");
        ES2.Save(LevelManager.Instance.GetLevelGem(), savePath + "InGameGem");
        ES2.Save(LevelManager.Instance.GetLevelCoin(), savePath + "InGameCoin");

        List<CombatBuff> tmpBuffList = CombatBuffManager.Instance.GetCombatBuffList();
        ES2.Save(tmpBuffList.Count, savePath + "InGamBuffListCount");
        for (int i = 0; i < tmpBuffList.Count; i++)
        {
            ES2.Save(tmpBuffList[i].key, savePath + "InGamBuffKey" + i);
            ES2.Save(tmpBuffList[i].remainStack, savePath + "InGamBuffRemain" + i);
            ES2.Save(tmpBuffList[i].buffPara, savePath + "InGamBuffPara" + i);
        }

        // equip
        if (LevelEquipManager.Instance.WeaponEquip != null)
        {
            ES2.Save(LevelEquipManager.Instance.WeaponEquip.key, savePath + "InGameWeaponKey");
            ES2.Save(LevelEquipManager.Instance.WeaponEquip.Durability, savePath + "InGameWeaponDurability");
        }
        else
        {
            ES2.Save(string.Empty, savePath + "InGameWeaponKey");
        }

        if (LevelEquipManager.Instance.ShieldEquip != null)
        {
            ES2.Save(LevelEquipManager.Instance.ShieldEquip.key, savePath + "InGameShieldKey");
            ES2.Save(LevelEquipManager.Instance.ShieldEquip.Durability, savePath + "InGameShieldDurability");
        }
        else
        {
            ES2.Save(string.Empty, savePath + "InGameShieldKey");
        }

        if (LevelEquipManager.Instance.ArmorEquip != null)
        {
            ES2.Save(LevelEquipManager.Instance.ArmorEquip.key, savePath + "InGameArmorKey");
            ES2.Save(LevelEquipManager.Instance.ArmorEquip.Durability, savePath + "InGameArmorDurability");
        }
        else
        {
            ES2.Save(string.Empty, savePath + "InGameArmorKey");
        }

        if (LevelEquipManager.Instance.ToolsEquip != null)
        {
            ES2.Save(LevelEquipManager.Instance.ToolsEquip.key, savePath + "InGameToolsKey");
            ES2.Save(LevelEquipManager.Instance.ToolsEquip.Durability, savePath + "InGameToolsDurability");
        }
        else
        {
            ES2.Save(string.Empty, savePath + "InGameToolsKey");
        }

        // prop
        List<ProductItem> tmpPropList = LevelPropsManager.Instance.GetPropList();
        ES2.Save(tmpPropList.Count, savePath + "InGamPropListCount");
        for (int i = 0; i < tmpPropList.Count; i++)
        {
            ES2.Save(tmpPropList[i].name, savePath + "InGamPropName" + i);
            ES2.Save(tmpPropList[i].LvNum, savePath + "InGamPropLvNum" + i);
        }
    }

    /// <summary>
    /// Adds levels 0 to 3 of every stored product and compares the total with the "DefaultStorage"
    /// setting; the storage counts as full at or above it. Each LvNum array must have at least four
    /// entries.
    /// </summary>
    public bool IsStorageFull(string name, int lv, int n)
    {
        int sum = 0;

        for (int i = 0; i < ProductItemList.Count; i++)
        {
            sum += ProductItemList[i].LvNum[0];
            sum += ProductItemList[i].LvNum[1];
            sum += ProductItemList[i].LvNum[2];
            sum += ProductItemList[i].LvNum[3];
        }

        int maxStorage = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("DefaultStorage")).GetValue();

        if (sum >= maxStorage)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// index must be 0 to 3, the size of the arrays Awake creates. Each slot saves under its own
    /// indexed key.
    /// </summary>
    public void SetMission(int index, string mission, DateTime time)
    {
        MissionKey[index] = mission;
        MissionRefreshTime[index] = time;

        ES2.Save(mission, savePath + "MissionKey" + index);
        ES2.Save(time, savePath + "MissionRefreshTime" + index);
    }

    /// <summary>
    /// Integer division: a score of 57 allows 5 ads and 100 allows 10.
    /// </summary>
    public int GetAdsLimit()
    {
        return IsFreePlayerPercent / 10;
    }

    /// <summary>
    /// Subtracting 100 always clamps the score to 0, then the purchase flag is saved.
    /// </summary>
    public void PurchasedIAP()
    {
        ChangeFreePlayerPercent(-100);

        HavePurchaseIAP = true;

        ES2.Save(HavePurchaseIAP, savePath + "HavePurchaseIAP");
    }

    /// <summary>
    /// Adds point and clamps the score to 0..100, so 95 plus 10 stores 100.
    /// </summary>
    public void ChangeFreePlayerPercent(int point)
    {
        IsFreePlayerPercent += point;
        if (IsFreePlayerPercent > 100)
        {
            IsFreePlayerPercent = 100;
        }
        else if (IsFreePlayerPercent < 0)
        {
            IsFreePlayerPercent = 0;
        }

        ES2.Save(IsFreePlayerPercent, savePath + "IsFreePlayerPercent");
    }

    /// <summary>
    /// Runs at most once per calendar day, raising the score by 2 for paying players and by 10
    /// otherwise. LoadFromFile calls it only when a score was already saved.
    /// </summary>
    public void TodayChangeFreePlayer()
    {
        if (TodayChangeFreePlayerDate == DateTime.Now.Date)
        {
            return;
        }

        if (HavePurchaseIAP)
        {
            ChangeFreePlayerPercent(2);
        }
        else
        {
            ChangeFreePlayerPercent(10);
        }
        TodayChangeFreePlayerDate = DateTime.Now.Date;

        ES2.Save(TodayChangeFreePlayerDate, savePath + "TodayChangeFreePlayerDate");
    }

    /// <summary>
    /// Once a day, lowers the score by 10 for paying players or by 5 otherwise.
    /// </summary>
    public void TryBuyChangeFreePlayer()
    {
        if(TryBuyChangeFreePlayerDate == DateTime.Now.Date)
        {
            return;
        }

        if (HavePurchaseIAP)
        {
            ChangeFreePlayerPercent(-10);
        }
        else
        {
            ChangeFreePlayerPercent(-5);
        }
        TryBuyChangeFreePlayerDate = DateTime.Now.Date;

        ES2.Save(TryBuyChangeFreePlayerDate, savePath + "TryBuyChangeFreePlayerDate");
    }

    /// <summary>
    /// Once a day, on diamond spending from ChangeDiamonds, lowers the score by 2 for paying
    /// players or by 1 otherwise.
    /// </summary>
    public void CostChangeFreePlayer()
    {
        if (CostFreePlayerDate == DateTime.Now.Date)
        {
            return;
        }

        if (HavePurchaseIAP)
        {
            ChangeFreePlayerPercent(-2);
        }
        else
        {
            ChangeFreePlayerPercent(-1);
        }
        CostFreePlayerDate = DateTime.Now.Date;

        ES2.Save(CostFreePlayerDate, savePath + "CostFreePlayerDate");
    }

    /// <summary>
    /// Once a day, when the shop is opened, applies the same 2 or 1 point drop, tracked by its own
    /// date so it does not block the spending drop.
    /// </summary>
    public void OpenShopChangeFreePlayer()
    {
        if(OpenShopChangeFreePlayerDate == DateTime.Now.Date)
        {
            return;
        }

        if (HavePurchaseIAP)
        {
            ChangeFreePlayerPercent(-2);
        }
        else
        {
            ChangeFreePlayerPercent(-1);
        }
        OpenShopChangeFreePlayerDate = DateTime.Now.Date;

        ES2.Save(OpenShopChangeFreePlayerDate, savePath + "OpenShopChangeFreePlayerDate");
    }
}
