/*
 * Shows one quest's name, description, target and up to three rewards, then acts on the button
 * press. Init stores the QuestLevelInfo that ClickButton later reads, so Init must run before any
 * click. Item quests show an item icon and, when pressed, trade the required items for every
 * reward and open the win panel. Any other quest type marks three tutorials finished, stores the
 * campaign and quest in static GameManager fields and loads the Game scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIQuestPanel : UIPanel
{
    public Text QuestNameText;
    public Text QuestDesText;
    public GameObject TargetLevel;
    public GameObject TargetItem;
    public GameObject[] RewardItem1;
    public GameObject[] RewardItem2;
    public GameObject[] RewardItem3;
    public Text RewardText1;
    public Text RewardText2;
    public Text RewardText3;
    public Text ButtonText;
    public GameObject TutorialObject;

    /// <summary>
    /// Set by Init and read by ClickButton; it stays null until Init runs.
    /// </summary>
    private QuestLevelInfo _questLevelInfo;

    public void Init(QuestLevelInfo info)
    {
        _questLevelInfo = info;
        QuestNameText.text = L10n.Table[info.QuestNameIds];
        QuestDesText.text = L10n.Table[info.QuestDesIds];

        // Only the exact string "item" takes the delivery path; any other QuestType is handled as
        // a level quest.
        if (info.QuestType == "item")
        {
            TargetLevel.SetActive(false);
            TargetItem.SetActive(true);
            ButtonText.text = L10n.Table["ids_deliver"];

            var asset = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("IconImage");
            var go = Instantiate(asset);
            go.transform.SetParent(TargetItem.transform);
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localScale = new Vector3(0.007f, 0.007f, 1f);

            var image = go.GetComponent<Image>();
            // QuestTargetPara[0] is an item key, resolved to an id and then to the ItemInfo whose
            // iconName is loaded from Resources under Icon/.
            var id = DataManager.Instance.GetId<ItemInfo>(info.QuestTargetPara[0]);
            var itemInfo = DataManager.Instance.GetData<ItemInfo>(id);
            var sprite = Resources.Load<Sprite>("Icon/" + itemInfo.iconName);
            image.sprite = sprite;
            // The icon takes the sprite's own pixel size, and the 0.007 scale above shrinks it to
            // fit the target area.
            image.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
        else
        {
            TargetLevel.SetActive(true);
            TargetItem.SetActive(false);
            ButtonText.text = L10n.Table["ids_go"];

            // The asset name is the part of QuestIcon after its first slash, so "a/Boss" loads
            // "Boss"; with no slash IndexOf gives -1, the start becomes 0 and the whole string is
            // used.
            var asset = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>(info.QuestIcon.Substring(info.QuestIcon.IndexOf("/") + 1));
            var go = Instantiate(asset);
            go.SetActive(true);
            go.transform.SetParent(TargetLevel.transform);
            go.layer = LayerMask.NameToLayer("UI");
            // The prefab needs at least two children, because both are moved onto the UI layer
            // together with the root.
            go.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("UI");
            go.transform.GetChild(1).gameObject.layer = LayerMask.NameToLayer("UI");
            go.transform.localPosition = new Vector3(0, -0.2f, 0);

            // Only prefabs that carry a GameActor are initialised.
            var gameActor = go.GetComponent<GameActor>();
            if (gameActor != null)
            {
                gameActor.Init();
            }
        }

        // index counts the filled reward slots, and rewards are tried in a fixed order: coin,
        // wood, metal, silk, food, gem, diamond. For example, with coin 0, wood 5 and gem 2, wood
        // goes to slot 0 with type 1 and gem to slot 1 with type 5.
        var index = 0;
        if (info.RewardCoin > 0)
        {
            SetItem(index, 0, "" + info.RewardCoin);
            index++;
        }
        if (info.RewardWood > 0)
        {
            SetItem(index, 1, "" + info.RewardWood);
            index++;
        }
        if (info.RewardMetal > 0)
        {
            SetItem(index, 2, "" + info.RewardMetal);
            index++;
        }
        if (info.RewardSilk > 0)
        {
            SetItem(index, 3, "" + info.RewardSilk);
            index++;
        }
        if (info.RewardFood > 0)
        {
            SetItem(index, 4, "" + info.RewardFood);
            index++;
        }
        if (info.RewardGem > 0)
        {
            SetItem(index, 5, "" + info.RewardGem);
            index++;
        }
        if (info.RewardDiamond > 0)
        {
            SetItem(index, 6, "" + info.RewardDiamond);
            index++;
        }

        // Until the StartLevel tutorial is recorded, the panel's own Image is hidden and the
        // tutorial object is shown.
        if (!SaveDataManager.Instance.HaveFinishTutorial("StartLevel"))
        {
            gameObject.gameObject.GetComponent<Image>().enabled = false;
            TutorialObject.SetActive(true);
        }
    }

    /// <summary>
    /// index picks one of the three slots and type picks the icon inside that slot's array; an
    /// index of 3 or more matches no branch, so only the first three positive rewards appear.
    /// </summary>
    public void SetItem(int index, int type, string text)
    {
        if (index == 0)
        {
            RewardItem1[type].SetActive(true);
            RewardText1.text = text;
        }
        else if (index == 1)
        {
            RewardItem2[type].SetActive(true);
            RewardText2.text = text;
        }
        else if (index == 2)
        {
            RewardItem3[type].SetActive(true);
            RewardText3.text = text;
        }
    }

    public void ClosePanel()
    {
        Close();
    }

    public void ClickButton()
    {
        if (_questLevelInfo.QuestType == "item")
        {
            // QuestTargetPara[1] is parsed as the required count, and delivery happens only when
            // the stock reaches it; with 5 owned and 3 needed, 3 are removed.
            if (SaveDataManager.Instance.GetProductItemCount(_questLevelInfo.QuestTargetPara[0]) >= int.Parse(_questLevelInfo.QuestTargetPara[1]))
            {
                SaveDataManager.Instance.DeleteProductItem(_questLevelInfo.QuestTargetPara[0], int.Parse(_questLevelInfo.QuestTargetPara[1]));
                // All seven reward amounts are applied, including zeros that the panel did not
                // display.
                SaveDataManager.Instance.ChangeCoins(_questLevelInfo.RewardCoin);
                SaveDataManager.Instance.ChangeDiamonds(_questLevelInfo.RewardDiamond);
                SaveDataManager.Instance.ChangeWood(_questLevelInfo.RewardWood);
                SaveDataManager.Instance.ChangeMetal(_questLevelInfo.RewardMetal);
                SaveDataManager.Instance.ChangeSilk(_questLevelInfo.RewardSilk);
                SaveDataManager.Instance.ChangeFood(_questLevelInfo.RewardFood);
                SaveDataManager.Instance.ChangeGem(_questLevelInfo.RewardGem);
                // The town HUD is refreshed after the resources change and before the win panel
                // opens.
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

                var panel = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
                var questWinPanel = panel.GetComponent<UIQuestWinPanel>();
                questWinPanel.Init(_questLevelInfo, false);
            }
            else
            {
                // When the stock is short, the message names the missing item through the ids_need
                // format string.
                var id = DataManager.Instance.GetId<ItemInfo>(_questLevelInfo.QuestTargetPara[0]);
                var itemInfo = DataManager.Instance.GetData<ItemInfo>(id);
                var des = string.Format(L10n.Table["ids_need"], L10n.Table[itemInfo.ItemName]);
                UIManager.Instance.OpenMessageBox("", des);
            }
        }
        else
        {
            // Recording StartLevel here means a later Init no longer shows the tutorial overlay.
            SaveDataManager.Instance.AddFinishTutorial("OpenQuestPanel");
            SaveDataManager.Instance.AddFinishTutorial("OpenMission");
            SaveDataManager.Instance.AddFinishTutorial("StartLevel");

            // For level quests, QuestTargetPara[0] is a campaign key rather than an item key.
            var id = DataManager.Instance.GetId<CampaignInfo>(_questLevelInfo.QuestTargetPara[0]);
            // These static fields are set before LoadScene, and as statics they keep their values
            // in the Game scene.
            GameManager.CurrentCampain = id;
            GameManager.CurrentQuestLevelInfo = _questLevelInfo;
            GameManager.IsTutorialLevel = false;
            GameManager.IsEndlessLevel = false;
            SceneManager.LoadScene("Game");
        }
    }
}
