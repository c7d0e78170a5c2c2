/*
 * Runs the town scene as a per-scene singleton that takes its event system, raycaster and camera
 * from TownManager in Awake. Start plays music, sizes the camera, shows the HUD, refreshes
 * buildings, actors and the shown character, then opens at most one popup: continue-game prompt,
 * rate panel, announcement or new-character offer. Update turns pointer drags and held arrow
 * colliders into horizontal scrolling of three parallax layers clamped by the number of town
 * buildings, and turns releases that did not drag into taps on a BuildingBonus or TownActor.
 * CheckGuiRaycastObjects keeps presses over UI graphics from scrolling or tapping the town.
 */
using UnityEngine;
using System;

public class GameTown : MonoBehaviour
{
	public GameTownPet petItem;
	public UnityEngine.EventSystems.EventSystem eventSystem;
	public UnityEngine.UI.GraphicRaycaster graphicRaycaster;

	/// <summary>
	/// Backing store for Instance; the first GameTown to wake claims it, and a later one only logs
	/// an error but still runs the rest of Awake.
	/// </summary>
	private static GameTown __inst
    {
        get;
        set;
    }

    public Camera TownCamera;

    public GameObject BgObject;
    public GameObject MgObject;
    public GameObject FgObject;
	
	public GameObject MoveLeftButton;
	public GameObject MoveRightButton;

    public Spine.Unity.SkeletonAnimation bulidingHomeAnimation;
    public Spine.Unity.SkeletonAnimation bulidingCafeAnimation;
    public Spine.Unity.SkeletonAnimation bulidingBlacksmithAnimation;
    public Spine.Unity.SkeletonAnimation bulidingMagicAnimation;
    public Spine.Unity.SkeletonAnimation bulidingShieldAnimation;
    public Spine.Unity.SkeletonAnimation bulidingClothAnimation;
    public Spine.Unity.SkeletonAnimation bulidingStatueAnimation1;
    public Spine.Unity.SkeletonAnimation bulidingStatueAnimation2;
    public Spine.Unity.SkeletonAnimation bulidingStatueAnimation3;

    public TownActor BlackSmithActor;
    public TownActor CarpenterActor;
    public TownActor TailorActor;
    public TownActor CookActor;
    public TownActor AlchemActor;
    public TownActor RoleActor;
    

    public GameObject[] CharacterObject;
    public GameObject CloudObject;

	/// <summary>
	/// Set once the current press has dragged or hit an arrow, so the release is not treated as a
	/// tap.
	/// </summary>
	private bool IgnoreTouch = false;
	/// <summary>
	/// Pointer position of the previous frame, used as the drag delta origin.
	/// </summary>
	private Vector3 _lastVec;
	/// <summary>
	/// Recorded only on the press frame, so a press that starts on UI blocks scrolling for the
	/// whole hold.
	/// </summary>
	private bool _pressOnGui;

	void Awake() 
	{
		if (__inst != null) 
		{
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
		}
		else
		{
			__inst = this;
		}

        // These overwrite any inspector values, so TownManager.Instance must already exist when
        // this object wakes.
        eventSystem = TownManager.Instance.eventSystem;
        graphicRaycaster = TownManager.Instance.graphicRaycaster;
        TownCamera = TownManager.Instance.TownCamera;
	}
	
	void OnDestroy() 
	{
		// Only the registered instance clears the slot, so destroying a rejected duplicate leaves
		// the live one in place.
		if (__inst == this) 
		{
			__inst = null;
        }
	}

	public static GameTown Instance {
		get {
			return __inst;
		}
	}

