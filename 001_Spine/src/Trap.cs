/*
 * Defines a trap's data record and the map actor built from it, which challenges the player with a
 * stat check. Init copies the record into private fields. Interacting opens an event panel showing
 * the chance from GetPercent, and confirming calls CheckAction, which rolls IsRandomSuccess and
 * runs the success or fail actions through levelActionManager before closing the panel. Giving up
 * closes the panel and removes the trap without any action. Difficulty scales with the current
 * level, or with the endless level in endless mode.
 */
using UnityEngine;
using Spine.Unity;
using System;

/// <summary>
/// One trap type: the stat to compare, a difficulty base plus per-level growth, and two action
/// slots each for success and failure.
/// </summary>
public class TrapInfo : DataItemInfo {
  public string  prefab;
  public string  BornSound;
  public string  InteractSound;

  public int epCost;

  public string  ConditionType;
  public int DifficultyBase;
  public int DifficultyPerLevel;

  public string  SuccessAction;
  public string[] SuccessActionPara;
  public string  SuccessAction2;
  public string[] SuccessActionPara2;

  public string  FailAction;
  public string[] FailActionPara;
  public string  FailAction2;
  public string[] FailActionPara2;

  public string  NameIds;
  public string  DesIds;

  public bool UseInteract;
}

public class Trap : GameActor {

  string _conditionType;
  int _difficultyBase;
  int _difficultyPerLevel;

  string _succActionName;
  string[] _succActionPara;
  string _succActionName2;
  string[] _succActionPara2;

  string _failActionName;
  string[] _failActionPara;
  string _failActionName2;
  string[] _failActionPara2;

  float randomTime;

  void Start() {
    ActorHP = 1;
    ActorMaxHp = ActorHP;
    randomTime = UnityEngine.Random.Range(3, 6);
    SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
    this.actorAnimation.state.Event += HandleEvent;
  }

  public void Init(TrapInfo ti) {
    base.Init ();
    this.id = ti.key;
    ActorBornSound = ti.BornSound;
    ActorInteractSound = ti.InteractSound;
    ActorName = ti.NameIds;
    ActorDes = ti.DesIds;
    EpCost = ti.epCost;

    _conditionType = ti.ConditionType;
    _difficultyBase = ti.DifficultyBase;
    _difficultyPerLevel = ti.DifficultyPerLevel;

    _succActionName = ti.SuccessAction;
    // Each parameter list goes into a new array, so the trap does not share it with the TrapInfo.
    _succActionPara = new string[ti.SuccessActionPara.Length];
    for (int i = 0; i < _succActionPara.Length; i++) {
      _succActionPara [i] = ti.SuccessActionPara [i];
    }
    _succActionName2 = ti.SuccessAction2;
    _succActionPara2 = new string[ti.SuccessActionPara2.Length];
    for (int i = 0; i < _succActionPara2.Length; i++) {
      _succActionPara2 [i] = ti.SuccessActionPara2 [i];
    }

    _failActionName = ti.FailAction;
    _failActionPara = new string[ti.FailActionPara.Length];
    for (int i = 0; i < _failActionPara.Length; i++) {
      _failActionPara [i] = ti.FailActionPara [i];
    }
    _failActionName2 = ti.FailAction2;
    _failActionPara2 = new string[ti.FailActionPara2.Length];
    for (int i = 0; i < _failActionPara2.Length; i++) {
      _failActionPara2 [i] = ti.FailActionPara2 [i];
    }
    UseInteract = ti.UseInteract;
  }

  /// <summary>
  /// The panel shows the name, description and chance; its confirm callback is CheckAction and its
  /// cancel callback is GiveUpTrap.
  /// </summary>
  public override void EventAction() {
    UIManager.Instance.OpenEventPanel (this.id, 
      L10n.Table[ActorName], L10n.Table[ActorDes]+"\n"+L10n.Table["ids_difficulty"]+GetPercent()+"%", 
      CheckAction, GiveUpTrap, false);
  }

  public void GiveUpTrap() {
    UIManager.Instance.CloseUI (UINames.UI_EVENT_PANEL);
    DestroyMe (true);
  }

  public void CheckAction() {
    if (IsRandomSuccess ()) {
      SuccessAction ();
    } else {
      FailAction();
    }
    UIManager.Instance.CloseUI (UINames.UI_EVENT_PANEL);
  }

