/*
 * Runs one dungeon run as a per-scene singleton: picks campaign, endless or tutorial mode in
 * Start, builds each level's grid of actors, tracks what was collected in the level, and pays it
 * into the save data on win or reports it on loss. Level entry resets the enemy and map managers,
 * fills a pool of free grid positions, then draws from that pool to place the player, portal,
 * obstacles, special groups and filler objects, so no two actors share a cell. The per-level
 * resource fields are written by the Add, Use and Set methods and the HUD is refreshed through the
 * event dispatcher. Update turns a long, still press on a visible actor into an info popup, and
 * the elemental-attack fields hold state that other code reads while such an attack is pending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class LevelManager : MonoBehaviour {

	/// <summary>
	/// Used with graphicRaycaster to test whether the pointer is over a UI graphic, so map
	/// long-presses are ignored under UI.
	/// </summary>
	public EventSystem eventSystem;
	public GraphicRaycaster graphicRaycaster;

	/// <summary>
	/// Layout of the current level; it must be set before CreatePosList and the creation helpers
	/// run, since they read its sizes and groups.
	/// </summary>
	private LevelInfo _levelInfo ;
	/// <summary>
	/// Exit rule of the current level, read by FinishExitCondition and by CreatePortal for the
	/// optional exit prefab.
	/// </summary>
	private ExitInfo _exitInfo ;

	/// <summary>
	/// Created once on first level entry and reused by later levels, which only move it to a new
	/// cell.
	/// </summary>
	private Player gamePlayer;

	private PetController petController;

	/// <summary>
	/// Zero-based level number; it is passed to enemies as their level and offset by difficulty in
	/// endless mode.
	/// </summary>
	private int _currentLevel ;

	/// <summary>
	/// Amounts gained inside this level only; they reach the save data only through GameWin or
	/// TutorialWin.
	/// </summary>
	private int _levelGetCoin;
	private int _levelGetWood;
	private int _levelGetMetal;
	private int _levelGetFood;
	private int _levelGetSilk;
	private int _levelGetGem;

	private int _levelExploreCell ;
	private int _levelKillEnemy ;

	/// <summary>
	/// Pool of free grid positions for the level being built; each placement removes its position,
	/// so the pool shrinks as actors are created.
	/// </summary>
	private List<Vector2> _posList = new List<Vector2>();

	/// <summary>
	/// Instantiated for the portal actor both in random levels and in tutorial layouts.
	/// </summary>
	public GameObject PortalPrefab;

	public bool HaveReviveByAds;
	public int DiamondReviveTimes;
	public float LevelWinAdRate;

    private UIEventInfoPanel _eventInfoPanel;
    private static LevelManager __inst;

    /// <summary>
    /// Set true when a long press opened the info popup and cleared on the next press down.
    /// </summary>
    public bool IgnoreTouch = false;

    public static LevelManager Instance { get { return __inst; } }

    /// <summary>
    /// The first instance registers itself; any later one only logs an error and leaves the
    /// registered instance in place.
    /// </summary>
    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", this.GetType().ToString(), __inst.gameObject.name);
        }
        else
        {
            __inst = this;
        }
    }

    void OnDestroy()
    {
        // Only the registered instance clears the static field, so destroying a duplicate does not
        // drop the live manager.
        if (__inst == this)
        {
            __inst = null;
        }
    }

    /// <summary>
    /// Chooses the mode and builds the first level, then grabs the info panel and UI camera that
    /// Update depends on; Unity runs Start before the first Update, so both are set in time.
    /// </summary>
    void Start () {

		UIManager.Instance.JustDisplayUI (UINames.UI_HUD);

		//------------------------------------------------------------------------------------------------------------
		if (GameManager.IsEndlessLevel) {
			// When a run is saved, the level is rebuilt first and the saved run data is loaded
			// afterwards on top of it.
			if (SaveDataManager.Instance.IsInGame ()) {
				//Endless level resume
				EnterEndlessLevel (SaveDataManager.Instance.LoadInGameCurrentLevel ());
				SaveDataManager.Instance.LoadInGameData ();
			} else {
				//Endless level first enter level
				EnterEndlessLevel (0);
				// EnterEndlessLevel never touches the gain fields, so these starting amounts
				// survive; coin and food are not seeded here and keep their current values.
				_levelGetWood = SaveDataManager.Instance.StartResource;
				_levelGetMetal = SaveDataManager.Instance.StartResource;
				_levelGetGem = SaveDataManager.Instance.StartResource;
				_levelGetSilk = SaveDataManager.Instance.StartResource;
				GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
			}
		} else if (GameManager.IsTutorialLevel) {
			EnterTurotialLevel (0);
			GameSoundManager.Instance.PlayMusic ("grass");
		} else {
			//Campain level
			if (SaveDataManager.Instance.IsInGame ()) {
				//Campaign resume
				EnterLevel (SaveDataManager.Instance.LoadInGameCurrentLevel ());
				SaveDataManager.Instance.LoadInGameData ();
			} else {
				int startProgress = 0;
				// Start progress is the zero-based level to enter. Example: a fixed quest with
				// QuestLevel 3 starts at 2; a dynamic one with dynamic start 5 and QuestLevel 2
				// starts at 5 + 2 - 1 = 6.
				if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel ()) {
					startProgress = SaveDataManager.Instance.GetDynamicStartLevel () + GameManager.CurrentQuestLevelInfo.QuestLevel - 1;
				} else {
					startProgress = GameManager.CurrentQuestLevelInfo.QuestLevel - 1;
				}
				EnterLevel (startProgress);
				_levelGetWood = SaveDataManager.Instance.StartResource;
				_levelGetMetal = SaveDataManager.Instance.StartResource;
				_levelGetGem = SaveDataManager.Instance.StartResource;
				_levelGetSilk = SaveDataManager.Instance.StartResource;
				GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
				// Sent only on a fresh campaign start, not on a resumed one.
				AnalyticeManager.SendEvent (AnalyticeEvent.quest_start, GameManager.CurrentQuestLevelInfo.key);
			}
			CampaignInfo currentCampaignInfo = DataManager.Instance.GetData<CampaignInfo> (GameManager.CurrentCampain);
			GameSoundManager.Instance.PlayMusic (currentCampaignInfo.tileSet);
		}
		//-------------------------------------------------------------------------------------------------------------

		GameObject eventInfoPanel = UIManager.Instance.JustDisplayUI ("EventInfoPanel");
		// The panel is displayed once just to get its component and then hidden; ShowEventInfo
		// reactivates it later.
		_eventInfoPanel = eventInfoPanel.GetComponent<UIEventInfoPanel> ();
		eventInfoPanel.SetActive (false);

		// Looked up by the Canvas/Camera child path under the UI manager; the popup is positioned
		// in this camera's space rather than the main camera's.
		UiCamera = UIManager.Instance.gameObject.transform.Find ("Canvas").transform.Find ("Camera").GetComponent<Camera>();

		// Revive counters start fresh each time the scene starts.
		HaveReviveByAds = false;
		DiamondReviveTimes = 0;
	}

    /// <summary>
    /// Seconds the current press has been held while not over UI, reset on each press down.
    /// </summary>
    float pressTime;
    Camera UiCamera;
    /// <summary>
    /// Screen position at press down, used to tell a still press from a drag.
    /// </summary>
    Vector3 _lastVec;
    /// <summary>
    /// A press counts as a long press once it has been held more than 0.5 s, is not over UI and has
    /// moved at most 2 pixels; while it is over UI, pressTime stops growing. Releasing the button
    /// always hides the popup.
    /// </summary>
    void Update () {
        if (Input.GetMouseButtonDown(0))
        {
            pressTime = 0;
            IgnoreTouch = false;
            _lastVec = Input.mousePosition;
        }
        else if (Input.GetMouseButton(0) && !CheckGuiRaycastObjects())
        {
            pressTime += Time.deltaTime;
            if (pressTime > 0.5f && !_eventInfoPanel.gameObject.activeSelf && Vector3.Distance(_lastVec, Input.mousePosition) <= 2f)
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                Cell c = MapManager.Instance.GetCell(mousePos);
                // Hidden tiles are skipped so the popup cannot reveal unexplored actors.
                if (c != null && !c.GetTile().IsHide())
                {
                    GameActor ga = c.GetCellActor();
                    // Actors with an empty name show no popup.
                    if (ga != null && ga.ActorName != string.Empty)
                    {
                        // ActorName and ActorDes are used as keys into the localization table.
                        ShowEventInfo(L10n.Table[ga.ActorName], L10n.Table[ga.ActorDes]);

                        // Marks this press as used by the popup; the flag is cleared on the next
                        // press down.
                        IgnoreTouch = true;
                        float posIn = 1.2f;
                        // Default offset puts the popup 1.2 units above the finger; on row 0 it
                        // goes 1.2 below, and on column 0 it shifts 1.5 right.
                        if (c.GetTile().PosRow == 0)
                        {
                            posIn = -1.2f;
                        }
                        float posInX = 0;
                        if (c.GetTile().PosCol == 0)
                        {
                            posInX = 1.5f;
                        }
                        Vector3 pos = UiCamera.ScreenToWorldPoint(Input.mousePosition);
                        _eventInfoPanel.transform.position = new Vector3(pos.x + posInX, pos.y + posIn, 0);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {
            HideEventInfo();
        }

    }

    public void ShowEventInfo(string name,string des)
    {
        // Calling this while the panel is already open changes nothing, so the first text stays
        // until HideEventInfo.
        if (!_eventInfoPanel.gameObject.activeSelf)
        {
            _eventInfoPanel.gameObject.SetActive(true);
            _eventInfoPanel.Init(name, des);
        }
    }

    public void HideEventInfo()
    {
        _eventInfoPanel.gameObject.SetActive(false);
    }

	public int GetCurrentLevel() {
		return _currentLevel;
	}

	/// <summary>
	/// Adds ten levels per difficulty step above 1. Example: level 3 at difficulty 2 gives 3 + 10 =
	/// 13.
	/// </summary>
	public int GetEndlessCurrentLevel() {
		return _currentLevel + (GameManager.CurrentEndlessDifficult - 1) * 10;
	}

	/// <summary>
	/// Maps a resource name to its field; "coin" and any unknown name return 0.
	/// </summary>
	public int GetLevelGain( string type ) {
		if (type == "wood") {
			return _levelGetWood;
		} else if (type == "metal") {
			return _levelGetMetal;
		} else if (type == "silk") {
			return _levelGetSilk;
		} else if (type == "food") {
			return _levelGetFood;
		} else if (type == "gem") {
			return _levelGetGem;
		}
		return 0;
	}

	/// <summary>
	/// Subtracts with no lower bound, so spending more than is held goes negative. An unknown type
	/// changes nothing but still refreshes the HUD and logs.
	/// </summary>
	public void UseLevelGain( string type , int num ) {
		if (type == "wood") {
			_levelGetWood -= num;
		} else if (type == "metal") {
			_levelGetMetal -= num;
		} else if (type == "silk") {
			_levelGetSilk -= num;
		} else if (type == "food") {
			_levelGetFood -= num;
		} else if (type == "gem") {
			_levelGetGem -= num;
		}
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		Log.Debug ("Use: " + type + "  " + num);
	}

	public int GetLevelCoin() {
		return _levelGetCoin;
	}

	/// <summary>
	/// The HUD always refreshes, but the sound and pickup effect play only for a positive amount.
	/// </summary>
	public void AddLevelCoin( int coin ) {
		_levelGetCoin += coin ;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		if (coin > 0) {
			GameSoundManager.Instance.PlayEffectSound ("coin");
			EffectManager.Instance.PlayAddRes ("coin", coin);
		}
		Log.Debug ("Add Level Coin: " + coin + "    Total: " + _levelGetCoin);
	}

	public int GetLevelWood() {
		return _levelGetWood;
	}

	/// <summary>
	/// Unlike AddLevelCoin, this and the other resource adders play the sound and effect for any
	/// amount, including zero or negative.
	/// </summary>
	public void AddLevelWood( int wood ) {
		_levelGetWood += wood ;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		GameSoundManager.Instance.PlayEffectSound ("addres");
		EffectManager.Instance.PlayAddRes ("wood", wood);
		Log.Debug ("Add Level Wood: " + wood + "    Total: " + _levelGetWood);
	}

	public int GetLevelMetal() {
		return _levelGetMetal;
	}

	public void AddLevelMetal( int metal ) {
		_levelGetMetal += metal ;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		GameSoundManager.Instance.PlayEffectSound ("addres");
		EffectManager.Instance.PlayAddRes ("metal", metal);
		Log.Debug ("Add Level Metal: " + metal + "    Total: " + _levelGetMetal);
	}
	public int GetLevelFood() {
		return _levelGetFood;
	}

	public void AddLevelFood( int food ) {
		_levelGetFood += food ;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		GameSoundManager.Instance.PlayEffectSound ("addres");
		EffectManager.Instance.PlayAddRes ("food", food);
		Log.Debug ("Add Level Food: " + food + "    Total: " + _levelGetFood);
	}
	public int GetLevelSilk() {
		return _levelGetSilk;
	}

	public void AddLevelSilk( int silk ) {
		_levelGetSilk += silk ;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		GameSoundManager.Instance.PlayEffectSound ("addres");
		EffectManager.Instance.PlayAddRes ("silk", silk);
		Log.Debug ("Add Level Silk: " + silk + "    Total: " + _levelGetSilk);
	}

	public int GetLevelGem() {
		return _levelGetGem;
	}

	public void AddLevelGem( int gem ) {
		_levelGetGem += gem ;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
		GameSoundManager.Instance.PlayEffectSound ("addres");
		EffectManager.Instance.PlayAddRes ("gem", gem);
		Log.Debug ("Add Level Gem: " + gem + "    Total: " + _levelGetGem);
	}

	public int GetExploreCell() {
		return _levelExploreCell ;
	}

	/// <summary>
	/// Only GameOver in endless mode feeds this counter in the shown code.
	/// </summary>
	public void AddExploreCell( int num ) {
		_levelExploreCell += num ;
	}

	public int GetKillEnemy() {
		return _levelKillEnemy;
	}

	public void AddKillEnemy( int num ) {
		_levelKillEnemy += num ;
	}

	/// <summary>
	/// Pays the coins collected plus a fixed 50 coins and 5 diamonds. Example: 30 collected gives
	/// 80 coins, which is also the amount shown on the panel and sent to analytics.
	/// </summary>
	public void TutorialWin() {
		int rewardDiamond = 5;
		SaveDataManager.Instance.ChangeCoins (_levelGetCoin);
		SaveDataManager.Instance.ChangeCoins (50);
		SaveDataManager.Instance.ChangeDiamonds (rewardDiamond);

		SaveDataManager.Instance.AddLevelResourceCoin( _levelGetCoin + 50 );

		GameObject win = UIManager.Instance.DisplayUI (UINames.UI_QUESTWIN_PANEL);
		UIQuestWinPanel panel = win.GetComponent<UIQuestWinPanel> ();
		panel.InitTutorial( 50 + _levelGetCoin, rewardDiamond );

		SaveDataManager.Instance.AddFinishTutorial ("InGameLevel");

		AnalyticeManager.SendEvent (AnalyticeEvent.sc_get_quest, new AnalyticeEventParam (AnalyticeEvent.value, _levelGetCoin + 50), new AnalyticeEventParam (AnalyticeEvent.quest_id, "Tutorial"));
		AnalyticeManager.SendEvent (AnalyticeEvent.hc_get_quest, new AnalyticeEventParam (AnalyticeEvent.value, rewardDiamond), new AnalyticeEventParam (AnalyticeEvent.quest_id, "Tutorial"));
	}

	/// <summary>
	/// Collected coins are multiplied by CoinMultiple while other resources are paid as is.
	/// Example: 40 coins with a multiple of 2 pay 80.
	/// </summary>
	public void GameWin() {
		SaveDataManager.Instance.ChangeCoins (_levelGetCoin * SaveDataManager.Instance.CoinMultiple);
		SaveDataManager.Instance.ChangeWood (_levelGetWood);
		SaveDataManager.Instance.ChangeMetal (_levelGetMetal);
		SaveDataManager.Instance.ChangeFood (_levelGetFood);
		SaveDataManager.Instance.ChangeSilk (_levelGetSilk);
		SaveDataManager.Instance.ChangeGem (_levelGetGem);

		if (!GameManager.IsEndlessLevel) {
			//Campaign
			SaveDataManager.Instance.ChangeCoins (GameManager.CurrentQuestLevelInfo.RewardCoin * SaveDataManager.Instance.CoinMultiple);
			SaveDataManager.Instance.ChangeDiamonds (GameManager.CurrentQuestLevelInfo.RewardDiamond);
			SaveDataManager.Instance.ChangeWood (GameManager.CurrentQuestLevelInfo.RewardWood);
			SaveDataManager.Instance.ChangeMetal (GameManager.CurrentQuestLevelInfo.RewardMetal);
			SaveDataManager.Instance.ChangeSilk (GameManager.CurrentQuestLevelInfo.RewardSilk);
			SaveDataManager.Instance.ChangeFood (GameManager.CurrentQuestLevelInfo.RewardFood);
			SaveDataManager.Instance.ChangeGem (GameManager.CurrentQuestLevelInfo.RewardGem);

			SaveDataManager.Instance.AddLevelResourceCoin (_levelGetCoin * SaveDataManager.Instance.CoinMultiple);
			SaveDataManager.Instance.AddLevelResourceCoin (GameManager.CurrentQuestLevelInfo.RewardCoin * SaveDataManager.Instance.CoinMultiple);

			SaveDataManager.Instance.AddFinishLevel (GameManager.CurrentQuestLevelInfo.key);
		}else{
			//Endless
			int diamond = DataManager.Instance.GetData<BasicSettingInfo> (DataManager.Instance.GetId<BasicSettingInfo> ("EndlessRewardDiamond")).GetValue () * GameManager.CurrentEndlessDifficult;
			int coin = DataManager.Instance.GetData<BasicSettingInfo> (DataManager.Instance.GetId<BasicSettingInfo> ("EndlessRewardCoin")).GetValue () * GameManager.CurrentEndlessDifficult;
			if (SaveDataManager.Instance.PassEndlessDifficult >= GameManager.CurrentEndlessDifficult) {
				SaveDataManager.Instance.ChangeCoins (coin);
				SaveDataManager.Instance.AddLevelResourceCoin (coin);
			} else {
				SaveDataManager.Instance.ChangeDiamonds (diamond);
			}

			SaveDataManager.Instance.FinishInGame ();

			SaveDataManager.Instance.AddLevelResourceCoin (_levelGetCoin * SaveDataManager.Instance.CoinMultiple);
		}

		// A positive CurrentMission is a 1-based side-quest slot; finishing it rerolls that slot's
		// quest and restarts its refresh timer.
		if (GameManager.CurrentMission > 0) {
			//Reset quest and set time
			BasicSettingInfo timeSetting = DataManager.Instance.GetData<BasicSettingInfo> (DataManager.Instance.GetId<BasicSettingInfo> ("QuestRefreshMinute"));
			int minute = timeSetting.GetValue ();
			List<string> currentQuest = DataManager.Instance.GetActiveQuest ();
			// Quests held by the other slots are dropped from the pool so one quest cannot fill
			// two slots; the current slot's own key stays eligible.
			for (int i = 0; i < SaveDataManager.Instance.MissionKey.Length; i++) {
				if (i != GameManager.CurrentMission - 1 && SaveDataManager.Instance.MissionKey [i] != string.Empty) {
					currentQuest.Remove (SaveDataManager.Instance.MissionKey [i]);
				}
			}

			//Find special side quest
			bool haveSpecialQuest = false;
			// Only slot 1 can receive the special side quest, and only when SpecialSideLevel is
			// not "none"; the first active quest whose EventId matches is chosen.
			if (GameManager.CurrentMission == 1 && GameManager.SpecialSideLevel != "none") {
				for (int i = 0; i < currentQuest.Count; i++) {
					int index2 = DataManager.Instance.GetId<QuestLevelInfo> (currentQuest [i]);
					QuestLevelInfo qli2 = DataManager.Instance.GetData<QuestLevelInfo> (index2);
					string eventId = qli2.EventId;
					if (GameManager.SpecialSideLevel == eventId) {
						// Refresh delay is the configured minutes times QuestCDPer.
						SaveDataManager.Instance.SetMission (GameManager.CurrentMission - 1, currentQuest [i], DateTime.Now.AddMinutes (minute * SaveDataManager.Instance.QuestCDPer));
						haveSpecialQuest = true;
						break;
					}
				}
			}

			//Remove special level
			for (int i = 0 ; i < currentQuest.Count ; i++) {
				int index = DataManager.Instance.GetId<QuestLevelInfo> (currentQuest [i]);
				QuestLevelInfo qli = DataManager.Instance.GetData<QuestLevelInfo> (index);
				if (qli.EventId != string.Empty) {
					currentQuest.Remove (currentQuest[i]);
					i--;
				}
			}

			if (!haveSpecialQuest) {
				int rnd = UnityEngine.Random.Range (0, currentQuest.Count);
				SaveDataManager.Instance.SetMission (GameManager.CurrentMission - 1, currentQuest [rnd], DateTime.Now.AddMinutes (minute * SaveDataManager.Instance.QuestCDPer));
			}

			//Send push
			bool needPush = false;
			// A push is scheduled only when no slot's refresh time has already passed.
			for (int i = 0; i < SaveDataManager.Instance.MissionRefreshTime.Length; i++) {
				if ((SaveDataManager.Instance.MissionRefreshTime [i] - DateTime.Now).TotalSeconds <= 0) {
					needPush = true;
					break;
				}
			}
			if (!needPush) {
				PushManager.Instance.PushSideLevelRefresh ();
			}
				
			SaveDataManager.Instance.AddPassSideQuest ();
			GameManager.Instance.CheckFinishSideQuestAchievement ();
		}else if(!GameManager.IsEndlessLevel){
            GameManager.Instance.CheckFinishQuestAchievement();
            // Finishing the campaign quest keyed "main04" sets the flag that asks for the rate
            // panel.
            if (GameManager.CurrentQuestLevelInfo.key == "main04")
            {
                GameManager.ShowRatePanel = true;
            }
		}

		if (GameManager.IsEndlessLevel) {
			GameObject win = UIManager.Instance.DisplayUI (UINames.UI_ENDLESSWIN_PANEL);
			UIQuestWinPanel panel = win.GetComponent<UIQuestWinPanel> ();
			panel.EndlessInit ();

			GameManager.Instance.CheckFinishEndlessModeAchievement ();
		} else {
			GameObject win = UIManager.Instance.DisplayUI (UINames.UI_QUESTWIN_PANEL);
			UIQuestWinPanel panel = win.GetComponent<UIQuestWinPanel> ();
			panel.Init (GameManager.CurrentQuestLevelInfo, true);

			AnalyticeManager.SendEvent (AnalyticeEvent.quest_success, GameManager.CurrentQuestLevelInfo.key);
			// Reports the same multiplied coin total that GameWin paid for a campaign quest:
			// collected plus reward, each times CoinMultiple.
			AnalyticeManager.SendEvent (AnalyticeEvent.sc_get_quest, new AnalyticeEventParam (AnalyticeEvent.value, _levelGetCoin * SaveDataManager.Instance.CoinMultiple + GameManager.CurrentQuestLevelInfo.RewardCoin * SaveDataManager.Instance.CoinMultiple), new AnalyticeEventParam (AnalyticeEvent.quest_id, GameManager.CurrentQuestLevelInfo.key));
			if (GameManager.CurrentQuestLevelInfo.RewardDiamond > 0) {
				AnalyticeManager.SendEvent (AnalyticeEvent.hc_get_quest, new AnalyticeEventParam (AnalyticeEvent.value, GameManager.CurrentQuestLevelInfo.RewardDiamond), new AnalyticeEventParam (AnalyticeEvent.quest_id, GameManager.CurrentQuestLevelInfo.key));
			}
		}
	}

	public void GameOver() {
		// Returns early when the game-over panel is already showing, so repeated calls end the run
		// only once.
		if (UIManager.Instance.IsShowing (UINames.UI_GAMEOVER_PANEL))
			return;
		SaveDataManager.Instance.FinishInGame ();
		if (GameManager.IsEndlessLevel) {

			//Endless mode Achievement
			AddExploreCell (MapManager.Instance.GetExploreCellNum ());
			AddKillEnemy (EnemyManager.Instance.KillNum);
			UIManager.Instance.DisplayUI (UINames.UI_GAMEOVER_PANEL);
		} else {
			UIManager.Instance.DisplayUI (UINames.UI_GAMEOVER_PANEL);

			// Gives the 1-based level reached within the quest. Example: QuestLevel 3 starts at
			// level 2, so dying on level 4 reports 4 - 3 + 2 = 3; dynamic quests also subtract the
			// dynamic start, matching their start progress.
			int clearLevel = Instance.GetCurrentLevel () - GameManager.CurrentQuestLevelInfo.QuestLevel + 2;
			if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel ()) {
				clearLevel -= SaveDataManager.Instance.GetDynamicStartLevel ();
			}
			AnalyticeManager.SendEvent (AnalyticeEvent.quest_fail, new AnalyticeEventParam (AnalyticeEvent.quest_id, GameManager.CurrentQuestLevelInfo.key), new AnalyticeEventParam (AnalyticeEvent.level, clearLevel));
		}
	}

	public void BackToTown() {
		SceneManager.LoadScene ("Town");
	}

	/// <summary>
	/// Restarts the quest at its first level with the same start-progress rule as Start, then
	/// reinitialises player, props and buffs and zeroes the gains.
	/// </summary>
	public void ResetGame() {
		int startProgress = 0;
		if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel ()) {
			startProgress = SaveDataManager.Instance.GetDynamicStartLevel () + GameManager.CurrentQuestLevelInfo.QuestLevel - 1;
		} else {
			startProgress = GameManager.CurrentQuestLevelInfo.QuestLevel - 1;
		}
		EnterLevel (startProgress);
		InitPlayer ();
		LevelPropsManager.Instance.Init ();
		CombatBuffManager.Instance.Init ();
		ResetLevelGet ();
	}

	/// <summary>
	/// Zeroes all gains without refreshing the HUD; SetLevelGet does refresh it.
	/// </summary>
	public void ResetLevelGet() {
		_levelGetCoin = 0;
		_levelGetWood = 0;
		_levelGetMetal = 0;
		_levelGetFood = 0;
		_levelGetSilk = 0;
		_levelGetGem = 0;
	}

	public void SetLevelGet( int wood, int metal, int food, int silk, int gem, int coin ) {
		_levelGetCoin = coin;
		_levelGetWood = wood;
		_levelGetMetal = metal;
		_levelGetFood = food;
		_levelGetSilk = silk;
		_levelGetGem = gem;
		GameEventDispatcher.Instance.Call (EventNames.UpdatePlayerHud, new EventArgs ());
	}

	/// <summary>
	/// Builds a fixed 6 by 6 grass map and exit record 0, placing tutorial actors by their index in
	/// the layout list; entries with an unknown key leave their cell empty.
	/// </summary>
	public void EnterTurotialLevel(int id) {
		EnemyManager.Instance.Init ();
		MapManager.Instance.ClearMap ();
		_currentLevel = id;
		GameEventDispatcher.Instance.Call (EventNames.EnterLevel, new EventArgs1Int(id + 1));

		IsElementalAtk = false;
		_levelInfo = new LevelInfo ();
		_levelInfo.hSize = 6;
		_levelInfo.vSize = 6;
		_levelInfo.tileSet = "grass";
		_exitInfo = DataManager.Instance.GetData<ExitInfo> (0);
		MapManager.Instance.CreateMap ();
		CreatePosList ();
		for (int i = 0; i < TutorialManager.GetTutorialActor(id).Length; i++) {
			StrStrPair info = TutorialManager.GetTutorialActor (id) [i];
			// Index i fills the grid row by row. Example: index 13 is row 2, column 1.
			int row = i / 6;
			int col = i % 6;
			if (info.key == "Player") {
				if (gamePlayer == null) {
					int rndIndex = DataManager.Instance.GetId<CharacterInfo> (info.val);
					CharacterInfo playerInfo = DataManager.Instance.GetData<CharacterInfo> (rndIndex);
					UnityEngine.Object playerPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (playerInfo.prefab);
					GameObject go = Instantiate (playerPrefab) as GameObject;
					gamePlayer = go.GetComponent<Player> ();
					gamePlayer.Init (playerInfo);
					gamePlayer.gameObject.transform.SetParent (this.transform);
					gamePlayer.gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
				}
				gamePlayer.MoveToCell (row, col);
			} else if (info.key == "Props") {
				int rndIndex = DataManager.Instance.GetId<PropInfo> (info.val);
				PropInfo propInfo = DataManager.Instance.GetData<PropInfo> (rndIndex);
				UnityEngine.Object propPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (propInfo.prefab);
				GameObject go = Instantiate (propPrefab) as GameObject;
				Prop prop = go.GetComponent<Prop> ();
				prop.Init (propInfo);
				prop.SetCell (row, col, true);
				if (!prop.GetActorCell ().GetTile ().IsHide ()) {
					prop.gameObject.SetActive (true);
				}
				prop.gameObject.transform.SetParent (this.transform);
			} else if (info.key == "Obstacle") {
				UnityEngine.Object propPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> ("Obstacle");
				GameObject go = Instantiate (propPrefab) as GameObject;
				GameActor actor = go.GetComponent<GameActor> ();
				actor.Init ();
				actor.SetCell (row, col, true);
				if (!actor.GetActorCell ().GetTile ().IsHide ()) {
					actor.gameObject.SetActive (true);
				}
				actor.gameObject.transform.SetParent (this.transform);
			} else if (info.key == "Enemy") {
				int rndIndex = DataManager.Instance.GetId<EnemyInfo> (info.val);
				EnemyInfo enemyInfo = DataManager.Instance.GetData<EnemyInfo> (rndIndex);
				UnityEngine.Object enemyPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (enemyInfo.prefab);
				GameObject go = Instantiate (enemyPrefab) as GameObject;
				Enemy ene = go.GetComponent<Enemy> ();
				ene.Init ();
				ene.SetData (_currentLevel, enemyInfo);
				ene.SetDropProp (enemyInfo);
				ene.SetCell (row, col, true);
				if (!ene.GetActorCell ().GetTile ().IsHide ()) {
					ene.gameObject.SetActive (true);
				}
				ene.gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
				EnemyManager.Instance.AddEnemy (ene);
				ene.gameObject.transform.SetParent (this.transform);
			} else if (info.key == "Trap") {
				int rndIndex = DataManager.Instance.GetId<TrapInfo> (info.val);
				TrapInfo trapInfo = DataManager.Instance.GetData<TrapInfo> (rndIndex);
				UnityEngine.Object trapPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (trapInfo.prefab);
				GameObject go = Instantiate (trapPrefab) as GameObject;
				Trap trap = go.GetComponent<Trap> ();
				trap.Init (trapInfo);
				trap.SetCell (row, col, true);
				if (!trap.GetActorCell ().GetTile ().IsHide ()) {
					trap.gameObject.SetActive (true);
				}
				trap.gameObject.transform.SetParent (this.transform);
			} else if (info.key == "Portal") {
				GameObject portalGo = Instantiate (PortalPrefab);
				GameActor portalActor = portalGo.GetComponent<GameActor> ();
				portalActor.Init ();
				portalActor.SetCell (row, col, true);
				if (!portalActor.GetActorCell ().GetTile ().IsHide ()) {
					portalActor.gameObject.SetActive (true);
				}
				portalActor.gameObject.transform.SetParent (this.transform);
			}
		}

		LevelCameraManager.Instance.UpdateCameraPos (0);
		PathFindingManager.Instance.Init ();
		EnemyManager.Instance.EnemyLockCell ();
		AnalyticeManager.SendEvent (AnalyticeEvent.tutorial_level_start, id);
	}

	public void EnterEndlessLevel( int id ) {

		EnemyManager.Instance.Init ();
		MapManager.Instance.ClearMap ();
		_currentLevel = id;
		IsElementalAtk = false;
		GameEventDispatcher.Instance.Call (EventNames.EnterLevel, new EventArgs1Int(id + 1));

		// The endless level id indexes the endless table directly; the door comes from the level
		// info it returns.
		EndlessLevelInfo eli = DataManager.Instance.GetData<EndlessLevelInfo> (id);
		_levelInfo = eli.GetLevelInfo ();
		_exitInfo = _levelInfo.GetDoor();
		GameSoundManager.Instance.PlayMusic (_levelInfo.tileSet);

		MapManager.Instance.CreateMap ();
		CreatePosList ();

		// The player must be placed before the portal because GetRndPortalPos reads the player's
		// cell.
		CreatePlayer ();

		CreatePortal ();

		CreateObstacles (_levelInfo.obstaclesCount);

		int specialEnemyNum = CreateSpecialGroups ();

		// Counts the cells left for filler objects. Example: a 6 by 6 level with 4 special
		// objects, 5 blank grids and 3 obstacles gives 36 - 2 - 4 - 5 - 3 = 22; the 2 are the
		// player and portal cells, so blankGrids positions stay unused in the pool.
		int fillerObject = _levelInfo.hSize * _levelInfo.vSize;

		fillerObject -= 2;
		fillerObject -= specialEnemyNum;
		fillerObject -= _levelInfo.blankGrids;
		fillerObject -= _levelInfo.obstaclesCount;

		CreateFillObjects (fillerObject);

		LevelCameraManager.Instance.UpdateCameraPos (0);
		PathFindingManager.Instance.Init();
		EnemyManager.Instance.EnemyLockCell ();

		// LvNum holds a count per item level j. Example: {2, 0, 1} adds two of the item at level 0
		// and one at level 2.
		for (int i = 0; i < SaveDataManager.Instance.InGameItemList.Count; i++) {
			string name = SaveDataManager.Instance.InGameItemList [i].name;
			for (int j = 0; j < SaveDataManager.Instance.InGameItemList [i].LvNum.Length; j++) {
				for (int k = 0; k < SaveDataManager.Instance.InGameItemList [i].LvNum [j]; k++) {
					LevelPropsManager.Instance.AddProp (name, 1, j, false);
				}
			}
		}

		// Carried items are cleared after being added, so they enter only this one level.
		SaveDataManager.Instance.ClearInGameItem ();
	}

	/// <summary>
	/// Same build order as EnterEndlessLevel, but the layout comes from the campaign's level list
	/// and the quest's data is also reset.
	/// </summary>
	public void EnterLevel(int id) {
		LevelQuestManager.Instance.Init ();
		EnemyManager.Instance.Init ();
		MapManager.Instance.ClearMap ();
		_currentLevel = id;

		IsElementalAtk = false;
		GameEventDispatcher.Instance.Call (EventNames.EnterLevel, new EventArgs1Int(id + 1));

		int startProgress = GameManager.CurrentQuestLevelInfo.QuestLevel - 1;
		if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel ()) {
			startProgress = SaveDataManager.Instance.GetDynamicStartLevel() + GameManager.CurrentQuestLevelInfo.QuestLevel - 1;
		}
		CampaignInfo ci  = DataManager.Instance.GetData<CampaignInfo> (GameManager.CurrentCampain);
		// The campaign list is indexed relative to the quest's first level. Example: with a start
		// progress of 6, entering level 6 picks entry 0.
		string lki = ci.GetCurrentLevel (id - startProgress);
		Log.Debug ("Enter Level: " + lki);
		int index = DataManager.Instance.GetId<LevelInfo> (lki);
		_levelInfo = DataManager.Instance.GetData<LevelInfo> (index);
		_exitInfo = _levelInfo.GetDoor ();
		Log.Debug ("Exit conditioon: " + _exitInfo.Condition + "  " + _exitInfo.ConditionPara);
		MapManager.Instance.CreateMap ();
		CreatePosList ();

		CreatePlayer ();

		CreatePortal ();

		CreateObstacles (_levelInfo.obstaclesCount);

		int specialEnemyNum = CreateSpecialGroups ();

		int fillerObject = _levelInfo.hSize * _levelInfo.vSize;

		fillerObject -= 2;
		fillerObject -= specialEnemyNum;
		fillerObject -= _levelInfo.blankGrids;
		fillerObject -= _levelInfo.obstaclesCount;

		CreateFillObjects (fillerObject);

		LevelCameraManager.Instance.UpdateCameraPos ( 0 );
		PathFindingManager.Instance.Init();
		EnemyManager.Instance.EnemyLockCell ();

		for (int i = 0; i < SaveDataManager.Instance.InGameItemList.Count; i++) {
			string name = SaveDataManager.Instance.InGameItemList [i].name;
			for (int j = 0; j < SaveDataManager.Instance.InGameItemList [i].LvNum.Length; j++) {
				for (int k = 0; k < SaveDataManager.Instance.InGameItemList [i].LvNum [j]; k++) {
					LevelPropsManager.Instance.AddProp (name, 1, j, false);
				}
			}
		}

		SaveDataManager.Instance.ClearInGameItem ();

	}

	/// <summary>
	/// Refills the pool with one entry per grid cell of the current level, replacing any positions
	/// left over from the previous level.
	/// </summary>
	void CreatePosList() {
		_posList.Clear ();
		for (int i = 0; i < _levelInfo.hSize; ++i) {
			for (int j = 0; j < _levelInfo.vSize; ++j) {
				_posList.Add (new Vector2 (j, i));
			}
		}
	}

	/// <summary>
	/// Precondition: the pool must not be empty. The chosen position is removed so no later actor
	/// can take the same cell.
	/// </summary>
	Vector2 GetRndCellPos() {
		int index = UnityEngine.Random.Range (0, _posList.Count);
		Vector2 pos = _posList [index];
		_posList.RemoveAt (index);
		return pos;
	}

	/// <summary>
	/// Redraws until the candidate lies outside the 5 by 5 square around the player, i.e. differs
	/// by more than 2 in row or column. Only the accepted position is removed from the pool.
	/// </summary>
	Vector2 GetRndPortalPos() {
		int pRow = gamePlayer.GetActorCell ().GetTile ().PosRow;
		int pCol = gamePlayer.GetActorCell ().GetTile ().PosCol;
		int index = UnityEngine.Random.Range (0, _posList.Count);
		Vector2 pos = _posList [index];
		while (Mathf.Abs (pos.x - pRow) <= 2 && Mathf.Abs (pos.y - pCol) <= 2) {
			index = UnityEngine.Random.Range (0, _posList.Count);
			pos = _posList [index];
		}
		_posList.RemoveAt (index);
		return pos;
	}

	/// <summary>
	/// Draws the position before creating the player; the pet is placed on that same cell before
	/// the player moves there.
	/// </summary>
	void CreatePlayer()
	{
		Vector2 pos = GetRndCellPos();

		if (gamePlayer == null) {
			int playerIndex = DataManager.Instance.GetId<CharacterInfo> ( GameManager.IsEndlessLevel ? GameManager.EndlessChooseHero : SaveDataManager.Instance.CurrentSelectCharacter );
			CharacterInfo playerInfo = DataManager.Instance.GetData<CharacterInfo> (playerIndex);
			UnityEngine.Object playerPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>(playerInfo.prefab);
			GameObject go = Instantiate (playerPrefab) as GameObject;
			gamePlayer = go.GetComponent<Player> ();
			gamePlayer.Init (playerInfo);
			gamePlayer.gameObject.transform.SetParent (this.transform);
			gamePlayer.gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
		}
		CreatePet(pos);

		gamePlayer.MoveToCell((int)pos.x, (int)pos.y);
	}


	void CreatePortal()
	{
		Vector2 pos = GetRndPortalPos();
		GameObject portalGo = Instantiate (PortalPrefab);
		GameActor portalActor = portalGo.GetComponent<GameActor> ();
		portalActor.Init ();
		portalActor.SetCell ((int)pos.x, (int)pos.y, true);
		if (!portalActor.GetActorCell ().GetTile ().IsHide ()) {
			portalActor.gameObject.SetActive (true);
		}
		portalActor.gameObject.transform.SetParent (this.transform);

		// An exit prefab, when named, is attached as a child at the portal's origin and given the
		// row as its sorting order.
		if(_exitInfo.prefab != string.Empty){
			UnityEngine.Object exitPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (_exitInfo.prefab);
			GameObject go = Instantiate (exitPrefab) as GameObject;
			go.SetActive (true);
			go.transform.SetParent (portalActor.gameObject.transform);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
			Interaction interaction = go.GetComponent<Interaction> ();
			interaction.SetOrder ((int)pos.x);
		}
	}

	/// <summary>
	/// Places each special group's configured count of objects, with ids drawn by the group's
	/// RandomPick, and returns how many were placed so the filler count can leave room for them.
	/// Group types outside the six handled kinds place nothing and take no positions.
	/// </summary>
	int CreateSpecialGroups() {

		int result = 0;

		ObjectGroupInfo[] specialEnemy = _levelInfo.GetSpecialGroup ();
		for (int i = 0; i < specialEnemy.Length; ++i) {
			int sum = _levelInfo.specialGroups[i].val ;

			int[] index = new int[sum];
			specialEnemy [i].group.RandomPick (sum, ref index, 0);

			//Pick from specialEnemy[i].groups

			if (specialEnemy [i].objectGroupType == ObjectGroupType.Enemy) {
				for (int j = 0; j < sum; ++j) {
					Vector2 pos = GetRndCellPos();

					int rndIndex = index[j];
					EnemyInfo enemyInfo = DataManager.Instance.GetData<EnemyInfo> (rndIndex);
					UnityEngine.Object enemyPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (enemyInfo.prefab);
					GameObject go = Instantiate (enemyPrefab) as GameObject;
					Enemy ene = go.GetComponent<Enemy> ();
					ene.Init ();
					// Endless enemies use the difficulty-adjusted level from
					// GetEndlessCurrentLevel; campaign enemies use the raw level.
					if (GameManager.IsEndlessLevel) {
						ene.SetData (GetEndlessCurrentLevel (), enemyInfo);
					} else {
						ene.SetData (_currentLevel, enemyInfo);
					}
					ene.SetDropProp (enemyInfo);
					ene.SetCell ((int)pos.x, (int)pos.y, true);
					if (!ene.GetActorCell ().GetTile ().IsHide ()) {
						ene.gameObject.SetActive (true);
					}
					ene.gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
					EnemyManager.Instance.AddEnemy (ene);

					ene.gameObject.transform.SetParent (this.transform);
					result++;
				}
			} else if (specialEnemy [i].objectGroupType == ObjectGroupType.Interaction) {
				for (int j = 0; j < sum; ++j) {
					Vector2 pos = GetRndCellPos();

					int rndIndex = index[j] ;
					InteractionInfo objectInfo = DataManager.Instance.GetData<InteractionInfo> (rndIndex);
					UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
					GameObject go = Instantiate (objectPrefab) as GameObject;
					Interaction anActor = go.GetComponent<Interaction> ();
					anActor.Init (objectInfo);
					anActor.SetCell ((int)pos.x, (int)pos.y, true);
					if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
						anActor.gameObject.SetActive (true);
					}
					anActor.gameObject.transform.SetParent (this.transform);
					result++;
				}
			} else if (specialEnemy [i].objectGroupType == ObjectGroupType.Shrine) {
				for (int j = 0; j < sum; ++j) {
					Vector2 pos = GetRndCellPos();

					int rndIndex = index[j];
					ShrineInfo objectInfo = DataManager.Instance.GetData<ShrineInfo> (rndIndex);
					UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
					GameObject go = Instantiate (objectPrefab) as GameObject;
					Shrine anActor = go.GetComponent<Shrine> ();
					anActor.Init (objectInfo);
					anActor.SetCell ((int)pos.x, (int)pos.y, true);
					if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
						anActor.gameObject.SetActive (true);
					}
					anActor.gameObject.transform.SetParent (this.transform);
					result++;
				}
			} else if (specialEnemy [i].objectGroupType == ObjectGroupType.Res) {
				for (int j = 0; j < sum; ++j) {
					Vector2 pos = GetRndCellPos();

					int rndIndex = index[j];
					ResInfo objectInfo = DataManager.Instance.GetData<ResInfo> (rndIndex);
					UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
					GameObject go = Instantiate (objectPrefab) as GameObject;
					ResObject anActor = go.GetComponent<ResObject> ();
					anActor.Init (objectInfo);
					anActor.SetCell ((int)pos.x, (int)pos.y, true);
					if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
						anActor.gameObject.SetActive (true);
					}
					anActor.gameObject.transform.SetParent (this.transform);
					result++;
				}
			} else if (specialEnemy [i].objectGroupType == ObjectGroupType.Props) {
				for (int j = 0; j < sum; ++j) {
					Vector2 pos = GetRndCellPos();

					int rndIndex = index[j];
					PropInfo objectInfo = DataManager.Instance.GetData<PropInfo> (rndIndex);
					UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
					GameObject go = Instantiate (objectPrefab) as GameObject;
					Prop anActor = go.GetComponent<Prop> ();
					anActor.Init (objectInfo);
					anActor.SetCell ((int)pos.x, (int)pos.y, true);
					if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
						anActor.gameObject.SetActive (true);
					}
					anActor.gameObject.transform.SetParent (this.transform);
					result++;
				}
			} else if (specialEnemy [i].objectGroupType == ObjectGroupType.Trap) {
				for (int j = 0; j < sum; ++j) {
					Vector2 pos = GetRndCellPos();

					int rndIndex = index[j];
					TrapInfo objectInfo = DataManager.Instance.GetData<TrapInfo> (rndIndex);
					UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
					GameObject go = Instantiate (objectPrefab) as GameObject;
					Trap anActor = go.GetComponent<Trap> ();
					anActor.Init (objectInfo);
					anActor.SetCell ((int)pos.x, (int)pos.y, true);
					if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
						anActor.gameObject.SetActive (true);
					}
					anActor.gameObject.transform.SetParent (this.transform);
					result++;
				}
			} 
		}
		return result;
	}

	/// <summary>
	/// Each obstacle takes one pool position and is shown only if its tile is already revealed.
	/// </summary>
	void CreateObstacles ( int num ) {
		for (int i = 0; i < num; ++i) {
			Vector2 pos = GetRndCellPos();
			UnityEngine.Object actorPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> ("Obstacle");
			GameObject go = Instantiate (actorPrefab) as GameObject;
			GameActor actor = go.GetComponent<GameActor> ();
			actor.Init ();
			actor.SetCell ((int)pos.x, (int)pos.y, true);
			if (!actor.GetActorCell ().GetTile ().IsHide ()) {
				actor.gameObject.SetActive (true);
			}

			actor.gameObject.transform.SetParent (this.transform);
		}
	}

	/// <summary>
	/// Fills num cells with objects from groups chosen by the level's fill rules. Each pick draws a
	/// position even when its group type is neither Res nor Props, in which case the cell stays
	/// empty.
	/// </summary>
	void CreateFillObjects( int num ) {
		ObjectGroupInfo[] fillerGroup = new ObjectGroupInfo[num];
		_levelInfo.PickFromFillGroup( num,ref fillerGroup );
		for (int i = 0; i < num; ++i) {

			Vector2 pos = GetRndCellPos();

			int rndIndex = fillerGroup [i].group.RandomPick();
			if (fillerGroup [i].objectGroupType == ObjectGroupType.Res) {

				ResInfo objectInfo = DataManager.Instance.GetData<ResInfo> (rndIndex);
				UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
				GameObject go = Instantiate (objectPrefab) as GameObject;
				ResObject anActor = go.GetComponent<ResObject> ();
				anActor.Init (objectInfo);
				anActor.SetCell ((int)pos.x, (int)pos.y, true);
				if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
					anActor.gameObject.SetActive (true);
				}
				anActor.gameObject.transform.SetParent (this.transform);

			} else if (fillerGroup [i].objectGroupType == ObjectGroupType.Props) {

				PropInfo objectInfo = DataManager.Instance.GetData<PropInfo> (rndIndex);
				UnityEngine.Object objectPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> (objectInfo.prefab);
				GameObject go = Instantiate (objectPrefab) as GameObject;
				Prop anActor = go.GetComponent<Prop> ();
				anActor.Init (objectInfo);
				anActor.SetCell ((int)pos.x, (int)pos.y, true);
				if (!anActor.GetActorCell ().GetTile ().IsHide ()) {
					anActor.gameObject.SetActive (true);
				}
				anActor.gameObject.transform.SetParent (this.transform);

			}
		}
	}

	/// <summary>
	/// Creates a prop frame at an explicit cell holding the given names and counts; it does not
	/// take a position from the pool.
	/// </summary>
	public void CreatePropFrame( int count , string[] name , int[] num , int x , int y ) {
		UnityEngine.Object actorPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject> ("PropFrame");
		GameObject go = Instantiate (actorPrefab) as GameObject;
		Prop actor = go.GetComponent<Prop> ();
		actor.Init (count, name, num);
		actor.SetCell (x, y, true);
		actor.SetOtherOrder ();
		actor.gameObject.transform.SetParent (this.transform);
	}

	public LevelInfo GetLevelInfo() {
		return _levelInfo;
	}

	public ExitInfo GetExitInfo() {
		return _exitInfo;
	}

	/// <summary>
	/// ConditionPara holds "key,count" split on commas with empty parts dropped; the exit is open
	/// when the number of matching enemies or actors is at most count. Example: "a,2" is met with
	/// two or fewer left. Other conditions always return false.
	/// </summary>
	public bool FinishExitCondition() {
		if (_exitInfo.Condition == "EnemyLeft") {
			string[] pa = _exitInfo.ConditionPara.Split(new char[]{ ',' } , StringSplitOptions.RemoveEmptyEntries );
			if (EnemyManager.Instance.GetEnemyCount (pa [0]) <= int.Parse (pa [1])) {
				return true;
			}
		} else if (_exitInfo.Condition == "ObjeftLeft") {
			string[] pa = _exitInfo.ConditionPara.Split(new char[]{ ',' } , StringSplitOptions.RemoveEmptyEntries );
			if (MapManager.Instance.GetActorNum (pa [0]) <= int.Parse (pa [1])) {
				return true;
			}
		}
		return false;
	}

	public Player GetPlayer() {
		return gamePlayer;
	}

	/// <summary>
	/// Reinitialises the player with the currently selected character, creating the instance only
	/// if none exists yet.
	/// </summary>
	public void InitPlayer() {
		int playerIndex = DataManager.Instance.GetId<CharacterInfo> (GameManager.IsEndlessLevel ? GameManager.EndlessChooseHero : SaveDataManager.Instance.CurrentSelectCharacter);
		CharacterInfo playerInfo = DataManager.Instance.GetData<CharacterInfo> (playerIndex);
		if (gamePlayer == null) {
			UnityEngine.Object playerPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>(playerInfo.prefab);
			GameObject go = Instantiate (playerPrefab) as GameObject;
			gamePlayer = go.GetComponent<Player> ();
		}
		gamePlayer.Init (playerInfo);
	}

	/// <summary>
	/// Raycasts only against the assigned GraphicRaycaster at the current mouse position; any hit
	/// counts as being over UI.
	/// </summary>
	public bool CheckGuiRaycastObjects() {
		PointerEventData eventData = new PointerEventData(eventSystem);
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;

		List<RaycastResult> list = new List<RaycastResult>();
		graphicRaycaster.Raycast(eventData, list);
		return list.Count > 0;
	}
		
	/// <summary>
	/// Activates every cell's actor, including those on hidden tiles.
	/// </summary>
	public void ShowAllActor() {
		for (int i = 0; i < _levelInfo.hSize; ++i) {
			for (int j = 0; j < _levelInfo.vSize; ++j) {
				Cell c = MapManager.Instance.GetCell(j , i );
				if (c.GetCellActor () != null) {
					c.GetCellActor ().gameObject.SetActive (true);
				}
			}
		}
	}

	[HideInInspector]
	public bool IsElementalAtk ;

	public bool IsRelicAtk ;
	public string ElementalType;
	public int ElemantalAttack ;
	public int RelicEpCost;
	public float ElemantalAtkChangePercent;//value*(1+percent) for relic AT up to next elemental attack
	public int ElemantalAtkChange;//value+add for relic AT up to next elemental attack

	/// <summary>
	/// Stores the pending attack's parameters in the public fields for other code to read, then
	/// hides every non-enemy actor so only enemies remain shown.
	/// </summary>
	public void ElementalAtkReady( string type , int atk , bool isRelic = false , int epCost = 0, float percent = 0, int atkchange = 0 ) {
		IsElementalAtk = true;
		IsRelicAtk = isRelic ;
		ElemantalAttack = atk;
		ElementalType = type;
		RelicEpCost = epCost;
		ElemantalAtkChangePercent = percent;
		ElemantalAtkChange = atkchange;
		for (int i = 0; i < _levelInfo.hSize; ++i) {
			for (int j = 0; j < _levelInfo.vSize; ++j) {
				Cell c = MapManager.Instance.GetCell(j , i );
				if (!c.IsActorEnemy () && c.GetCellActor () != null) {
					c.GetCellActor ().HideActor (true);
				}
			}
		}
	}

	/// <summary>
	/// Undoes ElementalAtkReady: clears the flag, shows the non-enemy actors again, refreshes the
	/// prop panel and plays the pet's skill animation when its juseUseSkill flag is set.
	/// </summary>
	public void ElementalAtkFinish() {
		IsElementalAtk = false;
		for (int i = 0; i < _levelInfo.hSize; ++i) {
			for (int j = 0; j < _levelInfo.vSize; ++j) {
				Cell c = MapManager.Instance.GetCell(j , i );
				if (!c.IsActorEnemy () && c.GetCellActor () != null) {
					c.GetCellActor ().HideActor (false);
				}
			}
		}
		GameEventDispatcher.Instance.Call (EventNames.UpdatePropPanel ,  new EventArgs() );

		if (GetPetController () != null && GetPetController ().juseUseSkill) {
			GetPetController ().PlaySkillAnimation ();
		}
	}

	/// <summary>
	/// Returns true at the first recipe that is learned, either by default or in the save, and
	/// whose wood, metal, silk and gem costs are all covered by this level's gains; an empty recipe
	/// list returns false.
	/// </summary>
	public bool CanCraftItem() {
		List<ResearchCraftInfo> list = DataManager.Instance.GetRecipeList ();
		int len = list.Count;
		for (int i = 0; i < len; ++i) {
			if (!list[i].Learned && !SaveDataManager.Instance.HaveLearnedRecipe (list [i].key)) {
				continue;
			} 
			int index = DataManager.Instance.GetId<CraftInfo> (list [i].RecipeId);
			CraftInfo ci = DataManager.Instance.GetData<CraftInfo> (index);
			if (ci.WoodCost > _levelGetWood) {
				continue;
			}
			if (ci.MetalCost > _levelGetMetal) {
				continue;
			}
			if (ci.SilkCost > _levelGetSilk) {
				continue;
			}
			if (ci.GemCost > _levelGetGem ) {
				continue;
			}
			return true;
		}
		return false;
	}


	public PetController GetPetController()
	{
		return petController;
	}

	/// <summary>
	/// With no pet selected, any existing pet is destroyed and none is placed; otherwise the pet is
	/// created once and moved to the given cell on each level.
	/// </summary>
	void CreatePet(Vector2 v)
	{
		string optionPetId = SaveDataManager.PetSaveManager.LoadCurOptionPet ();
		if (string.IsNullOrEmpty(optionPetId))
		{
			if (petController != null)
			{
				Destroy (petController.gameObject);
				petController = null;
			}
			return;
		}

		if (petController == null) {
			UnityEngine.Object petPrefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("commonPet");
			GameObject go = Instantiate (petPrefab) as GameObject;

			petController = go.GetComponent<PetController> ();

			PetInfo pi = SaveDataManager.PetSaveManager.GetInfoFromListByID (optionPetId);
			petController.Init (pi);
			petController.gameObject.transform.SetParent (this.transform);
			petController.gameObject.transform.localScale = new Vector3 (0.9f, 0.9f, 1);
		}
		petController.MoveToCell((int)v.x , (int)v.y);
	}

	/// <summary>
	/// Sets the pet face direction.左右翻转
	/// </summary>
	/// <param name="flipState">If set to <c>true</c> flip state.</param>
	public void SetPetFlip(bool flipState)
	{
		if (petController != null) {
			petController.SetPetFlip(flipState);
		}
	}

	/// <summary>
	/// These pet forwarders do nothing when no pet is present.
	/// </summary>
	public void SetPetMoveToNode(RoadNode node)
	{
		if (petController != null) {
			petController.MoveToNode (node);
		}
	}

	public void SetPetMoveToCell(Cell c, bool unlockCell)
	{
		if (petController != null) {
			petController.MoveToCell (c, unlockCell);
		}
	}

	public void SetPetMove(RoadNode rn)
	{
		if (petController != null) {
			petController.PlayerMove (rn);
		}
	}
}
