/*
 * A scene-wide registry of active level quests, with at most one quest per QuestType. Quest actors
 * add and remove entries. Resource actors decrement UseRes counts through ContinueUseResQuest.
 * IsQuestFinish compares stored targets with those counts or with the live enemy count. Init
 * empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelQuestManager : MonoBehaviour
{
    /// <summary>
    /// The first instance to wake becomes the singleton. Later instances log an error and do not
    /// replace it.
    /// </summary>
    private static LevelQuestManager __inst;
    public List<QuestItem> CurrentQuestList = new List<QuestItem>();
    /// <summary>
    /// Error is returned for any quest name GetQuestType does not recognise.
    /// </summary>
    public enum QuestType
    {
        Error = -1,
        UseRes,     // 完成几个项目类型 +  需要达到的个数
        MonsterLeft   //剩余怪物个数
    }  

    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", this.GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;
    }

    void OnDestroy()
    {
        // Only the registered instance clears the singleton, so destroying a duplicate leaves the
        // real one reachable.
        if (__inst == this)
        {
            __inst = null;
        }
    }

    public static LevelQuestManager Instance
    {
        get { return __inst; }
    }

    public void Init()
    {
        CurrentQuestList.Clear();
    }

    /// <summary>
    /// For UseRes, targetPara is [item name, count] and actionPara is [min, max]. For example,
    /// {"ore","3"} gives TargetName "ore" and TargetNum 3. For MonsterLeft, targetPara[0] is the
    /// allowed enemy count, and two action strings are stored. int.Parse throws on non-numeric
    /// text. An Error-type quest is added with default fields.
    /// </summary>
    public bool AddQuest(string target,string[] targetPara, string action,string[] actionPara)
    {
        QuestType qt = GetQuestType(target);
        if (IsHaveQuest(qt))
        {
            Log.Error("Already have this quest: " + qt);
            return false;
        }
        Log.Debug("Add quest: " + target);
        QuestItem qi = new QuestItem();
        qi.questType = qt;
        if (qt == QuestType.UseRes)
        {
            qi.TargetName = targetPara[0];
            qi.TargetNum = int.Parse(targetPara[1]);

            qi.SuccessAction = action;
            qi.SuccessActionNumMin = int.Parse(actionPara[0]);
            qi.SuccessActionNumMax = int.Parse(actionPara[1]);
        }
        else if (qt == QuestType.MonsterLeft) //MonsterLeft
        {
            qi.TargetNum = int.Parse(targetPara[0]);

            qi.SuccessAction = action;
            qi.SuccessActionPara1 = actionPara[0];
            qi.SuccessActionPara2 = actionPara[1];
        }
       
        CurrentQuestList.Add(qi);
        return true;
    }

    /// <summary>
    /// Matching is exact and case-sensitive.
    /// </summary>
    public QuestType GetQuestType(string name)
    {
        if (name == "UseRes")
        {
            return QuestType.UseRes;
        }

        if (name == "MonsterLeft")
        {
            return QuestType.MonsterLeft;
        }
        return QuestType.Error;
    }

    public bool IsHaveQuest(QuestType type)
    {
        for (int i = 0; i < CurrentQuestList.Count; i++)
        {
            if (CurrentQuestList[i].questType == type )
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Removes only the first entry whose type and TargetName both match. Without a match the list
    /// is unchanged.
    /// </summary>
    public void RemoveQuest(string target, string targetName)
    {
        QuestType qt = GetQuestType(target);
        for (int i = 0; i < CurrentQuestList.Count; i++)
        {
            if (CurrentQuestList[i].questType == qt && CurrentQuestList[i].TargetName == targetName)
            {
                CurrentQuestList.RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Subtracts num from the first UseRes quest with this target name. The count may fall below
    /// zero. A TargetNum of 3 becomes 0 after three default calls.
    /// </summary>
    public void ContinueUseResQuest(string target,int num = 1)
    {
        for (int i = 0; i < CurrentQuestList.Count; i++)
        {
            if (CurrentQuestList[i].questType == QuestType.UseRes && CurrentQuestList[i].TargetName == target)
            {
                Log.Debug("Continue quest: " + target);
                CurrentQuestList[i].TargetNum -= num;
                return;
            }
        }
    }

    /// <summary>
    /// UseRes is finished when its TargetNum has reached 0 or less. MonsterLeft is finished when
    /// the live enemy count is at or below TargetNum, and targetName is ignored: with TargetNum 2
    /// and two enemies left it returns true.
    /// </summary>
    public bool IsQuestFinish(string target,string targetName)
    {
        QuestType qt = GetQuestType(target);

        for (int i = 0; i < CurrentQuestList.Count; i++)
        {
            if (CurrentQuestList[i].questType == qt)
            {
                if (CurrentQuestList[i].questType == QuestType.UseRes && CurrentQuestList[i].TargetName == targetName)//Res
                {
                    if (CurrentQuestList[i].TargetNum <= 0)
                    {
                        return true;
                    }
                }
                else if (CurrentQuestList[i].questType == QuestType.MonsterLeft) //monster left
                {
                    if (EnemyManager.Instance.GetEnemyCount() <= CurrentQuestList[i].TargetNum)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
}
