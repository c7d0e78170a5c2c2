/*
 * Builds a fixed number of item slots from the loaded asset bundle and fills them with every
 * crafted item copy the player holds, grouped by item and then by star level. Awake creates the
 * slots once. UpdateStorage then lays out the items, hides the unused slots, clears selection and
 * passes the list to MarkInGameItems for the copies already packed. Update keeps the title's
 * packed count against the package capacity current, and EnterLevel loads the Game scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

public class UIStoragePanel : UIPanel
{
    public Transform ScrollGridTransform;
    /// <summary>
    /// Holds one slot per DefaultStorage count, in creation order; UpdateStorage fills it from
    /// index 0 upward.
    /// </summary>
    public List<UICraftButton> StorageItem = new List<UICraftButton>();
    public Text TitleText;

    // Use this for initialization
    void Awake()
    {
		// The slot count comes from the DefaultStorage setting and is read only here, so no slots
		// are added later.
		for (int i = 0; i < DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("DefaultStorage")).GetValue(); i++)
        {

            Object CraftButtonRawObject = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("CraftButton");
            GameObject CraftButtonGameObject = Instantiate(CraftButtonRawObject) as GameObject;

            CraftButtonGameObject.transform.SetParent(ScrollGridTransform);
            // Scale is set after parenting, so each slot ends at 0.9 of its template's size under
            // the grid.
            CraftButtonGameObject.transform.localScale = new Vector3(0.9f, 0.9f, 1f);

            UICraftButton craft = CraftButtonGameObject.GetComponent<UICraftButton>();
            StorageItem.Add(craft);
        }

        UpdateStorage();
    }

    public void UpdateStorage()
    {
        // num is the next free slot; the layout assumes the total number of copies fits within the
        // slots made in Awake.
        int num = 0;

        //將背包的物品全部放到storageitem中
        for (int i = 0; i < SaveDataManager.Instance.ProductItemList.Count; i++)
        {
            // LvNum[0] to LvNum[3] hold copy counts for star levels 0 to 3. Example: an item with
            // {2, 1, 0, 0} fills slots 0 and 1 with no SetStar call and slot 2 with star 1,
            // leaving num at 3.
            for (int j = 0; j < SaveDataManager.Instance.ProductItemList[i].LvNum[0]; j++)
            {
				var id = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
                var itemInfo = DataManager.Instance.GetData<ItemInfo>(id);
                StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name, itemInfo.iconName);
            }
            for (int j = 0; j < SaveDataManager.Instance.ProductItemList[i].LvNum[1]; j++)
            {
				var id = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
                var itemInfo = DataManager.Instance.GetData<ItemInfo>(id);
                StorageItem[num].SetStar(1);
                StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name, itemInfo.iconName);
            }
            for (int j = 0; j < SaveDataManager.Instance.ProductItemList[i].LvNum[2]; j++)
            {
				var id = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
                var itemInfo = DataManager.Instance.GetData<ItemInfo>(id);
                StorageItem[num].SetStar(2);
                StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name, itemInfo.iconName);
            }
            for (int j = 0; j < SaveDataManager.Instance.ProductItemList[i].LvNum[3]; j++)
            {
                var id = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
                var itemInfo = DataManager.Instance.GetData<ItemInfo>(id);
                StorageItem[num].SetStar(3);
                StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name, itemInfo.iconName);
            }
        }
        //隱藏多餘格子
        for (int i = num; i < StorageItem.Count; i++)
            StorageItem[i].HideItem();
        //移除選取
        for (int i = 0; i < StorageItem.Count; i++)
            StorageItem[i].SelectImage.SetActive(false);

        // Runs after selection is cleared, so packed copies are matched against the fresh layout.
        MarkInGameItems(StorageItem);
    }

    /// <summary>
    /// Marks the slots of the copies already packed for the next game; the workshop's storage uses it too. Marks
    /// left from an earlier layout are cleared first.
    /// </summary>
    public static void MarkInGameItems(List<UICraftButton> StorageItem)
    {
        for (int i = 0; i < StorageItem.Count; i++)
            if (StorageItem[i].IsMark())
                StorageItem[i].MarkItem(false);

        //如果包裹有物品，則標記出來
        for (int i = 0; i < SaveDataManager.Instance.InGameItemList.Count; i++)
        {
            string name = SaveDataManager.Instance.InGameItemList[i].name;
            // j is the star level, compared with each slot's GetStar. Each copy stops at the first
            // unmarked slot whose name and star both match.
            for (int j = 0; j < SaveDataManager.Instance.InGameItemList[i].LvNum.Length; j++)
                for (int k = 0; k < SaveDataManager.Instance.InGameItemList[i].LvNum[j]; k++)
                    for (int q = 0; q < StorageItem.Count; q++)
                    {
                        if (!StorageItem[q].IsMark())
                        {
                            if (StorageItem[q].ItemName != name)
                                continue;
                            if (StorageItem[q].GetStar() != j)
                                continue;

                            StorageItem[q].MarkItem(false);
                            break;
                        }
                    }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Rebuilt every frame, so the packed count follows changes made while the panel is open; 3
        // packed out of a capacity of 6 reads as the title plus " (3/6)".
        TitleText.text = L10n.Table["ids_quest_ui_prepare"] + " (" + SaveDataManager.Instance.GetInGameItemCount() +
                         "/" + SaveDataManager.Instance.GamePackageCapacity + ")";
    }

    public void EnterLevel()
    {
        SceneManager.LoadScene("Game");
    }

    public void ClosePanel()
    {
        Close();
    }
}