    // Use this for initialization
    void Start()
    {
        GameSoundManager.Instance.PlayMusic("home");

        
        // Scaling by height/width keeps the visible world width fixed: half-width equals size
        // times aspect, which is 6.15, so the view is always 12.3 units wide (for 1920x1080 the
        // size is about 3.46).
        TownCamera.orthographicSize = Screen.height * 6.15f / Screen.width;

        UIManager.Instance.DisplayUI(UINames.UI_TOWN_HUD);

        UpdateBuildingLevel();
        UpdateActorEmotion();

        // If the selected character is not found yet, one retry is scheduled 0.01 seconds later
        // through Invoke by method name.
        if (DataManager.Instance.GetId<CharacterInfo>(SaveDataManager.Instance.CurrentSelectCharacter) >= 0)
        {
            UpdateCharacter();
        }
        else
        {
            Invoke("UpdateCharacter", 0.01f);
        }
        

        // 解锁建筑不足两个， 隐藏向右切换按钮
        if (SaveDataManager.Instance.TownBuildingLevel.Count == 0)
            MoveRightButton.SetActive(false);

        // Temporary character unlocks are only kept while a saved in-game session exists.
        if (!SaveDataManager.Instance.IsInGame())
        {
            SaveDataManager.Instance.DeleteTempUnlockCharacter();
        }

        // The else-if chain means each Start opens only one popup; the continue prompt is delayed
        // 0.1 seconds.
        if (SaveDataManager.Instance.IsInGame())
        {
            Invoke("CheckContinueGame", 0.1f);
        }
        else if (GameManager.ShowRatePanel)
        {
            GameManager.ShowRatePanel = false;
            UIManager.Instance.DisplayUI(UINames.UI_RATE_PANEL);
        }
        else if (GameManager.IsShowAnnouncement &&
            SaveDataManager.Instance.LastShowAnnouncementTime.AddHours(GameManager.ShowAnnouncementCD) < System.DateTime.Now)
        {
            SaveDataManager.Instance.ShowedAnnouncement();
            string announcement = GameManager.AnnouncementDes_en;
            if (SaveDataManager.Instance.GetLanguageType() == "chs")
                announcement = GameManager.AnnouncementDes_chs;
            else if (SaveDataManager.Instance.GetLanguageType() == "cht")
                announcement = GameManager.AnnouncementDes_cht;
            else if (SaveDataManager.Instance.GetLanguageType() == "fr")
                announcement = GameManager.AnnouncementDes_fr;
            else if (SaveDataManager.Instance.GetLanguageType() == "de")
                announcement = GameManager.AnnouncementDes_de;
            else if (SaveDataManager.Instance.GetLanguageType() == "ru")
                announcement = GameManager.AnnouncementDes_ru;

            UIManager.Instance.OpenMessageBox(L10n.Table["ids_announce"], announcement);
        }
        // 解锁新人物的弹框
        else
        {
            // Starts at index 1, so entry 0 is never offered; the break limits the offer to the
            // first unlocked character not yet reminded.
            for (int i=1; i< DataManager.Instance.CharacterListCount; ++i)
            {
                CharacterInfo info = DataManager.Instance.GetData<CharacterInfo>(i);
                if (SaveDataManager.Instance.HaveUnlockCharacter(info.key) &&
                    !SaveDataManager.Instance.HaveReminderUnlockCharacter(info.key))
                {
                    // 有新人可以解锁
                    GameObject ui = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
                    UIQuestWinPanel panel = ui.GetComponent<UIQuestWinPanel>();
                    panel.InitCharacterPurchase(L10n.Table[info.Name], info.key);
                    break;
                }
            }
        }
        
        // iTween time is in seconds, so the cloud drifts to x = -40 over 2000 seconds.
        iTween.MoveTo(CloudObject, new Vector3(-40, 0, 0), 2000);

        GameManager.Instance.CheckHuntInTileAchievement();
        GameManager.Instance.CheckResourceAchievement();
        GameManager.Instance.CheckUseObjAchievement();
        GameManager.Instance.CheckOwnCharAchievement();

        if (petItem != null)
            petItem.IniPet();
    }

    /// <summary>
    /// Called through Invoke from Start; the box routes its two answers to ContinueGame and
    /// CancelContinue.
    /// </summary>
    private void CheckContinueGame()
    {
        UIManager.Instance.OpenMessageBox(L10n.Table["ids_ui_continue"], 
                                          L10n.Table["ids_ui_continue_des"], 
                                          ContinueGame, 
                                          CancelContinue);
        
    }

