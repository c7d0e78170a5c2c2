/*
 * Shows one mission slot. SetMission looks up the quest record and picks its visuals: event art
 * for an event quest in slot 1, otherwise a tileset icon taken from the quest's first target
 * campaign. For slots above 0, it shows either the target or a countdown to the refresh time.
 * Update keeps the countdown running and switches to the target view when the time passes.
 * SelectMe stores the slot index in GameManager.CurrentMission and, once the wait is over, opens
 * the quest panel with the record and closes the mission panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMissionButton : MonoBehaviour
{
    public GameObject[] MissionType;
    public GameObject[] MissionBG;
    private QuestLevelInfo _questLevelInfo;
    private int _missionIndex = 0;

    public GameObject TargetObj;
    public GameObject RefreshObj;
    public Text TimeText;
    private System.DateTime _refershTime;

    public GameObject tipObj;

    public void SetMission(int index, string questID, System.DateTime refershTime)
    {
        // The tip turns on until level "main05" is passed, and it is never turned off here.
        if (tipObj != null && !SaveDataManager.Instance.HavePassLevel("main05"))
        {
            tipObj.SetActive(true);            
        }

        int id = DataManager.Instance.GetId<QuestLevelInfo>(questID);
        _questLevelInfo = DataManager.Instance.GetData<QuestLevelInfo>(id);

        // Only slot 1 shows event art. The EventBG sprite goes on MissionType[0], and the EventFG
        // sprite goes on MissionBG[0].
        if (index == 1 && _questLevelInfo.EventId != string.Empty)
        {
            MissionBG[0].SetActive(true);
            MissionType[0].SetActive(true);
            Sprite eventBgSprite = GameManager.myLoadedAssetBundle.LoadAsset<Sprite>(_questLevelInfo.EventBG);
            MissionType[0].GetComponent<Image>().sprite = eventBgSprite;
            Sprite eventFgSprite = GameManager.myLoadedAssetBundle.LoadAsset<Sprite>(_questLevelInfo.EventFG);
            MissionBG[0].GetComponent<Image>().sprite = eventFgSprite;
            TimeText.color = Color.white;
        }
        else
        {
            int id2 = DataManager.Instance.GetId<CampaignInfo>(_questLevelInfo.QuestTargetPara[0]);
            CampaignInfo campaignInfo = DataManager.Instance.GetData<CampaignInfo>(id2);
            // An unlisted tileset leaves every MissionType object in its current state.
            if (campaignInfo.tileSet == "grass")
            {
                SetType(0);
            }
            else if (campaignInfo.tileSet == "desert")
            {
                SetType(1);
            }
            else if (campaignInfo.tileSet == "iceland")
            {
                SetType(2);
            }
            else if (campaignInfo.tileSet == "dungeon")
            {
                SetType(3);
            }
            else if (campaignInfo.tileSet == "water")
            {
                SetType(4);
            }
        }
        

        _missionIndex = index;
        // Slot 0 skips the timers entirely. A button only ever given slot 0 keeps the default
        // refresh time, so SelectMe never blocks it and Update returns at once.
        if (_missionIndex > 0)
        {
            _refershTime = refershTime;
            System.TimeSpan span = refershTime - System.DateTime.Now;
            if (span.TotalSeconds <= 0f)
            {
                TargetObj.SetActive(true);
                RefreshObj.SetActive(false);
            }
            else
            {
                TargetObj.SetActive(false);
                RefreshObj.SetActive(true);
                TimeText.text = string.Empty + GetTimeStr((float)span.TotalSeconds);
            }
        }

        Log.Debug("Quest: " + _questLevelInfo.key);
    }

    public void SetType(int type)
    {       
        for (int i = 0; i < MissionType.Length; i++)
        {
            MissionType[i].SetActive(false);
        }
        MissionType[type].SetActive(true);
    }

    public void SelectMe()
    {
        // Select Quest Id
        GameManager.CurrentMission = _missionIndex;

        // The slot index is recorded even when the slot is still waiting and no panel opens.
        if ((_refershTime - System.DateTime.Now).TotalSeconds > 0f)
            return;

        GameObject newUI = UIManager.Instance.DisplayUI(UINames.UI_QUEST_PANEL);

        UIQuestPanel newUIScript = newUI.GetComponent<UIQuestPanel>();
        newUIScript.Init(_questLevelInfo);

        if (UIManager.Instance.GetUI(UINames.UI_MISSION_PANEL) != null)
        {
            UIManager.Instance.CloseUI(UINames.UI_MISSION_PANEL);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (_missionIndex == 0)
            return;

        // When the countdown reaches zero, the views swap only once, because the check on the
        // refresh object stops repeats.
        System.TimeSpan span = _refershTime - System.DateTime.Now;
        if(span.TotalSeconds > 0f)
        {            
            TimeText.text = string.Empty + GetTimeStr((float)span.TotalSeconds);            
        }
        else if (RefreshObj.activeSelf)
        {
            TargetObj.SetActive(true);
            RefreshObj.SetActive(false);
        }
    }

    public string GetTimeStr(float t)
    {
        // Adding 1 after truncating rounds up. Under 60 the result is zero-padded seconds: 7.2
        // gives "00:08". Up to an hour it is minutes:seconds without padding: 125 gives "2:6".
        // Above an hour it is hours:minutes: 3725 gives "1:2".
        int tempTime = ((int)t) + 1;

        if (tempTime < 60) //1min
            return (tempTime < 10 ? "00:0": "00:") + tempTime;
        if (tempTime <= 60 * 60) //1time
            return string.Empty + (tempTime / 60) + ":" + (tempTime % 60);

        return string.Empty + (tempTime / 60 / 60) + ":" + ((tempTime / 60) % 60);
    }
}
