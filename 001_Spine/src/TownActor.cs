/*
 * Drives one clickable object in the town scene, with its behaviour chosen by townActorType. Start
 * registers two dispatcher events, finds child Spine animations by name, sets locked or unlocked
 * visuals and then calls UpdateBuilding once; OnDestroy removes the two registrations.
 * UpdateBuilding and CanUpgrade read save and table data to pick animations and the reminder
 * badge. Every frame, Update re-queues idle animations on a random timer. For buildings whose
 * bonus interval is positive, it also shows or hides the bonus badge and keeps
 * GameManager.getCoinBuildList in step. Taps go through SelectBuilding, ClickBuilding or SelectMe
 * to UI panels, and BonusCoin pays a weighted random coin reward and restarts that building's
 * bonus timer.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;
using System;

public class TownActor : MonoBehaviour {
	/// <summary>
	/// Role of this object; nearly every method branches on it, and Start's child lookups depend on
	/// it, so a prefab must have the children its type needs.
	/// </summary>
	public enum TownActorType {home, cafe, store, blacksmith, magic, shield, cloth, statue, hero
		, entrance, building, balloon, entrance2 ,Nest};
	public TownActorType townActorType;
	/// <summary>
	/// Set only for the building type, from the parent GameObject's name in Start; it is the key
	/// into ResearchVillageInfo and into save data. For other types it stays empty, yet
	/// ClickBuilding still looks it up.
	/// </summary>
	protected string BuildingType = string.Empty;

	/// <summary>
	/// Indexed by SetEmotion: UpdateEmotion uses 0 for nothing running, 1 for research complete and
	/// 2 for research in progress, so at least three entries are needed.
	/// </summary>
	public GameObject[] EmotionObj;
	public GameObject BonusObj;
	public GameObject BonusEffectObj;
	/// <summary>
	/// Upgrade reminder badge. UpdateBuilding sets it without a null check for Nest and entrance,
	/// so those prefabs must assign it.
	/// </summary>
	public GameObject RemindObj = null;
	public TextMesh AddCoinsText;
	public TextMesh TimeText;

	/// <summary>
	/// Found from the "LockText" child only for the building type.
	/// </summary>
	protected TextMesh LockLevelText;

	/// <summary>
	/// actorAnimation is found for every type except statue, entrance, entrance2 and home; the
	/// empty, building and shadow animations only for buildings; the three extra layers below only
	/// for the "Shrine" building.
	/// </summary>
	protected SkeletonAnimation emptyAnimation = null;
	protected SkeletonAnimation buildingAnimation = null;
	protected SkeletonAnimation actorAnimation = null;
	protected SkeletonAnimation shadowAnimation = null;

	protected SkeletonAnimation building2Animation = null;
	protected SkeletonAnimation building3Animation = null;
	protected SkeletonAnimation building4Animation = null;

	/// <summary>
	/// Seconds left until Update queues another idle loop.
	/// </summary>
	private float randomTime;


	/// <summary>
	/// Mirrors the two registrations in Start so the dispatcher stops calling handlers on a
	/// destroyed actor.
	/// </summary>
	void OnDestroy() {
		GameEventDispatcher.Instance.Unregister(EventNames.UpdateTownBuilding, UpdateBuilding);
		GameEventDispatcher.Instance.Unregister(EventNames.UpateBuildCoin, UpateBuildCoin);
	}

	void Start () {
		GameEventDispatcher.Instance.Register(EventNames.UpdateTownBuilding,UpdateBuilding,200);
		GameEventDispatcher.Instance.Register(EventNames.UpateBuildCoin,UpateBuildCoin,200);

		// The integer Range excludes 50, so the draw is 20 to 49 and the first delay is 2.0 to 4.9
		// seconds, which staggers actors.
		randomTime = (float)UnityEngine.Random.Range(20, 50) /10;

		// The types skipped here must never reach code that uses actorAnimation; Update and
		// SelectBuilding skip these same types, among others.
		if ((townActorType != TownActorType.statue) && (townActorType != TownActorType.entrance)
			&& (townActorType != TownActorType.entrance2)
			&& (townActorType != TownActorType.home)) {
			actorAnimation = transform.Find ("ActorSpine").gameObject.GetComponent<SkeletonAnimation> ();
		}

		if (townActorType == TownActorType.building) {
			emptyAnimation = transform.Find ("EmptySpine").gameObject.GetComponent<SkeletonAnimation> ();
			buildingAnimation = transform.Find ("BuildingSpine").gameObject.GetComponent<SkeletonAnimation> ();
			shadowAnimation = transform.Find("ShadowSpine").gameObject.GetComponent<SkeletonAnimation>();
			// The building key comes from the scene hierarchy, so renaming the parent object
			// changes which table row and save entry this actor uses.
			BuildingType = transform.parent.gameObject.name;
			if (BuildingType == "Shrine") {
				building2Animation = transform.Find ("BuildingSpine2").gameObject.GetComponent<SkeletonAnimation> ();
				building3Animation = transform.Find ("BuildingSpine3").gameObject.GetComponent<SkeletonAnimation> ();
				building4Animation = transform.Find ("BuildingSpine4").gameObject.GetComponent<SkeletonAnimation> ();
				LockLevelText = transform.Find ("LockText").gameObject.GetComponent<TextMesh> ();
				int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
				ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
				// Locked when UnlockByQuest names a level that has not been passed: the lock text
				// shows that row's LevelName and the empty plot plays "Level_1". Otherwise the
				// lock text is hidden and the plot plays "Level_2".
				if(info.UnlockByQuest != string.Empty && !SaveDataManager.Instance.HavePassLevel(info.UnlockByQuest)) {
					LockLevelText.text = info.LevelName;
					emptyAnimation.AnimationState.SetAnimation (0, "Level_1", true);
				} else {
					if(LockLevelText != null)
						LockLevelText.gameObject.SetActive (false);
					emptyAnimation.AnimationState.SetAnimation (0, "Level_2", true);
				}
			} else {
				LockLevelText = transform.Find ("LockText").gameObject.GetComponent<TextMesh> ();
				int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
				ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
				if(info.UnlockByQuest != string.Empty && !SaveDataManager.Instance.HavePassLevel(info.UnlockByQuest)) {
					LockLevelText.text = info.LevelName;
					emptyAnimation.AnimationState.SetAnimation (0, "Level_1", true);
				} else {
					if(LockLevelText != null)
						LockLevelText.gameObject.SetActive (false);
					emptyAnimation.AnimationState.SetAnimation (0, "Level_2", true);
				}

				// Computes the same badge state that Update computes each frame, so the badge and
				// getCoinBuildList are correct before the first Update.
				if (info.BonusInterval > 0) {
					int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
					if (level > 0 && SaveDataManager.Instance.CanGetBuildingBonus(BuildingType)) {
						if (BonusObj != null)
							BonusObj.SetActive (true);
					} else if (BonusObj != null)
						BonusObj.SetActive (false);

					bool isInList = GameManager.getCoinBuildList.Contains (this);
					// Keeps this actor in GameManager.getCoinBuildList exactly while its bonus
					// badge is shown; the Contains check prevents duplicate entries.
					if (BonusObj.activeSelf) {
						if (!isInList)
							GameManager.getCoinBuildList.Add(this);
					} else if (isInList) {
						GameManager.getCoinBuildList.Remove(this);
					}
				}
			}
		}

		// Must run after the lookups above, because UpdateBuilding uses the found animations and
		// BuildingType.
		UpdateBuilding(new EventArgs());
	}

	/// <summary>
	/// Refresh handler for the UpdateTownBuilding event, also called from Start. Every path returns
	/// false.
	/// </summary>
	public bool UpdateBuilding(EventArgs args) {
		if (townActorType == TownActorType.balloon) {
			// Balloon plays "idle_1" while an achievement can be claimed, otherwise "idle".
			if (SaveDataManager.Instance.HaveCanClaimAchievement ())
				actorAnimation.AnimationState.SetAnimation (0, "idle_1", true);
			else
				actorAnimation.AnimationState.SetAnimation (0, "idle", true);
			return false;
		}

		if (townActorType == TownActorType.store) {
			// Store plays "idle_2" while either daily gift is unclaimed. If all ad conditions
			// hold, it returns without changing the current animation; otherwise it plays "idle".
			if (!SaveDataManager.Instance.HaveGetDailyGift() || !SaveDataManager.Instance.HaveGetDailyPetGift()) {
				actorAnimation.AnimationState.SetAnimation (0, "idle_2", true);
				return false;
			}

			// Zero or negative once NextAdTime has been reached, which the ad check below
			// requires.
			TimeSpan time = SaveDataManager.Instance.NextAdTime - DateTime.Now;
			int dayad = GameManager.AdPerDay;
			if (SaveDataManager.Instance.GetDailyWatchAds () < dayad && Heyzap.HZIncentivizedAd.IsAvailable () && GameADManager.Instance.CheckHeyzapState (true) && time.TotalSeconds <= 0) {
				return false;
			}

			actorAnimation.AnimationState.SetAnimation (0, "idle", true);
			return false;
		}

		// Nest and entrance set their badge here, then return at the building-type check below.
		if (townActorType == TownActorType.Nest) {
			RemindObj.SetActive (CanUpgrade ());
		}

		if (townActorType == TownActorType.entrance) {
			RemindObj.SetActive (CanUpgrade ());
		}

		if (townActorType != TownActorType.building) {
			return false;
		}
			
		int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
		// Level 0 shows only the empty plot. Any higher level hides the plot and shows the
		// building.
		if (level == 0) {
			emptyAnimation.gameObject.SetActive (true);
			buildingAnimation.gameObject.SetActive (false);
			actorAnimation.gameObject.SetActive (false);
			shadowAnimation.gameObject.SetActive(false);
		} else {
			emptyAnimation.gameObject.SetActive (false);
			buildingAnimation.gameObject.SetActive (true);
			if (BuildingType == "Shrine") {
				actorAnimation.gameObject.SetActive (false);
				shadowAnimation.gameObject.SetActive (false);
				building2Animation.gameObject.SetActive (true);
				building3Animation.gameObject.SetActive (true);
				building4Animation.gameObject.SetActive (true);
				// All four Shrine layers share one animation name built from the level, e.g. level
				// 3 gives "Level_03".
				buildingAnimation.AnimationState.SetAnimation (0, "Level_0" + level, true);
				building2Animation.AnimationState.SetAnimation (0, "Level_0" + level, true);
				building3Animation.AnimationState.SetAnimation (0, "Level_0" + level, true);
				building4Animation.AnimationState.SetAnimation (0, "Level_0" + level, true);
			} else {
				actorAnimation.gameObject.SetActive (true);
				shadowAnimation.gameObject.SetActive (true);
				int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
				ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
				// A row with Lv2Cost 0 always plays "level1"; otherwise the name tracks the level,
				// e.g. level 2 gives "level2".
				if (info.Lv2Cost == 0) {
					buildingAnimation.AnimationState.SetAnimation (0, "level1", true);
				} else {
					buildingAnimation.AnimationState.SetAnimation (0, "level" + level, true);
				}
			}
		}
		if (RemindObj != null) {
			RemindObj.SetActive (CanUpgrade ());
		}
		return false;
	}

	/// <summary>
	/// Decides whether the reminder badge should show. For buildings it returns false while locked,
	/// then checks by kind: for "Craft", whether any learned recipe below 3 stars or the first
	/// unlearned recipe is affordable; for "Shrine", the cost from the row keyed by the current
	/// level; for other buildings, the cost of the next level. Nest and entrance use their own
	/// rules, and every other case returns false.
	/// </summary>
	bool CanUpgrade() {
		if (townActorType == TownActorType.building) {
			int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
			ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
			if (info.UnlockByQuest != string.Empty && !SaveDataManager.Instance.HavePassLevel(info.UnlockByQuest)) {
				return false;
			}

			if (BuildingType == "Craft") {
				List<ResearchCraftInfo> itemList = DataManager.Instance.GetRecipeList ();
				int count = itemList.Count;
				for(int i=0; i<count; i++) {
					// First pass: learned recipes. The star level picks the cost (0 to
					// Lv1CoinCost, 1 to Lv2CoinCost, 2 to Lv3CoinCost), and 3 stars is skipped.
					if (itemList[i].Learned || SaveDataManager.Instance.HaveLearnedRecipe (itemList[i].key)) {
						int craftindex = DataManager.Instance.GetId<ResearchCraftInfo>(itemList[i].key);
						ResearchCraftInfo info2 = DataManager.Instance.GetData<ResearchCraftInfo>(craftindex);
						int level = SaveDataManager.Instance.GetResearchRecipeStar (itemList [i].key);
						if (level >= 3)
							continue;
						int CoinCost = info2.Lv1CoinCost;
						if (level == 1)
							CoinCost = info2.Lv2CoinCost;
						else if (level == 2)
							CoinCost = info2.Lv3CoinCost;
						// A zero cost never counts, so a table row with no cost raises no
						// reminder.
						if (SaveDataManager.Instance.TotalCoins >= CoinCost && CoinCost > 0)
							return true;
					}
				}
				// Second pass: only the first unlearned recipe in list order is checked against
				// Lv0CoinCost, because the loop breaks after it.
				for(int i=0; i<count; i++) {
					if (!itemList[i].Learned && !SaveDataManager.Instance.HaveLearnedRecipe (itemList[i].key)) {
						int craftindex = DataManager.Instance.GetId<ResearchCraftInfo>(itemList[i].key);
						ResearchCraftInfo info2 = DataManager.Instance.GetData<ResearchCraftInfo>(craftindex);
						if (SaveDataManager.Instance.TotalCoins >= info2.Lv0CoinCost && info2.Lv0CoinCost > 0)
							return true;
						break;
					}
				}
			} else if (BuildingType == "Shrine") {
				int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
				// The table key is the level written as a string, e.g. level 4 looks up "4".
				int levelIndex = DataManager.Instance.GetId<ResearchShrineInfo>((level + ""));
				ResearchShrineInfo levelInfo = DataManager.Instance.GetData<ResearchShrineInfo>(levelIndex);
				if (level < 9 && SaveDataManager.Instance.TotalCoins >= levelInfo.CoinCost) {
					return true;
				}
			} else {
				int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
				// The cost is chosen from the current level: 0 uses Lv1Cost, 1 uses Lv2Cost and 2
				// uses Lv3Cost. Level 3 or more never shows a reminder.
				if (level < 3) {
					int Cost = info.Lv1Cost;
					if (level == 1)
						Cost = info.Lv2Cost;
					else if (level == 2)
						Cost = info.Lv3Cost;
					if (SaveDataManager.Instance.TotalCoins >= Cost && Cost > 0) {
						return true;
					}
				}
			}
		}
		if (townActorType == TownActorType.Nest) {
			// Nest reminds while any pet egg is held; entrance reminds until "main05" is passed.
			return SaveDataManager.PetSaveManager.PetEgg > 0;
		} 
		if (townActorType == TownActorType.entrance) {
			return !SaveDataManager.Instance.HavePassLevel ("main05");
		}
			
		return false;
	}
	
	/// <summary>
	/// Idle replay applies only to cafe, blacksmith, magic, shield, cloth, building and Nest, all
	/// of which had actorAnimation found in Start.
	/// </summary>
	void Update () {
		if ((townActorType != TownActorType.statue) && (townActorType != TownActorType.entrance)
			&& (townActorType != TownActorType.entrance2)
			&& (townActorType != TownActorType.hero) && (townActorType != TownActorType.balloon) 
			&& (townActorType != TownActorType.store) && (townActorType != TownActorType.home)) {
			randomTime -= Time.deltaTime;
			if (randomTime <= 0) {
				// Queues "idle" with a delay equal to the current track's duration so it starts
				// after the playing clip. The next wait is 4.0 to 7.9 seconds.
				actorAnimation.AnimationState.AddAnimation (0, "idle", true, actorAnimation.AnimationState.GetCurrent (0).animation.Duration);
				randomTime = (float)UnityEngine.Random.Range(40, 80) /10;
            }
		}
		if (townActorType == TownActorType.building) {
			// Re-checked every frame so the badge appears as soon as save data reports the bonus
			// is ready.
			int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
			ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
			if (info.BonusInterval > 0) {
				int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
				if (level > 0 && SaveDataManager.Instance.CanGetBuildingBonus (BuildingType)) {
					if (BonusObj != null)
						BonusObj.SetActive (true);
				} else if (BonusObj != null)
					BonusObj.SetActive (false);
				bool isInList = GameManager.getCoinBuildList.Contains (this);
				if (BonusObj.activeSelf) {
					if (!isInList)
						GameManager.getCoinBuildList.Add(this);
				} else if (isInList) {
					GameManager.getCoinBuildList.Remove(this);
				}
			}
			
		}
	}

	/// <summary>
	/// For the six research types, shows the complete face, a remaining-time label with the
	/// in-progress face while time is above 0, or the idle face.
	/// </summary>
	public void UpdateEmotion() {
		if (townActorType == TownActorType.home) {
			if (SaveDataManager.Instance.IsHomeResearchComplete ()) {
				SetEmotion (1);
			} else if (SaveDataManager.Instance.GetHomeResearchTime () > 0) {
				TimeText.text = GetTimeStr(SaveDataManager.Instance.GetHomeResearchTime());
				SetEmotion (2);
			} else {
				SetEmotion (0);
			}
		} else if (townActorType == TownActorType.cafe) {
			if (SaveDataManager.Instance.IsCookResearchComplete ()) {
				SetEmotion (1);
			} else if (SaveDataManager.Instance.GetCookResearchTime () > 0) {
				TimeText.text = GetTimeStr(SaveDataManager.Instance.GetCookResearchTime());
				SetEmotion (2);
			} else {
				SetEmotion (0);
			}
		} else if (townActorType == TownActorType.blacksmith) {
			if (SaveDataManager.Instance.IsBlackSmithResearchComplete ()) {
				SetEmotion (1);
			} else if (SaveDataManager.Instance.GetBlackSmithResearchTime () > 0) {
				TimeText.text = GetTimeStr(SaveDataManager.Instance.GetBlackSmithResearchTime());
				SetEmotion (2);
			} else {
				SetEmotion (0);
			}
		} else if (townActorType == TownActorType.magic) {
			if (SaveDataManager.Instance.IsAlchemyResearchComplete ()) {
				SetEmotion (1);
			} else if (SaveDataManager.Instance.GetAlchemyResearchTime () > 0) {
				TimeText.text = GetTimeStr(SaveDataManager.Instance.GetAlchemyResearchTime());
				SetEmotion (2);
			} else {
				SetEmotion (0);
			}
		} else if (townActorType == TownActorType.shield) {
			if (SaveDataManager.Instance.IsCarpenterResearchComplete ()) {
				SetEmotion (1);
			} else if (SaveDataManager.Instance.GetCarpenterResearchTime () > 0) {
				TimeText.text = GetTimeStr(SaveDataManager.Instance.GetCarpenterResearchTime());
				SetEmotion (2);
			} else {
				SetEmotion (0);
			}
		} else if (townActorType == TownActorType.cloth) {
			if (SaveDataManager.Instance.IsTailorResearchComplete ()) {
				SetEmotion (1);
			} else if (SaveDataManager.Instance.GetTailorResearchTime () > 0) {
				TimeText.text = GetTimeStr(SaveDataManager.Instance.GetTailorResearchTime());
				SetEmotion (2);
			} else {
				SetEmotion (0);
			}
		}
	}

	void SetEmotion(int index) {
		// Does nothing if the target is already active; otherwise hides every entry, then shows
		// the requested one.
		if (!EmotionObj [index].activeSelf) {
			for (int i = 0; i < EmotionObj.Length; i++) {
				EmotionObj [i].SetActive (false);
			}
			EmotionObj [index].SetActive (true);
		}
	}
		
	/// <summary>
	/// Ignored while in game. A ready bonus is collected first and ends the tap. A row with Lv2Cost
	/// 0 does nothing while locked, and opens the recipe panel when built with FunctionType
	/// "OpenCraft", otherwise the upgrade panel. Any other row opens the upgrade panel only once
	/// its unlock level is passed.
	/// </summary>
	public void ClickBuilding() {
		if (SaveDataManager.Instance.IsInGame ())
			return;
		int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
		ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
		if (townActorType == TownActorType.building && info.BonusInterval > 0) {
			int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
			if (level > 0 && SaveDataManager.Instance.CanGetBuildingBonus (BuildingType)) {
				GetBonus ();
				return;
			}
		}
		if (info.Lv2Cost == 0) {
			if(info.UnlockByQuest != string.Empty && !SaveDataManager.Instance.HavePassLevel(info.UnlockByQuest)) {
				return;
			}
			if (SaveDataManager.Instance.GetTownBuildingLevel (BuildingType) > 0 && info.FunctionType == "OpenCraft") {
				UIManager.Instance.DisplayUI (UINames.UI_RECIPE_PANEL);
			} else {
				GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_BUILDING_UPGRADE_PANEL);
				UIBuildingUpgradePanel upgradePanel = uiObj.GetComponent<UIBuildingUpgradePanel>();
				upgradePanel.Init(BuildingType);
			}
		} else if (SaveDataManager.Instance.HavePassLevel(info.UnlockByQuest)) {
			GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_BUILDING_UPGRADE_PANEL);
			UIBuildingUpgradePanel upgradePanel = uiObj.GetComponent<UIBuildingUpgradePanel>();
			upgradePanel.Init(BuildingType);
		}
	}
	
	/// <summary>
	/// Tap entry point. Buildings go to ClickBuilding; other types play an interact animation where
	/// they have one and open their panel.
	/// </summary>
	public void SelectBuilding() {
		if (SaveDataManager.Instance.IsInGame ())
			return;
		if(townActorType == TownActorType.building) {
			ClickBuilding();
		} else {
			if((townActorType != TownActorType.statue) && (townActorType != TownActorType.entrance)
				&& (townActorType != TownActorType.entrance2)
				&& (townActorType != TownActorType.home) && (townActorType != TownActorType.balloon) 
				&& (townActorType != TownActorType.store)
				&& (townActorType != TownActorType.Nest)) {
				// Plays "interact" once, then queues "idle" after its duration; GetCurrent(0)
				// returns the interact entry just set.
				actorAnimation.AnimationState.SetAnimation (0, "interact", false);
				actorAnimation.AnimationState.AddAnimation (0, "idle", true, actorAnimation.AnimationState.GetCurrent (0).animation.Duration);
			}
			if (townActorType == TownActorType.entrance) {
				UIManager.Instance.DisplayUI (UINames.UI_MISSION_PANEL);
			} else if (townActorType == TownActorType.entrance2) {
				if (SaveDataManager.Instance.HavePassLevel ("main05")) {
					UIManager.Instance.DisplayUI (UINames.UI_START_ENDLESS_PANEL);
				} else {
					// Before "main05" is passed, endless mode shows a localized notice instead of
					// its panel.
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table["ids_notice_endlessmode"]);
				}
				
			} else if (townActorType == TownActorType.statue) {
				UIManager.Instance.DisplayUI (UINames.UI_STATUE_PANEL);
			} else if (townActorType == TownActorType.store) {
				UIManager.Instance.DisplayUI (UINames.UI_SHOP_PANEL);
			} else if (townActorType == TownActorType.home) {
				UIManager.Instance.DisplayUI (UINames.UI_CHARACTER_PANEL);
			} else if (townActorType == TownActorType.balloon) {
				UIManager.Instance.DisplayUI (UINames.UI_ACHIEVEMENT_PANEL);
			} else if (townActorType == TownActorType.cafe || 
				townActorType == TownActorType.blacksmith || townActorType == TownActorType.magic ||
				townActorType == TownActorType.shield || townActorType == TownActorType.cloth) {
				// Invoke with zero delay runs ShowRDPanel through Unity's scheduled calls rather
				// than directly here.
				Invoke ("ShowRDPanel", 0);
			} else if (townActorType == TownActorType.Nest) {
				UIManager.Instance.DisplayUI (UINames.UI_SELECT_PET);
			}
		}
	}

	/// <summary>
	/// For research types, a finished research shows the completion panel, records it with the
	/// matching Add call and refreshes town levels. A "speed_inc" research also resets that shop's
	/// order time (home has no such step), and the method then returns. Without finished research,
	/// magic opens the recipe panel and the other types open the upgrade panel.
	/// </summary>
	public void SelectMe () {
		if (townActorType == TownActorType.blacksmith) {
			if (SaveDataManager.Instance.IsBlackSmithResearchComplete ()) {
				GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_RESEARCH_COMPLETE_PANEL);
				UIResearchCompletePanel RPanel = uiObj.GetComponent<UIResearchCompletePanel>();
				// The research info is fetched before AddBlackSmithResearch is called; the same
				// order holds in every branch below.
				ResearchBlackSmithInfo info = SaveDataManager.Instance.GetNextResearchBlackSmith();
				RPanel.Init(info.ResearchType, info.key, info.ReseachPara);
				SaveDataManager.Instance.AddBlackSmithResearch();
				GameTown.Instance.UpdateBuildingLevel();
				if (info.ResearchType == "speed_inc") {
					SaveDataManager.Instance.ResetBlackSmithOrderTime();
				}
				return;
			}
		} else if (townActorType == TownActorType.cafe) {
			if (SaveDataManager.Instance.IsCookResearchComplete ()) {
				GameObject uiObj = UIManager.Instance.DisplayUI (UINames.UI_RESEARCH_COMPLETE_PANEL);
				UIResearchCompletePanel RPanel = uiObj.GetComponent<UIResearchCompletePanel> ();
				ResearchCookInfo info = SaveDataManager.Instance.GetNextResearchCook ();
				RPanel.Init (info.ResearchType, info.key, info.ReseachPara);
				SaveDataManager.Instance.AddCookResearch ();
				GameTown.Instance.UpdateBuildingLevel ();
				if (info.ResearchType == "speed_inc") {
					SaveDataManager.Instance.ResetCookOrderTime ();
				}
				return;
			}
		} else if (townActorType == TownActorType.magic) {
			if (SaveDataManager.Instance.IsAlchemyResearchComplete ()) {
				GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_RESEARCH_COMPLETE_PANEL);
				UIResearchCompletePanel RPanel = uiObj.GetComponent<UIResearchCompletePanel>();
				ResearchAlchemyInfo info = SaveDataManager.Instance.GetNextResearchAlchemy();
				RPanel.Init(info.ResearchType, info.key, info.ReseachPara);
				SaveDataManager.Instance.AddAlchemyResearch();
				GameTown.Instance.UpdateBuildingLevel();
				if (info.ResearchType == "speed_inc") {
					SaveDataManager.Instance.ResetAlchemyOrderTime();
				}
				return;
			}
		} else if (townActorType == TownActorType.shield) {
			if (SaveDataManager.Instance.IsCarpenterResearchComplete ()) {
				GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_RESEARCH_COMPLETE_PANEL);
				UIResearchCompletePanel RPanel = uiObj.GetComponent<UIResearchCompletePanel>();
				ResearchCarpenterInfo info = SaveDataManager.Instance.GetNextResearchCarpenter();
				RPanel.Init(info.ResearchType, info.key, info.ReseachPara);
				SaveDataManager.Instance.AddCarpenterResearch();
				GameTown.Instance.UpdateBuildingLevel();
				if (info.ResearchType == "speed_inc") {
					SaveDataManager.Instance.ResetCarpenterOrderTime();
				}
				return;
			}
		} else if (townActorType == TownActorType.cloth) {
			if (SaveDataManager.Instance.IsTailorResearchComplete ()) {
				GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_RESEARCH_COMPLETE_PANEL);
				UIResearchCompletePanel RPanel = uiObj.GetComponent<UIResearchCompletePanel>();
				ResearchTailorInfo info = SaveDataManager.Instance.GetNextResearchTailor();
				RPanel.Init(info.ResearchType, info.key, info.ReseachPara);
				SaveDataManager.Instance.AddTailorResearch();
				GameTown.Instance.UpdateBuildingLevel();
				if (info.ResearchType == "speed_inc") {
					SaveDataManager.Instance.ResetTailorOrderTime();
				}
				return;
			}
		} else if (townActorType == TownActorType.home) {
			if (SaveDataManager.Instance.IsHomeResearchComplete ()) {
				GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_RESEARCH_COMPLETE_PANEL);
				UIResearchCompletePanel RPanel = uiObj.GetComponent<UIResearchCompletePanel>();
				ResearchHomeInfo info = SaveDataManager.Instance.GetNextResearchHome();
				RPanel.Init(info.ResearchType, info.key, info.ReseachPara);
				SaveDataManager.Instance.AddHomeResearch();
				GameTown.Instance.UpdateBuildingLevel();
				return;
			}
		}

		if (townActorType == TownActorType.magic) {
			UIManager.Instance.DisplayUI (UINames.UI_RECIPE_PANEL);
		} else {
			// For types not listed below, the panel is displayed but Init is not called.
			GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_UPGRADE_PANEL);
			UIUpgradePanel upgradePanel = uiObj.GetComponent<UIUpgradePanel>();
			if (townActorType == TownActorType.cafe) {
				upgradePanel.Init (OrderType.Cafe);
			} else if (townActorType == TownActorType.blacksmith) {
				upgradePanel.Init (OrderType.BlackSmith);
			} else if (townActorType == TownActorType.shield) {
				upgradePanel.Init (OrderType.Shield);
			} else if (townActorType == TownActorType.cloth) {
				upgradePanel.Init (OrderType.Cloth);
			} else if (townActorType == TownActorType.home) {
				upgradePanel.Init (OrderType.Home);
			}
		}
	}

	/// <summary>
	/// Maps the research types to an OrderType. Home is not routed here by SelectBuilding, so it
	/// has no case.
	/// </summary>
	private void ShowRDPanel() {
		GameObject uiObj = UIManager.Instance.DisplayUI(UINames.UI_RD_PANEL);
		UIRDPanel displayPanel = uiObj.GetComponent<UIRDPanel>();
		if (townActorType == TownActorType.blacksmith) {
			displayPanel.Init (OrderType.BlackSmith);
		} else if (townActorType == TownActorType.shield) {
			displayPanel.Init (OrderType.Shield);
		} else if (townActorType == TownActorType.cloth) {
			displayPanel.Init (OrderType.Cloth);
		} else if (townActorType == TownActorType.cafe) {
			displayPanel.Init (OrderType.Cafe);
		} else if (townActorType == TownActorType.magic) {
			displayPanel.Init (OrderType.Magic);
		}
	}
	/// <summary>
	/// Formats seconds using integer division: 45 gives "45s", and 60 still gives "60s". 61 gives
	/// "1m", 3599 gives "59m", and 7199 gives "1h".
	/// </summary>
	public string GetTimeStr(int time) {
		if (time <= 60) {
			return "" + time + "s";
		} else if (time <= 3600) {
			return "" + time / 60 + "m";
		}
		return "" + time / 3600 + "h";
	}

	/// <summary>
	/// Handler for a bulk collect event: every actor whose badge is showing collects. An int
	/// argument of 1 doubles the reward.
	/// </summary>
	bool UpateBuildCoin(EventArgs args) {
		int isDouble = args.Int(0);
		if (BonusObj != null && BonusObj.activeSelf) {
			BonusCoin (isDouble == 1);
		}
		return false;
	}

	public void GetBonus() {
		BonusCoin (false);
	}
	 
	/// <summary>
	/// Pays one building bonus. The level picks the bonus string (2 uses Lv2Bonus, 3 uses Lv3Bonus,
	/// anything else uses Lv1Bonus). Entries are separated by ';' and fields by ','; the second
	/// field is the coin amount and the third is the weight.
	/// </summary>
	void BonusCoin(bool doubleCoin) {
		int index = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
		ResearchVillageInfo info = DataManager.Instance.GetData<ResearchVillageInfo>(index);
		string bonusStr = info.Lv1Bonus;
		int level = SaveDataManager.Instance.GetTownBuildingLevel (BuildingType);
		if (level == 2) {
			bonusStr = info.Lv2Bonus;
		} else if (level == 3) {
			bonusStr = info.Lv3Bonus;
		}
		string[] bonuss = bonusStr.Split (new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		string[,] bonusPer = new string[bonuss.Length, 3];
		int totalRate = 0;
		int retNum = 0;
		for (int i = 0;i < bonuss.Length;i++) {
			string[] arr = bonuss [i].Split (new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			bonusPer [i, 0] = arr [0];
			bonusPer [i, 1] = arr [1];
			bonusPer [i, 2] = arr [2];
			totalRate += int.Parse (arr [2]);
		}
		// Weighted pick over [0, totalRate): for "x,10,3;y,50,1" the total is 4, ret 0 to 2 pays
		// 10, and ret 3 becomes 0 after subtracting 3, which is below 1, so it pays 50.
		int ret = UnityEngine.Random.Range (0, totalRate);
		for (int i = 0;i < bonuss.Length;i++) {
			if (ret < int.Parse(bonusPer[i,2])) {
				retNum = i;
				break;
			} else {
				ret -= int.Parse (bonusPer [i, 2]);
			}
		}
		int add = int.Parse (bonusPer [retNum, 1]);
		// The running total takes the undoubled amount, while coins, the floating label and
		// analytics get the doubled amount.
		GameManager.getCoinBuildNum += add;
		if (doubleCoin)
			add *= 2;
		SaveDataManager.Instance.ChangeCoins (add);
		// Hiding the badge and leaving the list keeps Update from re-adding this actor until the
		// timer set below allows the bonus again.
		BonusObj.SetActive (false);
		bool isInList = GameManager.getCoinBuildList.Contains (this);
		if (isInList) {
			GameManager.getCoinBuildList.Remove (this);
		}
		BonusEffectObj.SetActive (true);
		GameSoundManager.Instance.PlayEffectSound("coin");
		// The sparkle effect is turned off after 1 second by HideBonusEffect.
		Invoke ("HideBonusEffect", 1f);
		// A floating "+amount" label spawns at the effect's position, moves up 0.5 over 2 seconds
		// and is destroyed after 0.7 seconds.
		GameObject effectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("Effect_Interact");
		GameObject coin = Instantiate(effectPrefab);
		coin.transform.position = BonusEffectObj.transform.position;
		PlayerInteractEffect pie = coin.GetComponent<PlayerInteractEffect> ();
		pie.Init ("coin","","" , "+" + add, new Color(49.0f/255.0f, 31.0f/255.0f, 4.0f/255.0f));
		iTween.MoveAdd (coin, new Vector3(0f, 0.5f, 0f), 2f);
		Destroy (coin, .7f);
		// Restarts the building's cooldown with BonusInterval, then asks the HUD to refresh.
		SaveDataManager.Instance.SetBuildingBonusTime (BuildingType, info.BonusInterval);
		GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs());

		AnalyticeManager.SendEvent(AnalyticeEvent.sc_get_building, new AnalyticeEventParam[] {
			new AnalyticeEventParam(AnalyticeEvent.value, add),
			new AnalyticeEventParam(AnalyticeEvent.building_id, BuildingType),
			new AnalyticeEventParam(AnalyticeEvent.level, level) });
	}
	 
	/// <summary>
	/// Called by name through Invoke from BonusCoin.
	/// </summary>
	void HideBonusEffect() {
		BonusEffectObj.SetActive (false);
	}
}
