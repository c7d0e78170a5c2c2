/*
 * Grants a building's timed reward. It looks up the building's research-village data and saved
 * level by the parent object's name, then draws one reward entry from that level's bonus text,
 * weighted by each entry's third field. The chosen item and count go to the quest-win panel, the
 * next bonus time is saved from the data's interval, and the town HUD is told to refresh.
 */
using System;
using UnityEngine;


public class BuildingBonus : MonoBehaviour
{
    protected string BuildingType;
    private void Start()
    {
        // The parent object's name is the key for both the data lookup and the saved building
        // level.
        BuildingType = transform.parent.gameObject.name;
    }

    public void GetBonus()
    {
        int id = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
        ResearchVillageInfo dt = DataManager.Instance.GetData<ResearchVillageInfo>(id);
        string bonusText = dt.Lv1Bonus;
        int buildingLv = SaveDataManager.Instance.GetTownBuildingLevel(BuildingType);
        // Levels 2 and 3 have their own text; any other level falls back to Lv1Bonus.
        if(buildingLv == 2)
        {
            bonusText = dt.Lv2Bonus;
        }
        else if(buildingLv == 3)
        {
            bonusText = dt.Lv3Bonus;
        }

        // Reward entries are separated by ';' and each is "item,count,weight". Every entry needs
        // at least three non-empty comma fields, or fields[2] throws.
        string[] entries = bonusText.Split(new char[] { ';'}, StringSplitOptions.RemoveEmptyEntries);
        string[,] bonus = new string[entries.Length, 3];
        int sum = 0;
        int index = 0;
        for (int i = 0; i < entries.Length; i++)
        {
            string[] fields = entries[i].Split( new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
            bonus[i, 0] = fields[0];
            bonus[i, 1] = fields[1];
            bonus[i, 2] = fields[2];
            sum += int.Parse(fields[2]);
        }

        // Weighted draw: with weights 3 and 5, sum is 8 and per is 0 to 7. If per is 4, the test
        // 4<3 fails and per drops to 1; then 1<5 picks the second entry.
        int per = UnityEngine.Random.Range(0, sum);
        for(int i = 0; i < entries.Length; i++)
        {
            int weight = int.Parse(bonus[i, 2]);
            if (per < weight)
            {
                index = i;
                break;
            }
            else
            {
                per -= weight;
            }
        }

        this.gameObject.SetActive(false);
        GameObject ui = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
        UIQuestWinPanel questWinPanel = ui.GetComponent<UIQuestWinPanel>();
        questWinPanel.Init(bonus[index, 0], int.Parse(bonus[index, 1]));
        SaveDataManager.Instance.SetBuildingBonusTime(BuildingType, dt.BonusInterval);
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        
    }
}