    public void ContinueGame()
    {
        // Both flags are reset first so state from an earlier level does not carry into the
        // resumed one.
        GameManager.IsTutorialLevel = false;
        GameManager.IsEndlessLevel = false;
        if (SaveDataManager.Instance.IsEndlessGame())
        {
            GameManager.IsEndlessLevel = true;
        }
        else
        {
            // The saved quest level is looked up by name, and its campaign comes from the first
            // QuestTargetPara entry.
            string levelName = SaveDataManager.Instance.LoadInGameLevelName();
            int id = DataManager.Instance.GetId<QuestLevelInfo>(levelName);
            QuestLevelInfo info = DataManager.Instance.GetData<QuestLevelInfo>(id);

            int campaignid = DataManager.Instance.GetId<CampaignInfo>(info.QuestTargetPara[0]);

            GameManager.CurrentCampain = campaignid;
            GameManager.CurrentQuestLevelInfo = info;
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene("Game");
    }

    public void CancelContinue()
    {
        // Ends the saved session and drops temporary unlocks, the same cleanup Start does when no
        // session exists.
        SaveDataManager.Instance.FinishInGame();
        UIManager.Instance.CloseUI(UINames.UI_MESSAGE_BOX);
        SaveDataManager.Instance.DeleteTempUnlockCharacter();
    }

    public void UpdateCharacter()
    {
        int id = DataManager.Instance.GetId<CharacterInfo>(SaveDataManager.Instance.CurrentSelectCharacter);
        CharacterInfo character = DataManager.Instance.GetData<CharacterInfo>(id);
        // Exactly the object whose name equals the selected character's key stays active; all
        // others are hidden.
        for (int i=0; i< CharacterObject.Length; ++i)
        {
            CharacterObject[i].SetActive(CharacterObject[i].name == character.key);   
        }
    }

	void Update () 
	{
        // On iPhone X the arrow buttons are shifted per landscape side, nearer the edge away from
        // the notch.
        if (UIManager.Instance.IsIPhoneX)
        {
            if (Screen.orientation == ScreenOrientation.LandscapeLeft)
            {
                MoveLeftButton.transform.localPosition = new Vector3(-5, 0.5f, 0);
                MoveRightButton.transform.localPosition = new Vector3(5.8f, 0.5f, 0);
            }
            else
            {
                MoveLeftButton.transform.localPosition = new Vector3(-5.8f, 0.5f, 0);
                MoveRightButton.transform.localPosition = new Vector3(5f, 0.5f, 0);
            }
        }


        if (Input.GetMouseButtonDown(0))
            _pressOnGui = CheckGuiRaycastObjects();
        if (Input.GetMouseButtonDown(0) && !_pressOnGui)
        {
            _lastVec = Input.mousePosition;
            IgnoreTouch = false;
        }
        else if (Input.GetMouseButton(0) && !_pressOnGui && !CheckGuiRaycastObjects() &&
                 SaveDataManager.Instance.HaveFinishTutorial("OpenQuestPanel"))
        {
            // A zero direction makes this a point query at the pointer's world position.
            RaycastHit2D hitInfo = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);

            // 解决点击箭头的bug
            if (hitInfo.collider != null && (hitInfo.collider.gameObject.name == "MoveLeft" || hitInfo.collider.gameObject.name == "MoveRight"))
            {
                IgnoreTouch = true;
                if (hitInfo.collider.gameObject.name == "MoveLeft")
                    FgObject.transform.Translate(1, 0, 0);
                else
                    FgObject.transform.Translate(-1, 0, 0);

                float tempx = FgObject.transform.position.x;
                int buildLevel = SaveDataManager.Instance.TownBuildingLevel.Count;

                // Both arrows are shown first, then the one at a reached limit is hidden; with no
                // buildings the limit is 0, so both stay as they were except the clamped side.
                if (SaveDataManager.Instance.TownBuildingLevel.Count > 0)
                {
                    MoveLeftButton.SetActive(true);
                    MoveRightButton.SetActive(true);
                }
                if (tempx >= 0)
                {
                    tempx = 0;
                    MoveLeftButton.SetActive(false);
                }
                // The scroll range is 3.1 units per building: with 5 buildings x stays in [-15.5,
                // 0].
                if (tempx <= -(buildLevel) * 3.1f)
                {
                    tempx = -(buildLevel) * 3.1f;
                    MoveRightButton.SetActive(false);
                }

                // A hard floor of -35 caps long towns: 12 buildings would give -37.2 but stop at
                // -35.
                if (tempx <= -35)
                {
                    tempx = -35;
                    MoveRightButton.SetActive(false);
                }

                // Parallax: background moves at a quarter and midground at half the foreground
                // offset, so fg -8 puts mg at -4 and bg at -2.
                BgObject.transform.position = new Vector3(tempx / 4f, 0, 0);
                MgObject.transform.position = new Vector3(tempx / 2f, 0, 0);
                FgObject.transform.position = new Vector3(tempx, 0, 0);

                // Returning here skips tap handling for this frame.
                return;
            }

            Vector3 vec = Input.mousePosition;
            if (_lastVec != vec)
            {
                // Colliders whose name starts with "black" do not start a drag.
                if (hitInfo.collider == null || !hitInfo.collider.gameObject.name.StartsWith("black"))
                {
                    // Moving more than one pixel turns the press into a drag, cancelling the tap.
                    if (Vector3.Distance(_lastVec, vec) > 1)
                        IgnoreTouch = true;

                    // Since the view is 12.3 units wide, this is pixels per world unit, so the
                    // town follows the finger one to one.
                    float offsetX = Screen.width / 12.3f;
                    FgObject.transform.Translate((vec.x - _lastVec.x) / offsetX, 0, 0);
                    _lastVec = Input.mousePosition;

                    float tempx = FgObject.transform.position.x;
                    int buildLevel = SaveDataManager.Instance.TownBuildingLevel.Count;
                    if (SaveDataManager.Instance.TownBuildingLevel.Count > 0)
                    {
                        MoveLeftButton.SetActive(true);
                        MoveRightButton.SetActive(true);
                    }
                    if (tempx >= 0)
                    {
                        tempx = 0;
                        MoveLeftButton.SetActive(false);
                    }
                    if (tempx <= -(buildLevel) * 3.1f)
                    {
                        tempx = -(buildLevel) * 3.1f;
                        MoveRightButton.SetActive(false);
                    }

                    if (tempx <= -35)
                    {
                        tempx = -35;
                        MoveRightButton.SetActive(false);
                    }

                    BgObject.transform.position = new Vector3(tempx / 4f, 0, 0);
                    MgObject.transform.position = new Vector3(tempx / 2f, 0, 0);
                    FgObject.transform.position = new Vector3(tempx, 0, 0);
                }
            }
        }

	    // A release counts as a tap only if no drag or arrow hold happened and no UI is under the
	    // pointer; a BuildingBonus takes precedence over a TownActor on the same collider.
	    if (Input.GetMouseButtonUp(0) && !IgnoreTouch && !CheckGuiRaycastObjects())
	    {
            IgnoreTouch = true;
            RaycastHit2D hitInfo = Physics2D.Raycast(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hitInfo.collider != null)
		    {
                BuildingBonus building = hitInfo.collider.gameObject.GetComponent<BuildingBonus>();
                TownActor actor = hitInfo.collider.gameObject.GetComponent<TownActor>();
                if (building != null)
                {
                    building.GetBonus();
                }
                else if(actor != null)
                {
                    actor = hitInfo.collider.gameObject.GetComponent<TownActor>();
                    actor.SelectBuilding();
                }
            }
        }
	}
    
