/*
 * Builds a crafting panel. On wake it creates one button under the scroll grid for each learned
 * recipe. A ChooseItem event then fills the detail view for the named item. OnChoseItem gathers
 * that item's nonzero costs into the shared _itemName/_itemCount slots and the _needItem count.
 * CombineItem reads those slots to check stock, add the crafted prop and spend the resources, so a
 * selection must come before crafting. UpdatePanel re-tints every button by whether the level's
 * stock covers its whole recipe, and runs after setup and after each craft attempt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICraftPanel : UIPanel
{
    public Spine.Unity.AtlasAsset atlasAsset;
    public Text ItemTitleText;
    public Text ItemDesText;

    public Transform ScrollGridTransform;
    public Image IconImage;
    /// <summary>
    /// Four cost rows, one for each possible number of distinct costs; an item with n costs shows
    /// only NeedObject[n - 1].
    /// </summary>
    public GameObject[] NeedObject;

    /// <summary>
    /// Icon animations for the cost rows, indexed by cost slot; the animation name played is the
    /// resource name, such as "wood".
    /// </summary>
    public Spine.Unity.SkeletonGraphic skeletonRendererNeed1;
    public Spine.Unity.SkeletonGraphic[] skeletonRendererNeed2;
    public Spine.Unity.SkeletonGraphic[] skeletonRendererNeed3;
    public Spine.Unity.SkeletonGraphic[] skeletonRendererNeed4;

    /// <summary>
    /// Cost texts in the form "stock / required", indexed by cost slot like the renderers above.
    /// </summary>
    public Text Need1Text;
    public Text[] Need2Text;
    public Text[] Need3Text;
    public Text[] Need4Text;
    public Image ButtonImage;

    public GameObject TutorialObject;

    /// <summary>
    /// Key of the item last passed to OnChoseItem; CombineItem crafts this item.
    /// </summary>
    private string _curSelectName;
    /// <summary>
    /// Number of filled slots in _itemName/_itemCount for the current selection.
    /// </summary>
    private int _needItem;
    /// <summary>
    /// Parallel slot arrays: slot k holds the resource name and required amount of the k-th nonzero
    /// cost, taken in the order wood, metal, silk, food, gem.
    /// </summary>
    private string[] _itemName = new string[4];
    private int[] _itemCount = new int[4];
    /// <summary>
    /// Buttons created in Awake and re-tinted by UpdatePanel.
    /// </summary>
    private List<UICraftButton> _craftButtonList = new List<UICraftButton>();

    private void Awake()
    {
        GameEventDispatcher.Instance.Register(EventNames.ChooseItem, OnChoseItem, 200);

        List<ResearchCraftInfo> list = DataManager.Instance.GetRecipeList();
        int count = list.Count;

        for (int i = 0; i < count; i++)
        {
            // A recipe is listed if its data marks it learned or the save data records it as
            // learned; all others are skipped.
            if (!list[i].Learned)
            {
                if (!SaveDataManager.Instance.HaveLearnedRecipe(list[i].key))
                    continue;
            }

            // The recipe's RecipeId finds its CraftInfo, and that craft's key finds the ItemInfo
            // that supplies the icon and the key for the star rating.
            int index = DataManager.Instance.GetId<CraftInfo>(list[i].RecipeId);
            CraftInfo info = DataManager.Instance.GetData<CraftInfo>(index);
            // Each button is a fresh instance of the CraftButton prefab from the loaded asset
            // bundle, parented under the scroll grid at 0.9 scale.
            Object _object = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("CraftButton");
            GameObject buttonObject = Instantiate(_object) as GameObject;
            buttonObject.transform.SetParent(ScrollGridTransform);
            buttonObject.transform.localScale = new Vector3(0.9f, 0.9f, 1);

            UICraftButton craftButton = buttonObject.GetComponent<UICraftButton>();

            int propIndex = DataManager.Instance.GetId<ItemInfo>(info.key);
            ItemInfo itemInfo = DataManager.Instance.GetData<ItemInfo>(propIndex);
            craftButton.SetName(info.key, itemInfo.iconName, false);
            craftButton.SetStar(SaveDataManager.Instance.GetResearchRecipeStar(itemInfo.key));

            _craftButtonList.Add(craftButton);

            if (i == 0)
                craftButton.OnClick();
        }

        // Tint the new buttons once, since the current stock may already cover some recipes.
        UpdatePanel();

        // Grid height uses the full recipe list count: count / 4 rows by integer division plus
        // one, at 85 each and a fixed width of 350. For example, 10 recipes give (2 + 1) * 85 =
        // 255.
        ScrollGridTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(350, ((count / 4) + 1) * 85);

        // The tutorial overlay stays up until CombineItem marks "UseCraft" finished.
        if (!SaveDataManager.Instance.HaveFinishTutorial("UseCraft"))
        {
            TutorialObject.SetActive(true);
        }

    }

    private void OnDestroy()
    {
        // Removes the handler registered in Awake so the dispatcher no longer calls this panel
        // once it is destroyed.
        GameEventDispatcher.Instance.Unregister(EventNames.ChooseItem, OnChoseItem);
    }

    /// <summary>
    /// Tints each button by whether the level holds enough wood, metal, silk, food and gem.
    /// </summary>
    public void UpdatePanel()
    {
        for (int i = 0; i < _craftButtonList.Count; i++)
        {
            int cIndex = DataManager.Instance.GetId<CraftInfo>(_craftButtonList[i].ItemName);
            CraftInfo info = DataManager.Instance.GetData<CraftInfo>(cIndex);
            // Every button starts untinted (false). Any single cost above the level's stock skips
            // to the next button, so only a button whose five costs are all covered reaches
            // SetIconColor(true). For example, WoodCost 5 with 3 wood stays false even if every
            // other cost is met.
            _craftButtonList[i].SetIconColor(false);

            if (info.WoodCost > LevelManager.Instance.GetLevelWood())
            {
                continue;
            }
            if (info.MetalCost > LevelManager.Instance.GetLevelMetal())
            {
                continue;
            }
            if (info.SilkCost > LevelManager.Instance.GetLevelSilk())
            {
                continue;
            }
            if (info.FoodCost > LevelManager.Instance.GetLevelFood())
            {
                continue;
            }
            if (info.GemCost > LevelManager.Instance.GetLevelGem())
            {
                continue;
            }
            _craftButtonList[i].SetIconColor(true);
        }
    }

    /// <summary>
    /// Fills the detail view for the key in args.Str(0), which serves as the key for both its
    /// ItemInfo and its CraftInfo. It stores the selection and its cost slots for CombineItem.
    /// </summary>
    public bool OnChoseItem(EventArgs args)
    {
        _curSelectName = args.Str(0);
        int index = DataManager.Instance.GetId<ItemInfo>(_curSelectName);
        ItemInfo info = DataManager.Instance.GetData<ItemInfo>(index);
        Sprite sprite = Resources.Load<Sprite>("Icon/" + info.iconName);
        IconImage.sprite = sprite;
        // Sizes the icon to the sprite's own pixel rect so each icon shows at its native size.
        IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);

        int cIndex = DataManager.Instance.GetId<CraftInfo>(_curSelectName);
        CraftInfo cInfo = DataManager.Instance.GetData<CraftInfo>(cIndex);

        ItemTitleText.text = L10n.Table[info.ItemName];
        ItemDesText.text = L10n.Table[info.ItemDes];

        // Nonzero costs fill consecutive slots in the fixed order wood, metal, silk, food, gem.
        // For example, metal 3, food 2 and gem 1 with no wood or silk give slots metal/3, food/2,
        // gem/1 and needIndex 3.
        int needIndex = 0;
        if (cInfo.WoodCost > 0)
        {
            _itemName[needIndex] = "wood";
            _itemCount[needIndex] = cInfo.WoodCost;
            needIndex++;
        }
        if (cInfo.MetalCost > 0)
        {
            _itemName[needIndex] = "metal";
            _itemCount[needIndex] = cInfo.MetalCost;
            needIndex++;
        }
        if (cInfo.SilkCost > 0)
        {
            _itemName[needIndex] = "silk";
            _itemCount[needIndex] = cInfo.SilkCost;
            needIndex++;
        }
        if (cInfo.FoodCost > 0)
        {
            _itemName[needIndex] = "food";
            _itemCount[needIndex] = cInfo.FoodCost;
            needIndex++;
        }
        if (cInfo.GemCost > 0)
        {
            _itemName[needIndex] = "gem";
            _itemCount[needIndex] = cInfo.GemCost;
            needIndex++;
        }
        _needItem = needIndex;

        if (needIndex > 4 || needIndex == 0)
        {
            Log.Error("Cost Type Error!!  Num:" + needIndex);
        }

        // Hide all four rows, then show the one matching the cost count; a needIndex of 3 shows
        // NeedObject[2].
        NeedObject[0].SetActive(false);
        NeedObject[1].SetActive(false);
        NeedObject[2].SetActive(false);
        NeedObject[3].SetActive(false);
        NeedObject[needIndex - 1].SetActive(true);

        // Reset to white first so a grey left by an earlier selection does not carry over. The
        // branch below greys it again when any cost is short.
        ButtonImage.color = Color.white;

        if (needIndex == 1)
        {

            // The animation name is the resource name, so the renderer shows that resource's icon.
            skeletonRendererNeed1.AnimationState.SetAnimation(0, _itemName[0], false);


            // Shows stock over requirement, such as "2 / 5". The text turns red when the stock is
            // below the requirement, and the craft button greys as well.
            Need1Text.text = LevelManager.Instance.GetLevelGain(_itemName[0]) + " / " + _itemCount[0];
            Need1Text.color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0])
            {
                Need1Text.color = Color.red;
                ButtonImage.color = Color.gray;
            }
        }
        else if (needIndex == 2)
        {


            skeletonRendererNeed2[0].AnimationState.SetAnimation(0, _itemName[0], false);
            skeletonRendererNeed2[1].AnimationState.SetAnimation(0, _itemName[1], false);

            // Same layout as the single-cost row, slot by slot: each short slot turns red, and the
            // button greys if any slot is short.
            Need2Text[0].text = LevelManager.Instance.GetLevelGain(_itemName[0]) + " / " + _itemCount[0];
            Need2Text[1].text = LevelManager.Instance.GetLevelGain(_itemName[1]) + " / " + _itemCount[1];
            Need2Text[0].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0])
            {
                Need2Text[0].color = Color.red;
            }
            Need2Text[1].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[1]) < _itemCount[1])
            {
                Need2Text[1].color = Color.red;
            }

            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0]
                    || LevelManager.Instance.GetLevelGain(_itemName[1]) < _itemCount[1])
            {
                ButtonImage.color = Color.gray;
            }

        }
        else if (needIndex == 3)
        {

            // Three-cost row, filled slot by slot in the same way.
            skeletonRendererNeed3[0].AnimationState.SetAnimation(0, _itemName[0], false);
            skeletonRendererNeed3[1].AnimationState.SetAnimation(0, _itemName[1], false);
            skeletonRendererNeed3[2].AnimationState.SetAnimation(0, _itemName[2], false);

            Need3Text[0].text = LevelManager.Instance.GetLevelGain(_itemName[0]) + " / " + _itemCount[0];
            Need3Text[1].text = LevelManager.Instance.GetLevelGain(_itemName[1]) + " / " + _itemCount[1];
            Need3Text[2].text = LevelManager.Instance.GetLevelGain(_itemName[2]) + " / " + _itemCount[2];
            Need3Text[0].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0])
            {
                Need3Text[0].color = Color.red;
            }
            Need3Text[1].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[1]) < _itemCount[1])
            {
                Need3Text[1].color = Color.red;
            }
            Need3Text[2].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[2]) < _itemCount[2])
            {
                Need3Text[2].color = Color.red;
            }

            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0]
                    || LevelManager.Instance.GetLevelGain(_itemName[1]) < _itemCount[1]
                    || LevelManager.Instance.GetLevelGain(_itemName[2]) < _itemCount[2])
            {
                ButtonImage.color = Color.gray;
            }
        }
        else if (needIndex == 4)
        {

            // Four-cost row, filled slot by slot in the same way.
            skeletonRendererNeed4[0].AnimationState.SetAnimation(0, _itemName[0], false);
            skeletonRendererNeed4[1].AnimationState.SetAnimation(0, _itemName[1], false);
            skeletonRendererNeed4[2].AnimationState.SetAnimation(0, _itemName[2], false);
            skeletonRendererNeed4[3].AnimationState.SetAnimation(0, _itemName[3], false);

            Need4Text[0].text = LevelManager.Instance.GetLevelGain(_itemName[0]) + " / " + _itemCount[0];
            Need4Text[1].text = LevelManager.Instance.GetLevelGain(_itemName[1]) + " / " + _itemCount[1];
            Need4Text[2].text = LevelManager.Instance.GetLevelGain(_itemName[2]) + " / " + _itemCount[2];
            Need4Text[3].text = LevelManager.Instance.GetLevelGain(_itemName[3]) + " / " + _itemCount[3];
            Need4Text[0].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0])
            {
                Need4Text[0].color = Color.red;
            }
            Need4Text[1].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[1]) < _itemCount[1])
            {
                Need4Text[1].color = Color.red;
            }
            Need4Text[2].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[2]) < _itemCount[2])
            {
                Need4Text[2].color = Color.red;
            }
            Need4Text[3].color = Color.black;
            if (LevelManager.Instance.GetLevelGain(_itemName[3]) < _itemCount[3])
            {
                Need4Text[3].color = Color.red;
            }

            if (LevelManager.Instance.GetLevelGain(_itemName[0]) < _itemCount[0]
                    || LevelManager.Instance.GetLevelGain(_itemName[1]) < _itemCount[1]
                    || LevelManager.Instance.GetLevelGain(_itemName[2]) < _itemCount[2]
                    || LevelManager.Instance.GetLevelGain(_itemName[3]) < _itemCount[3])
            {
                ButtonImage.color = Color.gray;
            }
        }
        return false;
    }

    public void ClosePanel()
    {
        // Raises ShowPropTutorial before the panel closes.
        GameEventDispatcher.Instance.Call(EventNames.ShowPropTutorial, new EventArgs());

        Close();
    }

    /// <summary>
    /// Crafts one unit of _curSelectName from the cost slots that OnChoseItem last filled, so it
    /// relies on a selection having been made.
    /// </summary>
    public void CombineItem()
    {
        
        // Any press ends the crafting tutorial, whether or not the craft succeeds.
        TutorialObject.SetActive(false);
        SaveDataManager.Instance.AddFinishTutorial("UseCraft");
        
        int cIndex = DataManager.Instance.GetId<CraftInfo>(_curSelectName);
        CraftInfo cInfo = DataManager.Instance.GetData<CraftInfo>(cIndex);

        // Every slot's stock must cover its amount. If any slot falls short, nothing happens
        // beyond the final UpdatePanel.
        if (_needItem == 1)
        {
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) >= _itemCount[0])
            {
                // The prop is added before anything is spent. When AddProp reports failure the
                // resources are kept and only the inventory-full message shows.
                if (LevelPropsManager.Instance.AddProp(_curSelectName, 1, -1, true))
                {
                    //Cost
                    LevelManager.Instance.UseLevelGain(_itemName[0], _itemCount[0]);
                    // Selecting the same item again rebuilds the detail view with the reduced
                    // stock and refills the cost slots.
                    OnChoseItem(new EventArgs1Str(_curSelectName));
                    // Every branch counts the craft in save data and checks the craft achievement.
                    SaveDataManager.Instance.AddCraftItem();

                    GameManager.Instance.CheckCraftItemAchievement();
                }
                else
                {
                    UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_inventory_full"]);
                }
            }
        }
        else if (_needItem == 2)
        {
            // Both slots must be covered before the prop is added and both resources are spent.
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) >= _itemCount[0]
                && LevelManager.Instance.GetLevelGain(_itemName[1]) >= _itemCount[1])
            {
                if (LevelPropsManager.Instance.AddProp(_curSelectName, 1, -1, true))
                {
                    //Cost
                    LevelManager.Instance.UseLevelGain(_itemName[0], _itemCount[0]);
                    LevelManager.Instance.UseLevelGain(_itemName[1], _itemCount[1]);

                    OnChoseItem(new EventArgs1Str(_curSelectName));
                    SaveDataManager.Instance.AddCraftItem();
                    GameManager.Instance.CheckCraftItemAchievement();
                }
                else
                {
                    UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_inventory_full"]);
                }
            }

        }
        else if (_needItem == 3)
        {
            // All three slots must be covered before the prop is added and the resources are
            // spent.
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) >= _itemCount[0]
                && LevelManager.Instance.GetLevelGain(_itemName[1]) >= _itemCount[1]
                && LevelManager.Instance.GetLevelGain(_itemName[2]) >= _itemCount[2])
            {
                if (LevelPropsManager.Instance.AddProp(_curSelectName, 1, -1, true))
                {
                    //Cost
                    LevelManager.Instance.UseLevelGain(_itemName[0], _itemCount[0]);
                    LevelManager.Instance.UseLevelGain(_itemName[1], _itemCount[1]);
                    LevelManager.Instance.UseLevelGain(_itemName[2], _itemCount[2]);

                    OnChoseItem(new EventArgs1Str(_curSelectName));
                    SaveDataManager.Instance.AddCraftItem();
                    GameManager.Instance.CheckCraftItemAchievement();
                }
                else
                {
                    UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_inventory_full"]);
                }
            }
        }
        else if (_needItem == 4)
        {
            // All four slots must be covered before the prop is added and the resources are spent.
            if (LevelManager.Instance.GetLevelGain(_itemName[0]) >= _itemCount[0]
                && LevelManager.Instance.GetLevelGain(_itemName[1]) >= _itemCount[1]
                && LevelManager.Instance.GetLevelGain(_itemName[2]) >= _itemCount[2]
                && LevelManager.Instance.GetLevelGain(_itemName[3]) >= _itemCount[3])
            {
                if (LevelPropsManager.Instance.AddProp(_curSelectName, 1, -1, true))
                {
                    //Cost
                    LevelManager.Instance.UseLevelGain(_itemName[0], _itemCount[0]);
                    LevelManager.Instance.UseLevelGain(_itemName[1], _itemCount[1]);
                    LevelManager.Instance.UseLevelGain(_itemName[2], _itemCount[2]);
                    LevelManager.Instance.UseLevelGain(_itemName[3], _itemCount[3]);

                    OnChoseItem(new EventArgs1Str(_curSelectName));
                    SaveDataManager.Instance.AddCraftItem();
                    GameManager.Instance.CheckCraftItemAchievement();
                }
                else
                {
                    UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_inventory_full"]);
                }
            }
        }

        // Refresh every button's tint after the attempt, since spent resources can leave other
        // recipes uncovered.
        UpdatePanel();

    }
}
