/*
 * Holds every game data table as a serialized list, links each one to the shared query center on
 * Init, and builds filtered views by combining table rows with the player's progress from
 * SaveDataManager. Table rows are read by index through GetData<T>(i), from 0 up to the list's
 * Count, so each view keeps table order within a pass. Shop and achievement views are built in
 * several passes over the same table so that rows are grouped by state. Recipe views merge rows
 * marked learned in the table with rows the save records as learned. A single instance lives
 * across scenes and is reached through Instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class DataManager : DataQueryCenter {

	[SerializeField]
	LevelList _levelList;

	[SerializeField]
	CharacterList _characterList;

	[SerializeField]
	ItemList _itemList;

	[SerializeField]
	ItemGroupList _itemGroupList;

	[SerializeField]
	CraftList _craftList;
	
	[SerializeField]
	ObjectGroupList _objGroupList;
	
	[SerializeField]
	ObjectEnemyList _objEnemyList;
	
	[SerializeField]
	ObjectInteractionList _objInteractionList;
	
	[SerializeField]
	ObjectPropList _objPropList;
	
	[SerializeField]
	ObjectResList _objResList;
	
	[SerializeField]
	ObjectShrineList _objShrineList;
	
	[SerializeField]
	ObjectTrapList _objTrapList;

	[SerializeField]
	CombatLevelList _combatLevelList;

	[SerializeField]
	MonsterList _monsterList;

	[SerializeField]
	CombatBuffList _combatBuffList;

	[SerializeField]
	EquipList _equipList;

	[SerializeField]
	BasicSettingList _basicSettingList;
	
	[SerializeField]
	ResearchBlackSmithList _researchBlackSmithList;

	[SerializeField]
	ResearchCarpenterList _researchCarpenterList;

	[SerializeField]
	ResearchTailorList _researchTailorList;

	[SerializeField]
	ResearchCookList _researchCookList;

	[SerializeField]
	ResearchAlchemyList _researchAlchemyList;

	[SerializeField]
	ResearchStatueList _researchStatueList;

	[SerializeField]
	ResearchHomeList _researchHomeList;

	[SerializeField]
	QuestList _questList;

	[SerializeField]
	CampaignList _campaignList;

	[SerializeField]
	RelicsList _relicsList;

	[SerializeField]
	ResearchCraftList _researchCraftList;

	[SerializeField]
	ResearchVillageList _researchVillageList;

	[SerializeField]
	ResearchShrineList _researchShrineList;

	[SerializeField]
	IAPList _iapList;

	[SerializeField]
	ShopList _shopList;

	[SerializeField]
	ObjectExitList _exitList;

	[SerializeField]
	AchievementList _achievementList;

	[SerializeField]
	EndlessList _endlessList;

	[SerializeField]
	EndlessBuyAttrList _endlessBuyAttrList;

	[SerializeField]
	PetList _petList;

	/// <summary>
	/// Set by the first Awake to run and cleared only by that same instance's OnDestroy.
	/// </summary>
	private static DataManager __inst;

	public override void Init(BehaviourExPool pool = null)
	{
		// base.Init runs first so the id query has its -1 null value in place before any list is
		// linked to this center. A new table field gets no link unless a matching call is added
		// below.
		base.Init(pool);
		_levelList.SetQueryCenter(this);
		_characterList.SetQueryCenter(this);
		_itemList.SetQueryCenter(this);
		_itemGroupList.SetQueryCenter(this);
		_craftList.SetQueryCenter(this);
		_objGroupList.SetQueryCenter(this);
		_objEnemyList.SetQueryCenter(this);
		_objInteractionList.SetQueryCenter(this);
		_objPropList.SetQueryCenter(this);
		_objResList.SetQueryCenter(this);
		_objShrineList.SetQueryCenter(this);
		_objTrapList.SetQueryCenter(this);
		_combatLevelList.SetQueryCenter(this);
		_monsterList.SetQueryCenter(this);
		_combatBuffList.SetQueryCenter(this);
		_equipList.SetQueryCenter(this);
		_basicSettingList.SetQueryCenter(this);
		_researchBlackSmithList.SetQueryCenter(this);
		_researchCarpenterList.SetQueryCenter(this);
		_researchTailorList.SetQueryCenter(this);
		_researchCookList.SetQueryCenter(this);
		_researchAlchemyList.SetQueryCenter(this);
		_researchStatueList.SetQueryCenter(this);
		_researchHomeList.SetQueryCenter(this);
		_questList.SetQueryCenter(this);
		_campaignList.SetQueryCenter(this);
		_relicsList.SetQueryCenter(this);
		_researchCraftList.SetQueryCenter(this);
		_researchVillageList.SetQueryCenter(this);
		_researchShrineList.SetQueryCenter(this);
		_iapList.SetQueryCenter(this);
		_shopList.SetQueryCenter(this);
		_exitList.SetQueryCenter(this);
		_achievementList.SetQueryCenter(this);
		_endlessList.SetQueryCenter(this);
		_endlessBuyAttrList.SetQueryCenter(this);
		_petList.SetQueryCenter(this);
	}

	/// <summary>
	/// Each count below is the size of one table; the GetData&lt;T&gt;(i) loops in this class read
	/// rows 0 to Count - 1 of the matching table.
	/// </summary>
	public int EndlessBuyAttrListCount
	{
		get { return _endlessBuyAttrList.Count; }
	}

	public int EndlessListCount
	{
		get { return _endlessList.Count; }
	}

    public int CharacterListCount
    {
        get { return _characterList.Count; }
    }

    public int AchievementListCount
    {
        get { return _achievementList.Count; }
    }

	public int ResearchVillageListCount
	{
		get { return _researchVillageList.Count; }
	}

    public int LevelListCount
	{
		get { return _levelList.Count; }
	}

	public int CombatLevelCount
	{
		get { return _combatLevelList.Count; }
	}

    public int CraftListCount
    {
        get { return _craftList.Count; }
    }

	public int StatueListCount
	{
		get { return _researchStatueList.Count; }
	}

    public int ResearchShrineListCount
    {
        get { return _researchShrineList.Count; }
    }

    public int CarpenterListCount
    {
        get { return _researchCarpenterList.Count; }
    }
    //黑铁之家
    public int BlackSmithListCount
    {
        get { return _researchBlackSmithList.Count; }
    }
    //裁缝
    public int TailorListCount
    {
        get { return _researchTailorList.Count; }
    }
    //厨师
    public int CookListCount
    {
        get { return _researchCookList.Count; }
    }
    //炼金
    public int AlchemyListCount
    {
        get { return _researchAlchemyList.Count; }
    }
    //home
    public int HomeListCount
    {
        get { return _researchHomeList.Count; }
    }
	//iap
	public int IAPCount
	{
		get { return _iapList.Count; }
	}

    //-------------------------------------

	public List<AchievementInfo> GetShowAchievementList()
	{
		// Builds the display order in three passes: first achievements that are unlocked but not
		// yet rewarded, then ones not yet unlocked, then rewarded ones flagged
		// VisibleAfterComplete. The first two passes show an achievement only when its UnlockBy is
		// empty or that UnlockBy achievement has been rewarded. A rewarded achievement without
		// VisibleAfterComplete is left out entirely.
		List<AchievementInfo> retList = new List<AchievementInfo>();

		for(int i=0; i<_achievementList.Count; i++){
			AchievementInfo data = GetData<AchievementInfo>(i);
			if(!SaveDataManager.Instance.HaveRewardedAchievement(data.key)){
				if(SaveDataManager.Instance.HaveUnlockedAchievement(data.key)){
					if(data.UnlockBy == string.Empty || SaveDataManager.Instance.HaveRewardedAchievement(data.UnlockBy)){
						retList.Add(data);
					}
				}
			}
		}
		//	Not Finished
		for(int i=0; i<_achievementList.Count; i++){
			AchievementInfo data = GetData<AchievementInfo>(i);
			if(!SaveDataManager.Instance.HaveUnlockedAchievement(data.key)){
				if(data.UnlockBy == string.Empty || SaveDataManager.Instance.HaveRewardedAchievement(data.UnlockBy)){
					retList.Add(data);
				}
			}
		}
		//	Finished
		for(int i=0; i<_achievementList.Count; i++){
			AchievementInfo data = GetData<AchievementInfo>(i);
			if(SaveDataManager.Instance.HaveRewardedAchievement(data.key) && data.VisibleAfterComplete){
				retList.Add(data);
			}
		}

		return retList;
	}

	public List<ShopInfo> GetInShopList()
	{
		// The first pass keeps rows in table order and skips RepeatType "hidden" and "avaliable"
		// rows, "once" rows already bought or whose UnlockBy item has not been bought, and "daily"
		// rows of the DailyGiftGroup or AddFood types whose gift was already taken. Rows of any
		// other RepeatType pass with no check.
		List<ShopInfo> retList = new List<ShopInfo>();
		
		for(int i=0; i<_shopList.Count; i++){
			ShopInfo data = GetData<ShopInfo>(i);
			if(data.RepeatType == "hidden")
				continue;
			if(data.RepeatType == "once"){
				if(SaveDataManager.Instance.HavePurchasedShopItem(data.key) || 
				   (data.UnlockBy != string.Empty && !SaveDataManager.Instance.HavePurchasedShopItem(data.UnlockBy)))
					continue;
			}else if(data.RepeatType == "daily"){
				if(data.FunctionType == "DailyGiftGroup" && SaveDataManager.Instance.HaveGetDailyGift()){
					continue;
				}
				if(data.FunctionType == "AddFood" && SaveDataManager.Instance.HaveGetDailyPetGift()){
					continue;
				}
			}else if(data.RepeatType == "avaliable"){
				continue;
			}
			retList.Add(data);
		}
		// The second pass appends bought "once" rows flagged VisibleAfterPurchase, so they always
		// come after every purchasable row.
		for(int i=0; i<_shopList.Count; i++){
			ShopInfo data = GetData<ShopInfo>(i);
			if(data.RepeatType == "once")
				if(SaveDataManager.Instance.HavePurchasedShopItem(data.key) && data.VisibleAfterPurchase)
					retList.Add(data);
		}
		return retList;
	}

	public ShopInfo GetADShowInfo()
	{
		// Returns the shop row offered for watching an ad, or null when no rewarded ad is ready,
		// the ad manager check fails, today's watch count has reached AdPerDay, or the cooldown
		// has not ended. Example: with NextAdTime 30 seconds ahead, TotalSeconds is 30 > 0 and
		// null is returned; once that time passes, the first "avaliable" row in table order is
		// returned.
		int maxShow = GameManager.AdPerDay;
		if(!Heyzap.HZIncentivizedAd.IsAvailable() || !GameADManager.Instance.CheckHeyzapState(true) || SaveDataManager.Instance.GetDailyWatchAds() >= maxShow){
			return null;
		}
		if((SaveDataManager.Instance.NextAdTime - DateTime.Now).TotalSeconds > 0){
			return null;
		}
		for(int i=0; i<_shopList.Count; i++){
			ShopInfo data = GetData<ShopInfo>(i);
			if(data.RepeatType == "avaliable"){
				return data;
			}
		}
		return null;
	}

    //////////////////
    public List<ResearchCraftInfo> GetRecipeList()
    {
        // Returns every craft research row with no filter, in table order.
        List<ResearchCraftInfo> retList = new List<ResearchCraftInfo>();
        
        for(int i=0; i<_researchCraftList.Count; i++){
			ResearchCraftInfo data = GetData<ResearchCraftInfo>(i);
			retList.Add(data);
        }
        return retList;
    }

	public List<string> GetHaveRecipe()
	{
		// Collects the ReseachPara value of each known recipe from the five workshop lists, in
		// blacksmith, carpenter, tailor, cook, alchemy order. A value already added by an earlier
		// list is skipped, so the result has no duplicates.
		List<string> retList = new List<string>();

		List<ResearchBlackSmithInfo> black = GetBlacksmithRecipe();
		for(int i=0; i<black.Count; i++){
			if(!retList.Contains(black[i].ReseachPara))
				retList.Add(black[i].ReseachPara);
		}
		List<ResearchCarpenterInfo> carp = GetCarpenterRecipe();
		for(int i=0; i<carp.Count; i++){
			if(!retList.Contains(carp[i].ReseachPara))
				retList.Add(carp[i].ReseachPara);
		}
		List<ResearchTailorInfo> tai = GetTailorRecipe();
		for(int i=0; i<tai.Count; i++){
			if(!retList.Contains(tai[i].ReseachPara))
				retList.Add(tai[i].ReseachPara);
		}
		List<ResearchCookInfo> cook = GetCookRecipe();
		for(int i=0; i<cook.Count; i++){
			if(!retList.Contains(cook[i].ReseachPara))
				retList.Add(cook[i].ReseachPara);
		}
		List<ResearchAlchemyInfo> al = GetAlchemyRecipe();
		for(int i=0; i<al.Count; i++){
			if(!retList.Contains(al[i].ReseachPara))
				retList.Add(al[i].ReseachPara);
		}
		return retList;
	}

    public List<ResearchBlackSmithInfo> GetBlacksmithRecipe()
    {
        // A recipe row counts as known when the table marks it Learned or the save records it as
        // learned by key; the carpenter, tailor, cook and alchemy versions below use the same rule
        // with their own save checks.
        List<ResearchBlackSmithInfo> retList = new List<ResearchBlackSmithInfo>();

        for(int i=0; i<_researchBlackSmithList.Count; i++){
		    ResearchBlackSmithInfo data = GetData<ResearchBlackSmithInfo>(i);
		    if(data.IsRecipe()){
		    	if(data.Learned || SaveDataManager.Instance.HaveLearnedBlackSmith(data.key)){
		    	    retList.Add(data);
		    	}
		    }
        }
        return retList;
    }

	public int GetBlacksmithOrderCount()
	{
		// Sums the integer ReseachPara of order-count rows marked Learned in the table, then adds
		// the count kept in the save. Unlike the recipe lists, the save's per-row learned state is
		// not checked here. Example: learned rows "1" and "2" with a saved count of 4 give 7. A
		// non-integer ReseachPara makes int.Parse throw.
		int retCount = 0;
		
		for(int i=0; i<_researchBlackSmithList.Count; i++){
			ResearchBlackSmithInfo data = GetData<ResearchBlackSmithInfo>(i);
			if(data.IsOrderCount() && data.Learned){
				retCount += int.Parse(data.ReseachPara);
			}
		}
		retCount += SaveDataManager.Instance.GetBlackSmithOrderCount();
		return retCount;
	}

    public List<ResearchCarpenterInfo> GetCarpenterRecipe()
    {
        List<ResearchCarpenterInfo> retList = new List<ResearchCarpenterInfo>();

        for(int i=0; i<_researchCarpenterList.Count; i++){
			ResearchCarpenterInfo data = GetData<ResearchCarpenterInfo>(i);
		    if(data.IsRecipe()){
			    if(data.Learned || SaveDataManager.Instance.HaveLearnedCarpenter(data.key)){
				    retList.Add(data);
			    }
		    }
		}
        return retList;
    }

	public int GetCarpenterOrderCount()
	{
		// Same sum as GetBlacksmithOrderCount, over the carpenter table and the carpenter count in
		// the save.
		int retCount = 0;
		
		for(int i=0; i<_researchCarpenterList.Count; i++){
			ResearchCarpenterInfo data = GetData<ResearchCarpenterInfo>(i);
			if(data.IsOrderCount() && data.Learned){
				retCount += int.Parse(data.ReseachPara);
			}
		}
		
		retCount += SaveDataManager.Instance.GetCarpenterOrderCount();

		return retCount;
	}

    public List<ResearchTailorInfo> GetTailorRecipe()
    {
        List<ResearchTailorInfo> retList = new List<ResearchTailorInfo>();

        for(int i=0; i<_researchTailorList.Count; i++){
			ResearchTailorInfo data = GetData<ResearchTailorInfo>(i);
		    if(data.IsRecipe()){
			    if(data.Learned || SaveDataManager.Instance.HaveLearnedTailor(data.key)){
				    retList.Add(data);
			    }
		    }
		}
        return retList;
    }

	public int GetTailorOrderCount()
	{
		int retCount = 0;
		
		for(int i=0; i<_researchTailorList.Count; i++){
			ResearchTailorInfo data = GetData<ResearchTailorInfo>(i);
			if(data.IsOrderCount() && data.Learned){
				retCount += int.Parse(data.ReseachPara);
			}
		}
		retCount += SaveDataManager.Instance.GetTailorOrderCount();
		return retCount;
	}

	public List<ResearchCookInfo> GetCookRecipe()
    {
        List<ResearchCookInfo> retList = new List<ResearchCookInfo>();

        for(int i=0; i<_researchCookList.Count; i++){
            ResearchCookInfo data = GetData<ResearchCookInfo>(i);
            if(data.IsRecipe()){
                if(data.Learned || SaveDataManager.Instance.HaveLearnedCook(data.key)){
                    retList.Add(data);
                }
            }
        }
        return retList;
    }

	public int GetCookOrderCount()
	{
		int retCount = 0;
		
		for(int i=0; i<_researchCookList.Count; i++){
			ResearchCookInfo data = GetData<ResearchCookInfo>(i);
			if(data.IsOrderCount() && data.Learned){
				retCount += int.Parse(data.ReseachPara);
			}
		}
		retCount += SaveDataManager.Instance.GetCookOrderCount();
		return retCount;
	}

    public List<ResearchAlchemyInfo> GetAlchemyRecipe()
    {
        List<ResearchAlchemyInfo> retList = new List<ResearchAlchemyInfo>();

        for(int i=0; i<_researchAlchemyList.Count; i++){
            ResearchAlchemyInfo data = GetData<ResearchAlchemyInfo>(i);
			if(data.IsRecipe()){
		     	if(data.Learned || SaveDataManager.Instance.HaveLearnedAlchemy(data.key)){
					retList.Add(data);
				}
            }
        }
        return retList;
    }

	public int GetAlchemyOrderCount()
	{
		int retCount = 0;
		
		for(int i=0; i<_researchAlchemyList.Count; i++){
			ResearchAlchemyInfo data = GetData<ResearchAlchemyInfo>(i);
			if(data.IsOrderCount() && data.Learned){
				retCount += int.Parse(data.ReseachPara);
			}
		}
		retCount += SaveDataManager.Instance.GetAlchemyOrderCount();
		return retCount;
	}

	public List<string> GetActiveQuest()
	{
		// Returns keys, not rows, of non-main quests whose UnlockByQuest is empty or already
		// passed; main quests are left out here and returned by GetMainQuest.
		List<string> retList = new List<string>();

		for(int i=0; i<_questList.Count; i++){
			QuestLevelInfo info = GetData<QuestLevelInfo>(i);
			if(info.UnlockByQuest == string.Empty || SaveDataManager.Instance.HavePassLevel(info.UnlockByQuest)){
				if(info.QuestType != "main")
					retList.Add(info.key);
			}
		}

		return retList;
	}

	public List<QuestLevelInfo> GetMainQuest()
	{
		// Returns every main quest row, whatever its unlock state.
		List<QuestLevelInfo> retList = new List<QuestLevelInfo>();
		
		for(int i=0; i<_questList.Count; i++){
			QuestLevelInfo info = GetData<QuestLevelInfo>(i);
			if(info.QuestType == "main"){
				retList.Add(info);
			}
		}
		
		return retList;
	}

	public List<PetInfo> GetAllPetInfo()
	{
		List<PetInfo> retList = new List<PetInfo>();
		for(int i=0; i<_petList.Count; i++){
			PetInfo info = GetData<PetInfo>(i);
			retList.Add(info);
		}
		return retList;
	}

	public Dictionary<string, IAPInfo> GetAllIapInfo()
	{
		// Keys each row by its key; Dictionary.Add throws ArgumentException if two rows share a
		// key.
		Dictionary<string, IAPInfo> retDic = new Dictionary<string, IAPInfo>();
		for(int i=0; i<_iapList.Count; i++){
			IAPInfo info = GetData<IAPInfo>(i);
			retDic.Add(info.key, info);
		}
		return retDic;
	}

    public int GetIntSetting(string key)
    {
        // Resolves the setting key to a row id, then reads that row; when no row comes back the
        // result is 0. The stored Value must be an integer string or int.Parse throws.
        int id = GetId<BasicSettingInfo>(key);
        BasicSettingInfo itemInfo = GetData<BasicSettingInfo>(id);
	    if(itemInfo != null){
		    return int.Parse(itemInfo.Value);
	    }
        return 0;
    }

    public float GetFloatSetting(string key)
    {
        int id = GetId<BasicSettingInfo>(key);
        BasicSettingInfo itemInfo = GetData<BasicSettingInfo>(id);
	    if(itemInfo != null){
		    // Parsed with the invariant culture, so "1.5" reads as 1.5 whatever the device locale.
		    return float.Parse(itemInfo.Value, CultureInfo.InvariantCulture);
	    }
        return 0.0f;
    }

    public string GetStrSetting(string key)
    {
        int id = GetId<BasicSettingInfo>(key);
        BasicSettingInfo itemInfo = GetData<BasicSettingInfo>(id);
	    if(itemInfo != null){
		    return itemInfo.Value;
	    }
        // Returns null, not an empty string, when no row comes back.
        return null;
    }

    //------------------------------------
    protected override void Awake()
    {
        // A second DataManager destroys itself before base.Awake runs, leaving the first instance
        // and its data in place; the surviving instance is kept across scene loads.
        if(__inst != null){
            DestroyObject(this);
            return;
        }
        base.Awake();
        __inst = this;
        DontDestroyOnLoad(this);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Only the registered instance clears the static, so destroying a duplicate leaves
        // Instance pointing at the live one.
        if(__inst == this) {
            __inst = null;
        }
    }

    public static DataManager Instance
    {
        get { return __inst; }
    }
}
