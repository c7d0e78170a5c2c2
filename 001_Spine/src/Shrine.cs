/*
 * A tribute shrine on the map. Init copies a ShrineInfo. EventAction opens the shrine panel with
 * the tribute item and rates, and the panel calls back CheckAction with a success fraction or
 * GiveUpShrine. Both outcomes go through RunAction, which performs the configured action and
 * destroys the shrine.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

public class Shrine : GameActor
{
    private string _tributeItem;
    private float _baseRate;
    private float _ratePerItem;

    private string _succActionName;
    private string[] _succActionPara;
    private string _failActionName;
    private string[] _failActionPara;

    private float randomTime;

    public Shrine()
	{

	}

    void Start()
    {
        randomTime = Random.Range(3, 6);
        SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
        actorAnimation.state.Event += HandleEvent;
    }

    public void Init(ShrineInfo si)
    {
        Init();

        id = si.name;
        ActorBornSound = si.BornSound;
        ActorInteractSound = si.InteractSound;

        ActorName = si.NameIds;
        ActorDes = si.DesIds;

        EpCost = si.epCost;
        _tributeItem = si.tributeItem;
        _baseRate = si.baseRate;
        _ratePerItem = si.ratePerItem;

        _succActionName = si.succAction;
        // Clone makes a shallow copy of the array, so the ShrineInfo's array is not shared.
        _succActionPara = (string[])si.succActionPara.Clone();
        _failActionName = si.failAction;
        _failActionPara = (string[])si.failActionPara.Clone();

        UseInteract = si.UseInteract;
    }

    public override void EventAction()
    {
        UIManager.Instance.OpenShrinePanel(id, _tributeItem, _baseRate, _ratePerItem, CheckAction, GiveUpShrine);
    }

    public void GiveUpShrine()
    {
        Log.Debug("Give up Shrine: " + id);
        UIManager.Instance.CloseUI(UINames.UI_SHRINE_PANEL);
        DestroyMe(true);
    }

    /// <summary>
    /// percent is a fraction from 0 to 1 and is compared with an integer roll from 0 to 99. A
    /// percent of 0.25 wins on rolls 0 to 24, a 25% chance; 1 always wins and 0 never does. The
    /// panel closes and the use is recorded before the roll.
    /// </summary>
    public void CheckAction(float percent)
    {
        UIManager.Instance.CloseUI(UINames.UI_SHRINE_PANEL);
        SaveDataManager.Instance.AddUseObj(id);
        Log.Debug("Success percent: " + percent);

        bool success = Random.Range(0, 100) < percent * 100f;
        if (success)
        {
            SuccessAction();
        }
        else
        {
            FailAction();
        }
    }

    public void SuccessAction()
    {
        Log.Debug("Shrine Success Action: " + _succActionName);
        RunAction(_succActionName, _succActionPara);
    }

    public void FailAction()
    {
        Log.Debug("Shrine Fail Action: " + _failActionName);
        RunAction(_failActionName, _failActionPara);
    }

    /// <summary>
    /// "GetItemFromGroup" uses the first two parameters and the shrine's tile, and DestroyMe
    /// receives whether the item was given. Any other name goes to DoAction and the shrine is
    /// destroyed.
    /// </summary>
    private void RunAction(string actionName, string[] actionPara)
    {
        if (actionName == "GetItemFromGroup")
        {
            bool res = levelActionManager.Instance.GetItemFromGroupAction(actionPara[0], actionPara[1], actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
            DestroyMe(res);// gain item success
            return;
        }
        levelActionManager.Instance.DoAction(actionName, actionPara);
        DestroyMe(true);
    }
}
