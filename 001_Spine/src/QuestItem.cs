/*
 * Plain data for one quest, with no logic: its type, a target name and count, and a success action
 * with a numeric min–max range and two string parameters.
 */
using UnityEngine;

public class QuestItem
{
    public LevelQuestManager.QuestType questType;
    public string TargetName;
    public int TargetNum;
    public string SuccessAction;
    public int SuccessActionNumMin;
    public int SuccessActionNumMax;
    public string  SuccessActionPara1;
    public string SuccessActionPara2;
}