    public void ShowRightArrow()
    {
        // The right arrow is only restored while fewer than 11 buildings are counted.
        if (SaveDataManager.Instance.TownBuildingLevel.Count < 11)
        {
            MoveRightButton.SetActive(true);
        }
    }

	/// <summary>
	/// True when any UI graphic handled by graphicRaycaster lies under the pointer.
	/// </summary>
	public bool CheckGuiRaycastObjects()
	{
		UnityEngine.EventSystems.PointerEventData eventData = new UnityEngine.EventSystems.PointerEventData(eventSystem);
		eventData.pressPosition = Input.mousePosition;
		eventData.position = Input.mousePosition;
		
		System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult> list = new System.Collections.Generic.List<UnityEngine.EventSystems.RaycastResult>();
		graphicRaycaster.Raycast(eventData, list);
		
		return list.Count > 0;
	}

    public void UpdateBuildingLevel()
    {
        // Broadcasts UpdateTownBuilding so listeners refresh building visuals; no building is
        // touched here directly.
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownBuilding, new EventArgs());
    }


    public void UpdateActorEmotion()
    {
        // The townsfolk stand in FgObject; each workshop's actor shows its research bubble.
        foreach (Transform child in FgObject.transform)
        {
            // Only direct children of FgObject are checked; deeper actors are not reached.
            TownActor actor = child.GetComponent<TownActor>();
            if (actor != null)
            {
                actor.UpdateEmotion();
            }
        }
    }
	
}
