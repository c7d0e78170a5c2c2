using System;
using UnityEngine;


public class BuildingBonus : MonoBehaviour
{
    protected string BuildingType;
    private void Start()
    {
        BuildingType = transform.parent.gameObject.name;
    }

    public void GetBonus()
    {
        int id = DataManager.Instance.GetId<ResearchVillageInfo>(BuildingType);
        ResearchVillageInfo dt = DataManager.Instance.GetData<ResearchVillageInfo>(id);
        string qwe = dt.Lv1Bonus;
        int buildingLv = SaveDataManager.Instance.GetTownBuildingLevel(BuildingType);
        // Any level other than 2 or 3 falls back to the level 1 bonus.
        if(buildingLv == 2)
        {
            qwe = dt.Lv2Bonus;
        }
        else if(buildingLv == 3)
        {
            qwe = dt.Lv3Bonus;
        }

        // Reward entries are separated by ';' and each is "item,count,weight". Every entry needs
        // at least three non-empty comma fields, or asd[2] throws.
        string[] qwe1 = qwe.Split(new char[] { ';'}, StringSplitOptions.RemoveEmptyEntries);
        string[,] bonus = new string[qwe1.Length, 3];
        int sum = 0;
        int index = 0;
        for (int i = 0; i < qwe1.Length; i++)
        {
            string[] asd = qwe1[i].Split( new char[] { ','}, StringSplitOptions.RemoveEmptyEntries);
            bonus[i, 0] = asd[0];
            bonus[i, 1] = asd[1];
            bonus[i, 2] = asd[2];
            sum += int.Parse(asd[2]);
        }

        // The upper bound is exclusive, so per lies in [0, sum). With weights 5,3,2: per 6 becomes
        // 6-5=1, which is below 3, so index 1 wins.
        int per = UnityEngine.Random.Range(0, sum);
        for(int i = 0; i < qwe1.Length; i++)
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
        UIQuestWinPanel qwe2 = ui.GetComponent<UIQuestWinPanel>();
        qwe2.Init(bonus[index, 0], int.Parse(bonus[index, 1]));
        // The cooldown is saved before the HUD event fires, so the HUD reads the new time.
        SaveDataManager.Instance.SetBuildingBonusTime(BuildingType, dt.BonusInterval);
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
        
    }
}
