/*
 * Debug panel of buttons that change play state directly. Start shows the town button set when
 * GameTown.Instance exists and the level set otherwise. Level methods act through LevelManager,
 * the player actor, LevelPropsManager and CombatBuffManager. Town methods write resources into
 * SaveDataManager and then raise UpdateTownHud so the HUD shows the new totals.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UICheatPanel : MonoBehaviour {

    public GameObject LevelCheat;
    public GameObject TownCheat;
    public GameObject DragButton;

	// Use this for initialization
	void Start () {
        // A non-null GameTown instance means the town scene is loaded, so only the town buttons
        // are shown; otherwise LevelCameraManager is used, which assumes a level is running.
        if(GameTown.Instance != null)
        {
            LevelCheat.SetActive(false);
            TownCheat.SetActive(true);
        }
        else
        {
            LevelCheat.SetActive(true);
            TownCheat.SetActive(false);
            // The drag button is shown only while camera dragging is off, because SetCanDrag can
            // only turn it on.
            DragButton.SetActive(!LevelCameraManager.Instance.CanDragCamera);
        }
	}

    public void ClosePanel()
    {
        UIManager.Instance.CloseUI(UINames.UI_CHEAT_PANEL);
    }

    /// <summary>
    /// 加生命
    /// </summary>
    public void AddHp()
    {
        // Changes HP by 10 and then raises UpdatePlayerHud so the player HUD shows the new value.
        LevelManager.Instance.GetPlayer().ChangeHP(10);
        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud,new EventArgs());
    }

    public void AddEp()
    {
        LevelManager.Instance.GetPlayer().ChangeEP(10);
    }

    /// <summary>
    /// 减生命
    /// </summary>
    public void ReduceHp()
    {
        LevelManager.Instance.GetPlayer().ChangeHP(-10);
        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud,new EventArgs());
    }
    public void ReduceEp()
    {
        LevelManager.Instance.GetPlayer().ChangeEP(-10);
    }
    public void AddAttack()
    {
        LevelManager.Instance.GetPlayer().ActorAttack += 10;
        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud,new EventArgs());
    }
    public void ReduceAttack()
    {
        // Attack goes up by 10 but down by 1 per press, and it is held at 0 so it never goes
        // negative.
        LevelManager.Instance.GetPlayer().ActorAttack--;
        if (LevelManager.Instance.GetPlayer().ActorAttack < 0)
        {
            LevelManager.Instance.GetPlayer().ActorAttack = 0;
        }

        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
    }

    public void AddDefense()
    {
        LevelManager.Instance.GetPlayer().ActorDefense += 10;
        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
    }
    public void ReduceDefense()
    {
        // Same as attack: minus 1 per press, held at 0.
        LevelManager.Instance.GetPlayer().ActorDefense--;
        if (LevelManager.Instance.GetPlayer().ActorDefense < 0)
        {
            LevelManager.Instance.GetPlayer().ActorDefense = 0;
        }
        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
    }
    /// <summary>
    /// 添加木材
    /// </summary>
    public void AddWood(int num)
    {
        LevelManager.Instance.AddLevelWood(num);
    }
    /// <summary>
    /// 添加金属
    /// </summary>
    public void AddMetal(int num)
    {
        LevelManager.Instance.AddLevelMetal(num);
    }
    /// <summary>
    /// 添加丝绸
    /// </summary>
    public void AddSilk(int num)
    {
        LevelManager.Instance.AddLevelSilk(num);
    }
    /// <summary>
    /// 添加食物
    /// </summary>
    public void AddFood(int num)
    {
        LevelManager.Instance.AddLevelFood(num);
    }
    /// <summary>
    /// 添加宝石
    /// </summary>
    public void AddGem(int num)
    {
        LevelManager.Instance.AddLevelGem(num);
    }
    /// <summary>
    /// 添加金币
    /// </summary>
    public void AddCoin(int num)
    {
        LevelManager.Instance.AddLevelCoin(num);
    }

    public void AddDiamond()
    {
        // Diamonds are saved data, so this writes to SaveDataManager rather than to the level
        // totals.
        SaveDataManager.Instance.ChangeDiamonds(100);
        GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
    }

    public void AddKey(int num)
    {
        // Adds the "key" prop through LevelPropsManager; AddDogfood and AddCrowbar below do the
        // same with their own prop names.
        LevelPropsManager.Instance.AddProp("key", num, -1, true);
    }

    public void AddDogfood(int num)
    {
        LevelPropsManager.Instance.AddProp("dog_food", num, -1, true);
    }

    public void AddCrowbar(int num)
    {
        LevelPropsManager.Instance.AddProp("crawbar", num, -1, true);
    }

    public void AddAll()
    {
        // Adds 10 each of wood, metal, silk, food and gem to the current level; coins are not
        // included.
        LevelManager.Instance.AddLevelWood(10);
        LevelManager.Instance.AddLevelMetal(10);
        LevelManager.Instance.AddLevelSilk(10);
        LevelManager.Instance.AddLevelFood(10);
        LevelManager.Instance.AddLevelGem(10);
    }

    public void GameWin()
    {
        // The panel is closed before the win is triggered.
        ClosePanel();
        LevelManager.Instance.GameWin();
    }

    public void NextLevel()
    {
        if(GameManager.IsEndlessLevel)
        {
            // Moves on to the level numbered one past the current one, as an endless level when
            // GameManager.IsEndlessLevel is set and as a normal level otherwise.
            LevelManager.Instance.EnterEndlessLevel(LevelManager.Instance.GetCurrentLevel() + 1);
        }
        else
        {
            LevelManager.Instance.EnterLevel(LevelManager.Instance.GetCurrentLevel() + 1);
        }
    }

    /// <summary>
    /// 展示所有隐藏内容
    /// </summary>
    public void ShowAll()
    {
        LevelManager.Instance.ShowAllActor();
        ClosePanel();
    }

    /// <summary>
    /// 能不能拖动镜头
    /// </summary>
    public void SetCanDrag()
    {
        LevelCameraManager.Instance.CanDragCamera = true;
        // Dragging can only be turned on here, so the button is hidden once it has been used.
        DragButton.SetActive(false);
    }

    public void ResetGame()
    {
        LevelManager.Instance.ResetGame();
        ClosePanel();
    }
    //-------------------------田--------镇---------------------------------------
    /// <summary>
    /// 添加木材
    /// </summary>
    public void AddWoodInTown(int num)
    {
        // Writes straight to the saved town stock and raises UpdateTownHud; the other
        // single-resource town methods below follow the same pattern.
        SaveDataManager.Instance.ChangeWood(num);

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }
    /// <summary>
    /// 添加金属
    /// </summary>
    public void AddMetalInTown(int num)
    {
        SaveDataManager.Instance.ChangeMetal(num);

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }
    /// <summary>
    /// 添加丝绸
    /// </summary>
    public void AddSilkInTown(int num)
    {
        SaveDataManager.Instance.ChangeSilk(num);

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }
    /// <summary>
    /// 添加食物
    /// </summary>
    public void AddFoodInTown(int num)
    {
        SaveDataManager.Instance.ChangeFood(num);

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }
    /// <summary>
    /// 添加宝石
    /// </summary>
    public void AddGemInTown(int num)
    {
        SaveDataManager.Instance.ChangeGem(num);

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }
    /// <summary>
    /// 添加金币
    /// </summary>
    public void AddCoinInTown(int num)
    {
        SaveDataManager.Instance.ChangeCoins(num);

        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }

    /// <summary>
    /// 添加所有资源道具
    /// </summary>
    public void AddAllInTown()
    {
        SaveDataManager.Instance.ChangeWood(100);
        SaveDataManager.Instance.ChangeMetal(100);
        SaveDataManager.Instance.ChangeSilk(100);
        SaveDataManager.Instance.ChangeFood(100);
        SaveDataManager.Instance.ChangeGem(100);
        // Adds 100 of each material and 10000 coins, then raises the HUD event once after all six
        // changes.
        SaveDataManager.Instance.ChangeCoins(10000);
        GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());
    }

    public void AddBleedBuff()
    {
        // Looks up the buff by its "Bleed" key and adds it through CombatBuffManager with 0 as the
        // second argument.
        int tempId = DataManager.Instance.GetId<CombatBuffInfo>("Bleed");
        CombatBuffInfo tempInfo = DataManager.Instance.GetData<CombatBuffInfo>(tempId);
        CombatBuffManager.Instance.AddBuff(tempInfo, 0);
    }

    public void FinishAllOrderItem()
    {
        SaveDataManager.Instance.FinishAllOrder();
    }
}