  public void FailAction() {
    Log.Debug ("Trap fail Action: " + _failActionName+" "+_failActionName2);
    levelActionManager.Instance.DoAction (_failActionName, _failActionPara);
    levelActionManager.Instance.DoAction (_failActionName2, _failActionPara2);
    DestroyMe(true);
  }
  public void SuccessAction() {
    Log.Debug ("Trap Success Action: " + _succActionName+" "+_succActionName2);
    // When either success action is GetItemFromGroup, the other one goes through DoAction first.
    // The group pick then runs with that action's first two parameters and the trap's row and
    // column, and DestroyMe gets whether the pick succeeded. If both are GetItemFromGroup, the
    // second is dispatched generically.
    if (_succActionName == "GetItemFromGroup") {
      levelActionManager.Instance.DoAction (_succActionName2, _succActionPara2);
      bool success = levelActionManager.Instance.GetItemFromGroupAction(_succActionPara[0], _succActionPara[1], actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
      DestroyMe(success);
    } else if (_succActionName2 == "GetItemFromGroup") {
      levelActionManager.Instance.DoAction (_succActionName, _succActionPara);
      bool success = levelActionManager.Instance.GetItemFromGroupAction(_succActionPara2[0], _succActionPara2[1], actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
      DestroyMe(success);
    } else {
      levelActionManager.Instance.DoAction (_succActionName, _succActionPara);
      levelActionManager.Instance.DoAction (_succActionName2, _succActionPara2);
      DestroyMe(true);
    }
  }

  /// <summary>
  /// Difficulty grows from the next level index: base 10, per-level 5 and level 2 give 10 + 5 * 3 =
  /// 25. The chance is stat * 100 / difficulty in integer division, so a stat of 10 shows 40 and a
  /// stat of 7 shows 28. The clamp to 1..100 affects only the shown figure, since IsRandomSuccess
  /// uses the raw stat.
  /// </summary>
  public int GetPercent() {
    int difficulty = _difficultyBase + _difficultyPerLevel * (LevelManager.Instance.GetCurrentLevel() + 1);
    if (GameManager.IsEndlessLevel) {
      difficulty = _difficultyBase + _difficultyPerLevel * (LevelManager.Instance.GetEndlessCurrentLevel() + 1);
    }
    int stat = 0;
    // An unrecognised ConditionType leaves stat at 0, which shows 1% yet, for a positive
    // difficulty, never passes the roll.
    if (_conditionType == "AtkCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorAttack;
    } else if (_conditionType == "HpCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorHP;
    } else if (_conditionType == "EpCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorEP;
    } else if (_conditionType == "DefCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorDefense;
    } else if (_conditionType == "WaterDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.water);
    } else if (_conditionType == "FireDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.fire);
    } else if (_conditionType == "WindDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.wind);
    } else if (_conditionType == "EarthDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.earth);
    } 
    int percent = stat * 100 /difficulty;
    if (percent > 100) {
      percent = 100;
    }
    if (percent < 1) {
      percent = 1;
    }
    return percent;
  }

  /// <summary>
  /// Difficulty and stat must be computed exactly as in GetPercent, or the displayed chance and the
  /// real one drift apart.
  /// </summary>
  public override bool IsRandomSuccess() {
    int difficulty = _difficultyBase + _difficultyPerLevel * (LevelManager.Instance.GetCurrentLevel() + 1);
    if (GameManager.IsEndlessLevel) {
      difficulty = _difficultyBase + _difficultyPerLevel * (LevelManager.Instance.GetEndlessCurrentLevel() + 1);
    }
    // Unity's integer Random.Range excludes the upper bound, so the roll lies in 1..difficulty and a
    // stat of N succeeds N times in difficulty, the percentage GetPercent shows.
    int random = UnityEngine.Random.Range (1, difficulty + 1);
    int stat = 0;
    if (_conditionType == "AtkCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorAttack;
    } else if (_conditionType == "HpCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorHP;
    } else if (_conditionType == "EpCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorEP;
    } else if (_conditionType == "DefCurrent") {
      stat = LevelManager.Instance.GetPlayer().ActorDefense;
    } else if (_conditionType == "WaterDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.water);
    } else if (_conditionType == "FireDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.fire);
    } else if (_conditionType == "WindDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.wind);
    } else if (_conditionType == "EarthDefCurrent") {
      stat = LevelManager.Instance.GetPlayer().GetPlayerElementDefine(GameActor.ElementType.earth);
    } 
    // With difficulty 25 and stat 10, rolls 1 to 10 pass; a stat at or above the difficulty always
    // passes.
    return (stat >= random);
  }
}
