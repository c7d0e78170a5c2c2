/*
 * Fills the mission panel's slots each time it opens. Slot 0 always gets the next main level with
 * no wait, and that level's localized name goes into MissionName. Each higher slot i uses saved
 * entry i-1. When GameManager.SpecialSideLevel is not "none", slot 1 goes to a matching event
 * quest. Otherwise a saved non-event quest is kept with its refresh time, or a random quest is
 * drawn from the remaining pool and saved with the current time. Until the "OpenMission" tutorial
 * is finished, the background image is disabled and the tutorial object is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIMissionPanel : UIPanel
{
    public UIMissionButton[] MissionButton;
    public GameObject TutorialObject;
    public Text MissionName;

    void Awake()
    {
        string nextMain = SaveDataManager.Instance.GetNextMainLevel();
        MissionButton[0].SetMission(0, nextMain, System.DateTime.Now);
        int id = DataManager.Instance.GetId<QuestLevelInfo>(nextMain);
        QuestLevelInfo data = DataManager.Instance.GetData<QuestLevelInfo>(id);

        MissionName.text = L10n.Table[data.QuestNameIds];
              
        // Each quest that gets placed is removed from this pool so it cannot fill two slots. Saved
        // non-event quests keep their slots (slot 1 may go to a special side level), so they leave
        // the pool before any slot draws.
        List<string> QuestList = DataManager.Instance.GetActiveQuest();
        // Starting at 2 when a side level is active leaves slot 1's saved key in the pool, so the
        // search below can find it and keep its saved refresh time.
        for (int i = GameManager.SpecialSideLevel != "none" ? 2 : 1; i < MissionButton.Length; i++)
        {
            if (SaveDataManager.Instance.MissionKey[i - 1] != string.Empty && DataManager.Instance.GetData<QuestLevelInfo>(DataManager.Instance.GetId<QuestLevelInfo>(SaveDataManager.Instance.MissionKey[i - 1])).EventId == string.Empty)
                QuestList.Remove(SaveDataManager.Instance.MissionKey[i - 1]);
        }
        for (int i = 1; i < MissionButton.Length; i++)
        {
            if (GameManager.SpecialSideLevel != "none" && i == 1)
            {
                bool breakMe = false;
                // The first active quest in pool order whose EventId equals the side level wins.
                // If none match, slot 1 falls through to the normal handling.
                for (int j = 0; j < QuestList.Count; j++)
                {
                    int id_quest = DataManager.Instance.GetId<QuestLevelInfo>(QuestList[j]);
                    QuestLevelInfo data_quest = DataManager.Instance.GetData<QuestLevelInfo>(id_quest);
                    string targetType = data_quest.EventId;

                    if (GameManager.SpecialSideLevel == targetType)
                    {
                        
                        // A different match replaces the saved entry with the current time, so
                        // that slot has no wait.
                        if (SaveDataManager.Instance.MissionKey[i - 1] == QuestList[j])
                        {
                            MissionButton[i].SetMission(i, SaveDataManager.Instance.MissionKey[i - 1], SaveDataManager.Instance.MissionRefreshTime[i - 1]);
                        }
                        else
                        {
                            MissionButton[i].SetMission(i, QuestList[j], System.DateTime.Now);
                            SaveDataManager.Instance.SetMission(i - 1, QuestList[j], System.DateTime.Now);
                        }
                            
                        QuestList.Remove(QuestList[j]);
                        breakMe = true;
                        break;
                    }
                    
                }

                if (breakMe)
                    continue;
            }
            

            // Saved event quests are not kept here, so their slots are drawn again. Removing a key
            // already taken out of the pool just does nothing.
            if (SaveDataManager.Instance.MissionKey[i - 1] != string.Empty && DataManager.Instance.GetData<QuestLevelInfo>(DataManager.Instance.GetId<QuestLevelInfo>(SaveDataManager.Instance.MissionKey[i - 1])).EventId == string.Empty)
            {
                MissionButton[i].SetMission(i, SaveDataManager.Instance.MissionKey[i - 1], SaveDataManager.Instance.MissionRefreshTime[i - 1]);
                QuestList.Remove(SaveDataManager.Instance.MissionKey[i - 1]);
            }
            else
            {
                // When the pool is empty, the button is hidden instead of being given a quest.
                if (QuestList.Count <= 0)
                {
                    MissionButton[i].gameObject.SetActive(false);
                    continue;
                }

                // The integer overload of Random.Range excludes its maximum, so the index stays in
                // the range 0 to Count-1.
                int index = UnityEngine.Random.Range(0, QuestList.Count);
                MissionButton[i].SetMission(i, QuestList[index], System.DateTime.Now);
                SaveDataManager.Instance.SetMission(i - 1, QuestList[index], System.DateTime.Now);

                QuestList.Remove(QuestList[index]);
            }
            
        }

        if (!SaveDataManager.Instance.HaveFinishTutorial("OpenMission"))
        {
            GetComponent<Image>().enabled = false;
            TutorialObject.SetActive(true);
        }
    }

    public void ClosePanel()
    {
       Close();
    }
}
