using UnityEngine;

/// <summary>
/// Runs the actions the level tables name (a prop's use, a trap's, shrine's or resource's outcome, a quest
/// giver's reward, a relic's power) on the level and its hero.
/// </summary>
public class levelActionManager : MonoBehaviour
{
    private static levelActionManager __inst;

    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;
    }

    void OnDestroy()
    {
        if (__inst == this)
        {
            __inst = null;
        }
    }

    public static levelActionManager Instance
    {
        get { return __inst; }
    }

    /// <summary>
    /// Change actions read "min","max" and add Random.Range(min, max) (max excluded, as elsewhere in the level);
    /// resource and coin gains get the equipment's extra. An empty name does nothing.
    /// </summary>
    public void DoAction(string actionName, string[] actionPara)
    {
        if (string.IsNullOrEmpty(actionName))
        {
            return;
        }
        Log.Debug("Do Action: " + actionName);
        Player player = LevelManager.Instance.GetPlayer();
        if (actionName == "HpChange")
        {
            player.ChangeHP(RandomValue(actionPara));
            GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
            if (player.ActorHP <= 0)
            {
                player.PlayerDead();
            }
        }
        else if (actionName == "EpChange")
        {
            player.ChangeEP(RandomValue(actionPara));
        }
        else if (actionName == "CoinChange")
        {
            LevelManager.Instance.AddLevelCoin(RandomValue(actionPara) + LevelEquipManager.Instance.GetExtraInc("coin"));
        }
        else if (actionName == "WoodChange")
        {
            LevelManager.Instance.AddLevelWood(RandomValue(actionPara) + LevelEquipManager.Instance.GetExtraInc("wood"));
        }
        else if (actionName == "MetalChange")
        {
            LevelManager.Instance.AddLevelMetal(RandomValue(actionPara) + LevelEquipManager.Instance.GetExtraInc("metal"));
        }
        else if (actionName == "FoodChange")
        {
            LevelManager.Instance.AddLevelFood(RandomValue(actionPara) + LevelEquipManager.Instance.GetExtraInc("food"));
        }
        else if (actionName == "SilkChange")
        {
            LevelManager.Instance.AddLevelSilk(RandomValue(actionPara) + LevelEquipManager.Instance.GetExtraInc("silk"));
        }
        else if (actionName == "GemChange")
        {
            LevelManager.Instance.AddLevelGem(RandomValue(actionPara) + LevelEquipManager.Instance.GetExtraInc("gem"));
        }
        else if (actionName == "AddBuff")
        {
            int buffId = DataManager.Instance.GetId<CombatBuffInfo>(actionPara[0]);
            CombatBuffManager.Instance.AddBuff(DataManager.Instance.GetData<CombatBuffInfo>(buffId));
        }
        else if (actionName == "RemoveBuffGroup")
        {
            CombatBuffManager.Instance.RemoveBuff(actionPara);
        }
        else if (actionName == "GetItemFromGroup")
        {
            Tile tile = player.GetActorCell().GetTile();
            GetItemFromGroupAction(actionPara[0], actionPara[1], tile.PosRow, tile.PosCol);
        }
        else if (actionName == "ShowMessage")
        {
            UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table[actionPara[0]]);
        }
        else
        {
            Log.Error("Can not find action: " + actionName);
        }
    }

    int RandomValue(string[] actionPara)
    {
        return Random.Range(int.Parse(actionPara[0]), int.Parse(actionPara[1]));
    }

    /// <summary>
    /// Picks num items from the ItemGroup by weight into the props package. Items that do not fit (at most five)
    /// are left in a PropFrame on the cell, which then holds the cell: false is returned, and the caller must not
    /// clear the cell when it removes itself.
    /// </summary>
    public bool GetItemFromGroupAction(string group, string num, int row, int col)
    {
        int groupId = DataManager.Instance.GetId<ItemGroupInfo>(group);
        ItemGroupInfo groupInfo = DataManager.Instance.GetData<ItemGroupInfo>(groupId);
        string[] leftName = new string[5];
        int[] leftNum = new int[5];
        int left = 0;
        int count = int.Parse(num);
        for (int i = 0; i < count; i++)
        {
            ItemInfo item = DataManager.Instance.GetData<ItemInfo>(groupInfo.group.RandomPick());
            if (!LevelPropsManager.Instance.AddProp(item.key, 1) && left < 5)
            {
                leftName[left] = item.key;
                leftNum[left] = 1;
                left++;
            }
        }
        if (left > 0)
        {
            LevelManager.Instance.CreatePropFrame(left, leftName, leftNum, row, col);
            return false;
        }
        return true;
    }
}
