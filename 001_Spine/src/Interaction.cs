/*
 * A map actor that offers a quest. Init copies an InteractionInfo. EventAction opens a panel whose
 * take and give-up callbacks call LevelQuestManager. Once the quest is registered and reported
 * finished, FinishQuest removes it and SuccessAction runs the reward, then destroys the actor.
 * _hasTakeQuest is the only state that decides which panel appears.
 */
using UnityEngine;

public class Interaction : GameActor
{
    private string _targetName;
    private string[] _targetPara;
    private string _succActionName;
    private string[] _succActionPara;
    /// <summary>
    /// Becomes true only when LevelQuestManager accepts the quest. It decides whether EventAction
    /// checks for completion.
    /// </summary>
    private bool _hasTakeQuest;

    public Interaction()
	{

	}

    /// <summary>
    /// Subscribes HandleEvent to the Spine animation state's events. This happens after Init and
    /// the idle animation are set up.
    /// </summary>
    void Start()
    {
        Init();
        SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
        actorAnimation.state.Event += HandleEvent;
    }

    public void Init(InteractionInfo ii)
    {
        Init();
        id = ii.name;
        ActorBornSound = ii.BornSound;
        ActorInteractSound = ii.InteractSound;
        
        ActorName = ii.NameIds;
        ActorDes = ii.DesIds;

        _targetName = ii.target;
        // The parameters go into new arrays, so later changes to the info's arrays do not reach
        // this actor.
        _targetPara = new string[ii.targetPara.Length];
        for (int i = 0; i < _targetPara.Length; i++)
        {
            _targetPara[i] = ii.targetPara[i];
        }

        _succActionName = ii.successAction;
        _succActionPara = new string[ii.successActionPara.Length];
        for (int i = 0; i < _succActionPara.Length; i++)
        {
            _succActionPara[i] = ii.successActionPara[i];
        }

        _hasTakeQuest = false;
    }

    public override void EventAction()
    {
        if (_hasTakeQuest)
        {
            // _targetPara[0] is matched against TargetName only for UseRes quests. For MonsterLeft
            // quests the manager compares the enemy count instead.
            if (LevelQuestManager.Instance.IsQuestFinish(_targetName, _targetPara[0]))
            {
                UIManager.Instance.OpenSuccessEventPanel(id, L10n.Table[ActorName], "Success quest!", FinishQuest);
            }
            else
            {
                Log.Debug("Has take quest: " + _targetName + "   Target: " + _targetPara[0]);
                // An unfinished quest shows the same panel as a quest not yet taken. Pressing take
                // again is harmless because TakeQuest checks _hasTakeQuest.
                UIManager.Instance.OpenEventPanel(id, L10n.Table[ActorName], L10n.Table[ActorDes] + "\nquest: " + _targetName + "\ntarget: " + _targetPara[0], TakeQuest, GiveUpQuest, false);
            }
        }
        else
        {
            UIManager.Instance.OpenEventPanel(id, L10n.Table[ActorName], L10n.Table[ActorDes] + "\nquest: " + _targetName + "\ntarget: " + _targetPara[0], TakeQuest, GiveUpQuest, false);
        }
    }
    public void TakeQuest()
    {
        Log.Debug("Quest Target: " + _targetName);
        UIManager.Instance.CloseUI(UINames.UI_EVENT_PANEL);
        if (!_hasTakeQuest)
        {
            // AddQuest returns false when a quest of the same type already exists. The flag then
            // stays false, so the offer can be taken later.
            _hasTakeQuest = LevelQuestManager.Instance.AddQuest(_targetName, _targetPara,_succActionName,_succActionPara);
        }
    }

    public void GiveUpQuest()
    {
        Log.Debug("Give up Target: " + _targetName);
        UIManager.Instance.CloseUI(UINames.UI_EVENT_PANEL);
        // Giving up removes the quest and the actor, so the offer cannot be taken again.
        LevelQuestManager.Instance.RemoveQuest(_targetName, _targetPara[0]);
        DestroyMe(true);
    }

    public void FinishQuest()
    {
        Log.Debug("Quest Complete: " + _targetName +": " + _targetPara[0]);
        UIManager.Instance.CloseUI(UINames.UI_EVENT_PANEL);
        LevelQuestManager.Instance.RemoveQuest(_targetName, _targetPara[0]);
        // The quest is removed before the reward runs, so the reward code no longer finds it in
        // the list.
        SuccessAction();
    }

    public void SuccessAction()
    {

        // This action needs the actor's tile position and two parameters. DestroyMe receives
        // whether the item was actually given.
        if (_succActionName == "GetItemFromGroup")
        {
            bool res = levelActionManager.Instance.GetItemFromGroupAction(_succActionPara[0], _succActionPara[1], actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
            DestroyMe(res);// gain item success
            return;
        }
        levelActionManager.Instance.DoAction(_succActionName, _succActionPara);
        DestroyMe(true);
    }

    public void SetOrder(int row)
    {
        Init();
        // Example: row 3 gives 30 + 5 - 500 + 1 = -464. The effect gets 30 - 500 + 7 = -463, one
        // step above the body. Init runs first so that the animation references are set.
        actorAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = row * 10 + 5 - 500 +1;//delta num is 500
        if (shadowAnimation != null)
        {
            shadowAnimation.gameObject.SetActive(false);
        }
        if (effectAnimation != null)
        {
            effectAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = row * 10 - 500 + 7;
        }
    }
}
