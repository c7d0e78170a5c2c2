/*
 * A resource actor on the map. Init copies a ResInfo, including the items the player must hold.
 * EventAction takes one of two paths. With no fail action, it spends the needed items and succeeds
 * at once. Otherwise it opens a panel whose confirm runs CheckAction, a roll against difficulty.
 * Success and failure both advance any UseRes quest named after this actor's id, then destroy it.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

public class ResObject : GameActor
{
    /// <summary>
    /// Parallel arrays: entry i of needItemNum is the count of item needItemType[i].
    /// </summary>
    [HideInInspector]
    public string[] needItemType;
    [HideInInspector]
    public int[] needItemNum;

    private string _succActionName;
    private string[] _succActionPara;
    private string _failActionName;
    private string[] _failActionPara;

    private int _difficulty;

    private float randomTime;

    public ResObject()
	{
        
	}

    void Start()
    {
        // Resource actors start with 1 HP, and max HP matches it.
        ActorHP = 1;
        ActorMaxHp = ActorHP;
        
        randomTime = Random.Range(3, 6);
        SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
        actorAnimation.state.Event += HandleEvent;
    }

    public void Init(ResInfo ri)
    {
        Init();

        id = ri.name;
        ActorBornSound = ri.BornSound;
        ActorInteractSound = ri.InteractSound;
        
        ActorName = ri.NameIds;
        ActorDes = ri.DesIds;

        EpCost = ri.epCost;
        _difficulty = ri.difficulty;
        _succActionName = ri.succAction;
        // The action parameters go into new arrays, so the ResInfo arrays are not shared.
        _succActionPara = new string[ri.succActionPara.Length];
        for (int i = 0; i < _succActionPara.Length; i++)
        {
            _succActionPara[i] = ri.succActionPara[i];
        }
        _failActionName = ri.failAction;
        _failActionPara = new string[ri.failActionPara.Length];
        for (int i = 0; i < _failActionPara.Length; i++)
        {
            _failActionPara[i] = ri.failActionPara[i];
        }

        UseInteract = ri.UseInteract;
        SetNeedProp(ri);
    }

    /// <summary>
    /// Each need entry's key is resolved through DataManager to its ItemInfo, and that ItemInfo's
    /// key is stored.
    /// </summary>
    public void SetNeedProp(ResInfo ri)
    {
        needItemType = new string[ri.needItemList.Length];
        needItemNum = new int[ri.needItemList.Length];
        for (int i = 0; i < needItemType.Length; i++)
        {
            ItemInfo itemInfo = ri.GetNeedItemInfo(i);
            // Pair element has key in short.
            needItemType[i] = itemInfo.key;
            needItemNum[i] = ri.needItemList[i].val;
        }
    }

    /// <summary>
    /// Stops at the first item the player lacks. It opens a panel naming that item and count, with
    /// give-up and close callbacks, and returns false. Returns true when every item is held or none
    /// is needed.
    /// </summary>
    public override bool CheckHaveEnoughNeedProps()
    {
        for (int i = 0; i < needItemType.Length; i++)
        {
            if (!LevelPropsManager.Instance.HaveEnoughProp(needItemType[i], needItemNum[i]))
            {
                int id = DataManager.Instance.GetId<ItemInfo>(needItemType[i]);
                ItemInfo ii = DataManager.Instance.GetData<ItemInfo>(id);
                string need = string.Format(L10n.Table["ids_need"], string.Empty + L10n.Table[ii.ItemName] + " x " + needItemNum[i]);
                need += "\n";
                need += L10n.Table["ids_give_up"];
                UIManager.Instance.OpenEventPanel(this.id, L10n.Table[ActorName], L10n.Table[ActorDes] + "\n"+ need,GiveUpRes, ClosePanel, true);
                return false;
            }
        }
        return true;
    }

    public override bool IsRandomSuccess()
    {
        // The roll is an integer from 0 to 99. With difficulty 30, rolls 31 to 99 win, a 69%
        // chance. A difficulty of 99 or more can never win.
        int res = Random.Range(0, 100);

        return res > _difficulty;
    }

    public override void EventAction()
    {// 如果没有失败的行为，就是需要判定筹码材料够不够，需要的话，消耗。正常的物件行为，合法最终行为不是使用资源（框架里解决），就是发现新东西，取反
        // Only an exact empty string takes this path. A null fail action opens the risk panel
        // instead.
        if (_failActionName == string.Empty)
        {
            for (int i = 0; i < needItemType.Length; i++)
            {
                LevelPropsManager.Instance.UseProp(needItemType[i], needItemNum[i], -1);
            }
            // The use is recorded before the success action, which may destroy the actor.
            SaveDataManager.Instance.AddUseObj(id);
            SuccessAction();
        }
        else
        {
            UIManager.Instance.OpenEventPanel(id, L10n.Table[ActorName], L10n.Table[ActorDes] + "\n" +
                L10n.Table["ids_difficulty"] + _difficulty, CheckAction, GiveUpRes, true);
        }
    }

    public void ClosePanel()
    {
        UIManager.Instance.CloseUI(UINames.UI_EVENT_PANEL);
    }

    public void GiveUpRes()
    {
        Log.Debug("Give up Res: " + id);
        UIManager.Instance.CloseUI(UINames.UI_EVENT_PANEL);
        DestroyMe(true);
    }

    public void CheckAction()
    {
        // The use is recorded before the roll, so a failed attempt also counts.
        SaveDataManager.Instance.AddUseObj(id); // 矿

        if (IsRandomSuccess())
        {
            SuccessAction();
        }
        else
        {
            FailAction();
        }
        // The panel is closed after the outcome runs.
        UIManager.Instance.CloseUI(UINames.UI_EVENT_PANEL);
    }

    public void FailAction()
    {
        Log.Debug("Res fail Action: " + _failActionName);
        // "HpChange" applies a random change from min up to, but not including, max. For example,
        // min -10 and max -5 give -10 to -6. The HUD is then updated and death is checked. Other
        // fail action names only advance the quest and destroy the actor.
        if (_failActionName == "HpChange")
        {
            int min = int.Parse(_failActionPara[0]);
            int max = int.Parse(_failActionPara[1]);
            int realValue = Random.Range(min, max);
            LevelManager.Instance.GetPlayer().ChangeHP(realValue);
            GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
            if (LevelManager.Instance.GetPlayer().ActorHP <= 0)
            {
                LevelManager.Instance.GetPlayer().PlayerDead();
            }
        }
        LevelQuestManager.Instance.ContinueUseResQuest(id);
        DestroyMe(true);
    }
    public void SuccessAction()
    {
        Log.Debug("Res Success Action: " + _succActionName);
        // The quest counter is advanced before the action runs, so a completion check made during
        // the action already sees the new count.
        LevelQuestManager.Instance.ContinueUseResQuest(id);
        if (_succActionName == "GetItemFromGroup")
        {
            bool res = levelActionManager.Instance.GetItemFromGroupAction(_succActionPara[0], _succActionPara[1], actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
            DestroyMe(res);// gain item success
            return;
        }
        levelActionManager.Instance.DoAction(_succActionName, _succActionPara);
        DestroyMe(true);
    }
}
