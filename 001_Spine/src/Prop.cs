/*
 * A map prop the player interacts with, set up from a PropInfo record or as an item frame holding
 * up to five dropped items. EventAction dispatches the second action through levelActionManager
 * and then handles the first. A frame moves its items into the inventory, GetItemFromGroup passes
 * its result to DestroyMe, and any other action is dispatched generically. Items that do not fit
 * are put back into the frame by re-running Init, and a message box lets the player wait or drop
 * them.
 */
using UnityEngine;
using Spine.Unity;
using System;

public class Prop : GameActor {
  public AtlasAsset atlasAsset;
  public SkeletonAnimation[] FrameSkeletonAnimation;
  public SpriteRenderer[] PropImage;

  float randomTime;
  string _actionName;
  string[] _actionPara;
  string _action2Name;
  string[] _action2Para;

  public void Init(PropInfo pi) {
    base.Init ();
    this.id = pi.key;
    ActorBornSound = pi.BornSound;
    ActorInteractSound = pi.InteractSound;
    ActorName = pi.NameIds;
    ActorDes = pi.DesIds;
    EpCost = pi.epCost;
    _actionName = pi.action;
    // New arrays, so the prop does not share parameters with the PropInfo.
    _actionPara = new string[pi.actionPara.Length];
    for (int i = 0; i < _actionPara.Length; i++) {
      _actionPara [i] = pi.actionPara [i];
    }
    _action2Name = pi.action2;
    _action2Para = new string[pi.action2Para.Length];
    for (int i = 0; i < _action2Para.Length; i++) {
      _action2Para [i] = pi.action2Para [i];
    }
    UseInteract = pi.UseInteract;
  }

  public void Init(int count, string[] name, int[] num) {
    base.Init ();
    EpCost = 0;
    this.id = "PropFrame";
    _actionName = "GetItemFromFrame";
    _action2Name = string.Empty;

    dropPropType = new string[count];
    dropPropNum = new int[count];
    for (int i = 0; i < count; i++) {
      dropPropType [i] = name [i];
      dropPropNum [i] = num [i];
    }
    UseInteract = true;
    Apply (count);
  }



  /// <summary>
  /// Fills the first count slots with item icons and hides slots count through 4, so both arrays
  /// need five entries and count must be at most five.
  /// </summary>
  void Apply(int count) {
    for (int i = 0; i < count; i++) {
      FrameSkeletonAnimation [i].gameObject.SetActive (true);
      PropImage [i].gameObject.SetActive (true);

      int key = DataManager.Instance.GetId<ItemInfo>(dropPropType[i]);
      ItemInfo data = DataManager.Instance.GetData<ItemInfo>(key);

      PropImage[i].sprite = Resources.Load<Sprite>("Icon/" + data.iconName);
      if (PropImage[i].sprite == null) {
        Log.Debug("Not find icon: " + data.iconName );
      }
    }
    for (int i = count; i < 5; i++) {
      FrameSkeletonAnimation [i].gameObject.SetActive (false);
      PropImage [i].gameObject.SetActive (false);
    }
  }

  public void SetOtherOrder(){
    for (int i = 0; i < FrameSkeletonAnimation.Length; i++) {
      // Frames step down one order per slot, with each icon just above its frame: on row 3, slot 0
      // gets -465 and its icon -464, and slot 1 gets -466.
      FrameSkeletonAnimation[i].gameObject.GetComponent<MeshRenderer>().sortingOrder 
        = actorCell.GetTile().PosRow * 10 + 5 - 500 - i;
      PropImage[i].sortingOrder = FrameSkeletonAnimation[i].gameObject.GetComponent<MeshRenderer>().sortingOrder + 1;
    }
  }

  void Start() {
    randomTime = UnityEngine.Random.Range(3, 6);
    SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
    this.actorAnimation.state.Event += HandleEvent;
  }



  public override void EventAction() {
    Log.Debug("Prop Action: " + _actionName + "    Action2: " + _action2Name);
    // With no action at all, the prop just removes itself.
    if (_actionName == string.Empty && _action2Name == string.Empty) {
      DestroyMe (true);
      return;
    }
    levelActionManager.Instance.DoAction (_action2Name, _action2Para);

    if (_actionName == "GetItemFromFrame") {
      string[] name = new string[5];
      int[] num = new int[5];
      int index = 0;
      for (int i = 0; i < dropPropType.Length; i ++) {
        // Items that AddProp refuses stay in the frame, gathered in the five-slot leftover arrays.
        if (!LevelPropsManager.Instance.AddProp(dropPropType[i], dropPropNum[i])) {
          name [index] = dropPropType [i];
          num [index] = dropPropNum [i];
          index ++;
        }
      }
      // The frame is rebuilt with only the leftovers and stays until the player drops them.
      if (index > 0) {
        Init (index, name, num);
        UIManager.Instance.OpenMessageBox(string.Empty, 
          L10n.Table["ids_inventory_full"], 
          L10n.Table["ids_wait"], L10n.Table["ids_drop"],
          CloseMessageBox, DropItem);
        return;
      }
    } else if (_actionName == "GetItemFromGroup") {
      bool success = levelActionManager.Instance.GetItemFromGroupAction(_actionPara[0], _actionPara[1], actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
      DestroyMe(success);
      return;
    } else {
      levelActionManager.Instance.DoAction(_actionName, _actionPara);
    }
    DestroyMe(true);
  }

  public void DropItem() {
    DestroyMe (true);
    CloseMessageBox ();
  }

  public void CloseMessageBox() {
    UIManager.Instance.CloseUI (UINames.UI_MESSAGE_BOX);
  }
}
