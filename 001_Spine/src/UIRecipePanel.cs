/*
 * Lists craft recipes in a scroll grid and lets the player unlock or upgrade the selected one with
 * coins. Awake adds a button for each learned recipe, then one locked button for the first
 * unlearned recipe. ChooseItem events drive OnChoseItem, which fills the detail view with the
 * icon, name, description, stars and the price of the next step. OnButtonClick charges that price,
 * updates the save data, redraws the details through OnChoseItem, refreshes the town HUD and opens
 * the quest-win panel to announce the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRecipePanel : UIPanel
{
    public Transform ScrollGridTransform;
    public Image IconImage;
    public Text RecipeTitleText;
    public Text RecipeDesText;
    public Text PromptText;
    public Text PriceText;
    public GameObject[] StarObj;
    public GameObject[] BstarOBj;
    public GameObject CoinAndButton;
    public GameObject TutorialObject;

    /// <summary>
    /// Key of the selected ResearchCraftInfo; OnChoseItem sets it and OnButtonClick reads it.
    /// </summary>
    private string _curSelectName;

    void Awake()
    {
        // ChooseItem carries the recipe key as its first string argument; OnDestroy removes this
        // handler.
        GameEventDispatcher.Instance.Register(EventNames.ChooseItem, OnChoseItem, 200);

        List<ResearchCraftInfo> recipeList = DataManager.Instance.GetRecipeList();
        int count = recipeList.Count;
        for (int i = 0; i < count; i++)
        {
            // A recipe counts as learned when its data Learned flag is set or the save records it.
            // Every branch in this panel uses this same two-part test.
            if (!recipeList[i].Learned && !SaveDataManager.Instance.HaveLearnedRecipe(recipeList[i].key))
                continue;
            // The icon is reached through a chain of lookups: RecipeId to CraftInfo, then its
            // ProductItem to ItemInfo, then iconName.
            int recipeId = DataManager.Instance.GetId<CraftInfo>(recipeList[i].RecipeId);
            CraftInfo recipe = DataManager.Instance.GetData<CraftInfo>(recipeId);

            var go = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("CraftButton"));
            // Assigning parent directly keeps the world transform, so the scale is set explicitly
            // to 0.9 afterwards.
            go.transform.parent = ScrollGridTransform;
            go.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
            var button = go.GetComponent<UICraftButton>();
            int itemId = DataManager.Instance.GetId<ItemInfo>(recipe.ProductItem);
            ItemInfo item = DataManager.Instance.GetData<ItemInfo>(itemId);
            button.SetName(recipeList[i].key, item.iconName);

            // Only list index 0 preselects. If the first recipe is unlearned, it was skipped above
            // and no details show until a button is clicked.
            if (i == 0)
            {
                button.OnClick();
            }
        }
        // Set the next craft in row
        for (int i = 0; i < count; i++)
        {
            // Only the first unlearned recipe gets a button, drawn locked through SetName's third
            // argument; the break stops after it.
            if (recipeList[i].Learned || SaveDataManager.Instance.HaveLearnedRecipe(recipeList[i].key))
                continue;
            int recipeId = DataManager.Instance.GetId<CraftInfo>(recipeList[i].RecipeId);
            CraftInfo recipe = DataManager.Instance.GetData<CraftInfo>(recipeId);

            var go = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("CraftButton"));
            go.transform.parent = ScrollGridTransform;
            go.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
            var button = go.GetComponent<UICraftButton>();
            int itemId = DataManager.Instance.GetId<ItemInfo>(recipe.ProductItem);
            ItemInfo item = DataManager.Instance.GetData<ItemInfo>(itemId);
            button.SetName(recipeList[i].key, item.iconName, true);
            break;
        }
        // The height covers count / 4 + 1 rows of 85 units, counting all recipes whether learned
        // or not. For example, 10 recipes give (2 + 1) * 85 = 255.
        ScrollGridTransform.GetComponent<RectTransform>().sizeDelta = new Vector2(350, (count / 4 + 1) * 85);

        // Until the UpgradeRecipe tutorial is recorded, the alpha child is hidden and the tutorial
        // overlay is shown. OnButtonClick records it in the learned branch.
        if (!SaveDataManager.Instance.HaveFinishTutorial("UpgradeRecipe"))
        {
            gameObject.transform.Find("alpha").gameObject.SetActive(false);
            TutorialObject.SetActive(true);
        }
    }

    void OnDestroy()
    {
        GameEventDispatcher.Instance.Unregister(EventNames.ChooseItem, OnChoseItem);
    }

    public bool OnChoseItem(EventArgs args)
    {
        _curSelectName = args.Str(0);
        int id = DataManager.Instance.GetId<ResearchCraftInfo>(_curSelectName);
        ResearchCraftInfo info = DataManager.Instance.GetData<ResearchCraftInfo>(id);
        int recipeId = DataManager.Instance.GetId<CraftInfo>(info.RecipeId);
        CraftInfo recipe = DataManager.Instance.GetData<CraftInfo>(recipeId);
        int itemId = DataManager.Instance.GetId<ItemInfo>(recipe.ProductItem);
        ItemInfo item = DataManager.Instance.GetData<ItemInfo>(itemId);
        string iconName = item.iconName;
        // The sprite is loaded from Resources under Icon/, and the image is resized to the
        // sprite's own rect.
        var icon = Resources.Load<Sprite>("Icon/" + iconName);
        IconImage.sprite = icon;
        IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(icon.rect.width, icon.rect.height);
        // Unlearned recipes show the icon as a black silhouette.
        if (!info.Learned && !SaveDataManager.Instance.HaveLearnedRecipe(info.key))
        {
            IconImage.color = Color.black;
        }
        else
        {
            IconImage.color = Color.white;
        }
        RecipeTitleText.text = L10n.Table[item.ItemName];
        RecipeDesText.text = L10n.Table[item.ItemDes];
        // The buy button and background stars are re-enabled on every call, because an earlier
        // selection may have hidden them. The branches below hide them again where needed.
        CoinAndButton.SetActive(true);
        for (int i = 0; i < BstarOBj.Length; i++)
        {
            BstarOBj[i].SetActive(true);
        }
        if (info.Learned || SaveDataManager.Instance.HaveLearnedRecipe(_curSelectName))
        {
            PromptText.text = L10n.Table[info.UpgradeIds];
            int star = SaveDataManager.Instance.GetResearchRecipeStar(_curSelectName);

            for (int i = 0; i < StarObj.Length; i++)
            {
                StarObj[i].SetActive(false);
            }

            // An empty CantUpgrade means upgradable. At 0 to 2 stars, the next level's cost shows
            // with that many filled stars; for example, 1 star shows Lv2CoinCost and StarObj[0].
            // At 3 stars the button is hidden. A non-empty value hides both the button and the
            // background stars.
            if (string.IsNullOrEmpty(info.CantUpgrade))
            {
                if (star == 0)
                {
                    PriceText.text = string.Empty + info.Lv1CoinCost;
                }
                else if (star == 1)
                {
                    PriceText.text = string.Empty + info.Lv2CoinCost;
                    StarObj[0].SetActive(true);
                }
                else if (star == 2)
                {
                    PriceText.text = string.Empty + info.Lv3CoinCost;
                    StarObj[0].SetActive(true);
                    StarObj[1].SetActive(true);
                }
                else if (star == 3)
                {
                    CoinAndButton.SetActive(false);
                    StarObj[0].SetActive(true);
                    StarObj[1].SetActive(true);
                    StarObj[2].SetActive(true);
                }
            }
            else
            {
                CoinAndButton.SetActive(false);
                for (int i = 0; i < BstarOBj.Length; i++)
                {
                    BstarOBj[i].SetActive(false);
                }
            }
        }
        else
        {
            // Unlearned recipes show the unlock prompt, the Lv0 cost and no filled stars.
            PromptText.text = L10n.Table["ids_unlock_now"];
            PriceText.text = string.Empty + info.Lv0CoinCost;
            for (int i = 0; i < StarObj.Length; i++)
            {
                StarObj[i].SetActive(false);
            }
        }
        return false;
    }

    public void OnButtonClick()
    {
        int id = DataManager.Instance.GetId<ResearchCraftInfo>(_curSelectName);
        ResearchCraftInfo info = DataManager.Instance.GetData<ResearchCraftInfo>(id);
        if (info.Learned || SaveDataManager.Instance.HaveLearnedRecipe(_curSelectName))
        {
            int star = SaveDataManager.Instance.GetResearchRecipeStar(_curSelectName);
            // The cost matches the shown price: 0 stars costs Lv1, 1 star Lv2 and 2 stars Lv3. At
            // 3 stars the button is hidden.
            int cost = info.Lv1CoinCost;
            if (star == 1)
                cost = info.Lv2CoinCost;
            else if (star == 2)
                cost = info.Lv3CoinCost;
            if (SaveDataManager.Instance.TotalCoins >= cost)
            {
                SaveDataManager.Instance.ChangeCoins(-cost);
                // The new star level is saved before OnChoseItem redraws, so the panel shows the
                // new stars and the next price.
                SaveDataManager.Instance.UpgradeLearnedRecipe(_curSelectName, star + 1);
                OnChoseItem(new EventArgs1Str(_curSelectName));
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

                // Analytice
                AnalyticeManager.SendEvent(AnalyticeEvent.sc_use_recipe_upg, new AnalyticeEventParam[] { new AnalyticeEventParam(AnalyticeEvent.value, cost),
                    new AnalyticeEventParam(AnalyticeEvent.recipe_id, _curSelectName) });

                //Display Unlock Window
                int recipeId = DataManager.Instance.GetId<CraftInfo>(info.RecipeId);
                CraftInfo recipe = DataManager.Instance.GetData<CraftInfo>(recipeId);
                int itemId = DataManager.Instance.GetId<ItemInfo>(recipe.ProductItem);
                ItemInfo item = DataManager.Instance.GetData<ItemInfo>(itemId);

                var winObject = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
                var questWinPanel = winObject.GetComponent<UIQuestWinPanel>();
                questWinPanel.InitUpgrade(L10n.Table[item.ItemName], true);


                GameManager.Instance.CheckMaxoutRecipeAchievement();
            }
            else
            {
                UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
            }
            // The tutorial is marked finished on any press for a learned recipe, whether or not
            // the upgrade was paid.
            SaveDataManager.Instance.AddFinishTutorial("UpgradeRecipe");
            TutorialObject.SetActive(false);
        }
        else
        {
            if (SaveDataManager.Instance.TotalCoins >= info.Lv0CoinCost)
            {
                // Unlocking spends the Lv0 price and records the key as learned. This is also why
                // the loop below skips this recipe.
                SaveDataManager.Instance.ChangeCoins(-info.Lv0CoinCost);
                SaveDataManager.Instance.AddLearnedRecipe(_curSelectName);
                OnChoseItem(new EventArgs1Str(_curSelectName));
                GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

                // The clicked button is found by its ItemName and redrawn without the locked flag.
                for (int i = 0; i < ScrollGridTransform.childCount; i++)
                {
                    var go = ScrollGridTransform.GetChild(i).gameObject;
                    var button = go.GetComponent<UICraftButton>();
                    if (button != null && button.ItemName == _curSelectName)
                    {
                        int recipeId = DataManager.Instance.GetId<CraftInfo>(info.RecipeId);
                        CraftInfo recipe = DataManager.Instance.GetData<CraftInfo>(recipeId);
                        int itemId = DataManager.Instance.GetId<ItemInfo>(recipe.ProductItem);
                        ItemInfo item = DataManager.Instance.GetData<ItemInfo>(itemId);
                        button.SetName(_curSelectName, item.iconName);
                        break;
                    }
                }
                // Set the next craft in row
                List<ResearchCraftInfo> recipeList = DataManager.Instance.GetRecipeList();
                int count = recipeList.Count;
                // Appends a locked button for the next unlearned recipe. The recipe just unlocked
                // now passes the learned test, so the loop moves past it.
                for (int i = 0; i < count; i++)
                {
                    if (recipeList[i].Learned || SaveDataManager.Instance.HaveLearnedRecipe(recipeList[i].key))
                        continue;
                    int recipeId = DataManager.Instance.GetId<CraftInfo>(recipeList[i].RecipeId);
                    CraftInfo recipe = DataManager.Instance.GetData<CraftInfo>(recipeId);

                    var go = Instantiate(GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("CraftButton"));
                    go.transform.parent = ScrollGridTransform;
                    go.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
                    var button = go.GetComponent<UICraftButton>();
                    int itemId = DataManager.Instance.GetId<ItemInfo>(recipe.ProductItem);
                    ItemInfo item = DataManager.Instance.GetData<ItemInfo>(itemId);
                    button.SetName(recipeList[i].key, item.iconName, true);
                    break;
                }

                // Display Unlock Window
                int recipeID = DataManager.Instance.GetId<CraftInfo>(info.RecipeId);
                CraftInfo craftRecipe = DataManager.Instance.GetData<CraftInfo>(recipeID);
                int itemID = DataManager.Instance.GetId<ItemInfo>(craftRecipe.ProductItem);
                ItemInfo itemRecipe = DataManager.Instance.GetData<ItemInfo>(itemID);

                var winObject = UIManager.Instance.DisplayUI(UINames.UI_QUESTWIN_PANEL);
                var questWinPanel = winObject.GetComponent<UIQuestWinPanel>();
                questWinPanel.InitUnlockRecipe(L10n.Table[itemRecipe.ItemName]);


                GameManager.Instance.CheckUnlockRecipeAchievement();
            }
            else
            {
                UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
            }
        }
    }

    public void ClosePanel()
    {
        Close();
    }
}
