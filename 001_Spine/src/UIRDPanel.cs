/*
 * Runs a workshop panel with a craft view, an upgrade view and a storage grid of finished goods.
 * Init picks one of five workshop types, fills the recipe buttons from that type's research list
 * and restores its saved timed orders into the order slots. Every selection, whether from the
 * ChooseItem event or a direct call, goes through OnChoseItem, which records the name and star
 * that the order and storage methods then read. PlaceOrderItem spends materials to queue an order,
 * and PiceUpItem collects finished ones and raises mastery.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIRDPanel : UIPanel
{
	//======================================================Components
	public GameObject[] ActorObject;

	/// <summary>
	/// ShowCraft, ShowUpgrade and ShowStorage each activate one Title/Obj pair and deactivate the
	/// other two; OnChoseItem reads StorageObj.activeSelf to tell which view a selection belongs
	/// to.
	/// </summary>
	public GameObject CraftTitle;
	public GameObject UpgradeTitle;
	public GameObject StorageTitle;

	public GameObject CraftObj;
	public GameObject UpgradeObj;
	public GameObject StorageObj;

	/// <summary>
	/// CraftItem holds one button per recipe of the current workshop; OrderItem holds the timed
	/// order slots, of which only the first _orderCount are used.
	/// </summary>
	public UICraftButton[] CraftItem;
	public UICraftButton[] OrderItem;

	public Text ItemNameText;
	public Text ItemDesText;
	public GameObject CraftItemStar1;
	public GameObject CraftItemStar2;
	public GameObject CraftItemStar3;
	public Text BarText;
	public RectTransform BarFillTransform;

	public GameObject[] NeedItem1;
	public GameObject[] NeedItem2;
	public GameObject[] NeedItem3;
	public GameObject[] NeedItem4;
	public Text[] NeedText;
	/// <summary>
	/// Cost icon grid: the row is the display position among the recipe's nonzero costs, the column
	/// is the material in the order wood, metal, food, silk, gem. Awake copies NeedItem1..NeedItem4
	/// into rows 0..3, so each of those arrays needs at least five entries.
	/// </summary>
	public GameObject[,] NeedItem = new GameObject[4, 5];
	public Transform ScrollGridTransform;
	/// <summary>
	/// Storage slots are created once in Awake; UpdateStorage reuses them and never adds more.
	/// </summary>
	public List<UICraftButton> StorageItem = new List<UICraftButton>();

	/// <summary>
	/// Not assigned in this class; DeleteOrderItem and AddToGame act on whichever storage slot it
	/// refers to.
	/// </summary>
	[HideInInspector]
	public UICraftButton CurrentSelectItem = null;

    //======================================================Instance
    private static UIRDPanel __inst;
    /// <summary>
    /// Awake keeps the first panel as the instance and only logs any later one; OnDestroy clears it
    /// only when this panel is the registered one.
    /// </summary>
    public static UIRDPanel Instance
    {
        get
        {
            return __inst;
        }
    }
    //======================================================Fields

	private OrderType _currentOrderType;

	/// <summary>
	/// Number of usable order slots for the current workshop, set by Init; PlaceOrderItem and
	/// PiceUpItem scan only OrderItem[0.._orderCount-1].
	/// </summary>
	private int _orderCount;

    private string _curSelectName = null;
	/// <summary>
	/// -1 means no storage unit is selected; ShowStorage resets it, and DeleteOrderItem and
	/// AddToGame do nothing while it is negative.
	/// </summary>
	private int _curSelectStar = -1;

	//======================================================Life Cycle
    void Awake()
    {
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
        }
        else
        {
            __inst = this;
        }
        // Selections made elsewhere arrive here through the ChooseItem event at priority 200;
        // OnDestroy removes the same handler.
        GameEventDispatcher.Instance.Register(EventNames.ChooseItem, OnChoseItem, 200);

		// Builds the 4x5 cost grid here because OnChoseItem indexes NeedItem directly.
		for (int i=0; i<5; i++)
		{
			NeedItem[0, i] = NeedItem1[i];
			NeedItem[1, i] = NeedItem2[i];
			NeedItem[2, i] = NeedItem3[i];
			NeedItem[3, i] = NeedItem4[i];

		}
		// Instance Item
		int defaultnum = DataManager.Instance.GetData<BasicSettingInfo>(DataManager.Instance.GetId<BasicSettingInfo>("DefaultStorage")).GetValue();
		// UpdateStorage writes one slot per stored unit by index, so it relies on at least this
		// many slots existing.
		for(int i=0; i< defaultnum; i++)
		{
			UnityEngine.Object prefab = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("CraftButton");
			GameObject itemer = Instantiate(prefab) as GameObject;
			itemer.transform.SetParent(ScrollGridTransform);
			itemer.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			UICraftButton CraftItemer = itemer.GetComponent<UICraftButton>();
			StorageItem.Add(CraftItemer);
		}


	}

    void OnDestroy()
    {
        if (__inst == this)
        {
            __inst = null;
        }
		GameEventDispatcher.Instance.Unregister(EventNames.ChooseItem, OnChoseItem);
    }

    //====================================================== Methods

	public void ShowCraft()
	{
		CraftTitle.SetActive(true);
		UpgradeTitle.SetActive(false);
		StorageTitle.SetActive(false);

		CraftObj.SetActive(true);
		UpgradeObj.SetActive(false);
		StorageObj.SetActive(false);

		// Selects the first recipe button's item so the name, cost rows and mastery bar describe
		// it as soon as the craft view opens.
		OnChoseItem(new EventArgs1Str(CraftItem[0].ItemName));
	}

	public void ShowUpgrade()
	{
		CraftTitle.SetActive(false);
		UpgradeTitle.SetActive(true);
		StorageTitle.SetActive(false);

		CraftObj.SetActive(false);
		UpgradeObj.SetActive(true);
		StorageObj.SetActive(false);
	}

	public void ShowStorage()
	{
		CraftTitle.SetActive(false);
		UpgradeTitle.SetActive(false);
		StorageTitle.SetActive(true);

		CraftObj.SetActive(false);
		UpgradeObj.SetActive(false);
		StorageObj.SetActive(true);

		// Clears the previous description; OnChoseItem fills it again when a storage unit is
		// chosen.
		ItemDesText.text = string.Empty;

		UpdateStorage();

		// Reset after the rebuild so delete and add-to-game stay disabled until a unit is picked,
		// since UpdateStorage also clears all highlights.
		_curSelectStar = -1;
	}

	/// <summary>
	/// Lays out stored goods one slot per unit, grouped by product and then by the LvNum buckets
	/// 0..3, each slot set to its bucket's star. For example, LvNum {2,1,0,0} fills two plain
	/// slots, then one slot with star 1. All unused slots are hidden and
	/// all selection highlights are cleared; the copies already packed for the next game are marked.
	/// </summary>
	public void UpdateStorage()
	{
		// Running slot index shared across all products and star buckets; after the loops it
		// equals the number of stored units shown.
		int num = 0;
		for(int i=0; i<SaveDataManager.Instance.ProductItemList.Count; i++)
		{
			for( int j=0; j<SaveDataManager.Instance.ProductItemList[i].LvNum[0]; j++)
			{
				// The lookup repeats for every unit; all units of one product resolve to the same
				// ItemInfo.
				int proId = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
				ItemInfo iteminfo = DataManager.Instance.GetData<ItemInfo>(proId);
				StorageItem[num].SetStar(0);
				StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name , iteminfo.iconName, false);
			}
			for( int j=0; j<SaveDataManager.Instance.ProductItemList[i].LvNum[1]; j++)
			{
				int proId = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
				ItemInfo iteminfo = DataManager.Instance.GetData<ItemInfo>(proId);
				StorageItem[num].SetStar(1);
				StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name , iteminfo.iconName, false);
			}
			for( int j=0; j<SaveDataManager.Instance.ProductItemList[i].LvNum[2]; j++)
			{
				int proId = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
				ItemInfo iteminfo = DataManager.Instance.GetData<ItemInfo>(proId);
				StorageItem[num].SetStar(2);
				StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name , iteminfo.iconName, false);
			}
			for( int j=0; j<SaveDataManager.Instance.ProductItemList[i].LvNum[3]; j++)
			{
				int proId = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.ProductItemList[i].name);
				ItemInfo iteminfo = DataManager.Instance.GetData<ItemInfo>(proId);
				StorageItem[num].SetStar(3);
				StorageItem[num++].SetName(SaveDataManager.Instance.ProductItemList[i].name , iteminfo.iconName, false);
			}
		}

		// Slots from num onward belong to no unit; with three units, slots 3 and up are hidden.
		for(int i=num; i<StorageItem.Count; i++)
		{
			StorageItem[i].HideItem();
		}
		for(int i=0; i<StorageItem.Count; i++)
		{
			StorageItem[i].SelectImage.SetActive(false);
		}
		UIStoragePanel.MarkInGameItems(StorageItem);
	}

	/// <summary>
	/// Each workshop branch does the same three steps with its own recipe list, order count and
	/// saved order list: show one button per recipe with its current star and hide the rest, show
	/// _orderCount empty order slots and hide the others, then put each saved order back into the
	/// slot it was stored under with its end time. It ends by selecting the first recipe.
	/// </summary>
	public void Init(OrderType type)
	{

		_currentOrderType = type;
        // The enum's integer value indexes ActorObject, so that array's order has to follow
        // OrderType's values.
        ShowActor((int)type);

		if(type == OrderType.Cook)
		{
			List<ResearchCookInfo> list = DataManager.Instance.GetCookRecipe();
			for(int i=0; i < CraftItem.Length; i++)
			{
				// Recipes beyond CraftItem.Length get no button; spare buttons are hidden rather
				// than cleared.
				if( i < list.Count)
				{
					CraftItem[i].gameObject.SetActive(true);
					int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
					ItemInfo Item;
					Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
					CraftItem[i].SetItem(Item);
					CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
				}else
				{
					CraftItem[i].gameObject.SetActive(false);
				}
			}

			_orderCount = DataManager.Instance.GetCookOrderCount();
			for(int i=0; i < OrderItem.Length; i++)
			{
				// HideItem empties each usable slot first, so slots without a saved order start
				// out empty.
				if( i < _orderCount ) 
				{
					OrderItem[i].gameObject.SetActive(true);
					OrderItem[i].HideItem();
				}else
				{
					OrderItem[i].gameObject.SetActive(false);
				}
			}
			for(int i=0; i<SaveDataManager.Instance.CookOrderItemList.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.CookOrderItemList[i].name);
				ItemInfo item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				// The saved index picks the slot directly, so a saved order lands in the same slot
				// it was placed in; SetEndTime receives the stored finish time.
				OrderItem[SaveDataManager.Instance.CookOrderItemList[i].index].SetItem(item);
				OrderItem[SaveDataManager.Instance.CookOrderItemList[i].index].SetEndTime(SaveDataManager.Instance.CookOrderItemList[i].dt, type);
				OrderItem[SaveDataManager.Instance.CookOrderItemList[i].index].SetStar(SaveDataManager.Instance.GetRecipeStar(item.key));
			}		
		}else if(type == OrderType.BlackSmith)
		{

			List<ResearchBlackSmithInfo> list = DataManager.Instance.GetBlacksmithRecipe();
			for(int i=0; i < CraftItem.Length; i++)
			{
				if( i < list.Count)
				{
					CraftItem[i].gameObject.SetActive(true);
					int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
					ItemInfo Item;
					Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
					CraftItem[i].SetItem(Item);
					CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
				}else
				{
					CraftItem[i].gameObject.SetActive(false);
				}
			}

			_orderCount = DataManager.Instance.GetBlacksmithOrderCount();
			for(int i=0; i < OrderItem.Length; i++)
			{
				if( i < _orderCount ) 
				{
					OrderItem[i].gameObject.SetActive(true);
					OrderItem[i].HideItem();
				}else
				{
					OrderItem[i].gameObject.SetActive(false);
				}
			}
			for(int i=0; i<SaveDataManager.Instance.BlacksmithOrderItemList.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.BlacksmithOrderItemList[i].name);
				ItemInfo item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				OrderItem[SaveDataManager.Instance.BlacksmithOrderItemList[i].index].SetItem(item);
				OrderItem[SaveDataManager.Instance.BlacksmithOrderItemList[i].index].SetEndTime(SaveDataManager.Instance.BlacksmithOrderItemList[i].dt, type);
				OrderItem[SaveDataManager.Instance.BlacksmithOrderItemList[i].index].SetStar(SaveDataManager.Instance.GetRecipeStar(item.key));
			}




		}else if(type == OrderType.Magic)
		{
			List<ResearchAlchemyInfo> list = DataManager.Instance.GetAlchemyRecipe();
			for(int i=0; i < CraftItem.Length; i++)
			{
				if( i < list.Count)
				{
					CraftItem[i].gameObject.SetActive(true);
					int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
					ItemInfo Item;
					Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
					CraftItem[i].SetItem(Item);
					CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
				}else
				{
					CraftItem[i].gameObject.SetActive(false);
				}
			}

			_orderCount = DataManager.Instance.GetAlchemyOrderCount();
			for(int i=0; i < OrderItem.Length; i++)
			{
				if( i < _orderCount ) 
				{
					OrderItem[i].gameObject.SetActive(true);
					OrderItem[i].HideItem();
				}else
				{
					OrderItem[i].gameObject.SetActive(false);
				}
			}
			for(int i=0; i<SaveDataManager.Instance.AlchemyOrderItemList.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.AlchemyOrderItemList[i].name);
				ItemInfo item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				OrderItem[SaveDataManager.Instance.AlchemyOrderItemList[i].index].SetItem(item);
				OrderItem[SaveDataManager.Instance.AlchemyOrderItemList[i].index].SetEndTime(SaveDataManager.Instance.AlchemyOrderItemList[i].dt, type);
				OrderItem[SaveDataManager.Instance.AlchemyOrderItemList[i].index].SetStar(SaveDataManager.Instance.GetRecipeStar(item.key));
			}

		}else if(type == OrderType.Shield)
		{
			List<ResearchCarpenterInfo> list = DataManager.Instance.GetCarpenterRecipe();
			for(int i=0; i < CraftItem.Length; i++)
			{
				if( i < list.Count)
				{
					CraftItem[i].gameObject.SetActive(true);
					int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
					ItemInfo Item;
					Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
					CraftItem[i].SetItem(Item);
					CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
				}else
				{
					CraftItem[i].gameObject.SetActive(false);
				}
			}

			_orderCount = DataManager.Instance.GetCarpenterOrderCount();
			for(int i=0; i < OrderItem.Length; i++)
			{
				if( i < _orderCount ) 
				{
					OrderItem[i].gameObject.SetActive(true);
					OrderItem[i].HideItem();
				}else
				{
					OrderItem[i].gameObject.SetActive(false);
				}
			}
			for(int i=0; i<SaveDataManager.Instance.CarpenterOrderItemList.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.CarpenterOrderItemList[i].name);
				ItemInfo item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				OrderItem[SaveDataManager.Instance.CarpenterOrderItemList[i].index].SetItem(item);
				OrderItem[SaveDataManager.Instance.CarpenterOrderItemList[i].index].SetEndTime(SaveDataManager.Instance.CarpenterOrderItemList[i].dt, type);
				OrderItem[SaveDataManager.Instance.CarpenterOrderItemList[i].index].SetStar(SaveDataManager.Instance.GetRecipeStar(item.key));
			}
		}else if( type == OrderType.Cloth )
		{
			List<ResearchTailorInfo> list = DataManager.Instance.GetTailorRecipe();
			for(int i=0; i < CraftItem.Length; i++)
			{
				if( i < list.Count)
				{
					CraftItem[i].gameObject.SetActive(true);
					int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
					ItemInfo Item;
					Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
					CraftItem[i].SetItem(Item);
					CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
				}else
				{
					CraftItem[i].gameObject.SetActive(false);
				}
			}

			_orderCount = DataManager.Instance.GetTailorOrderCount();
			for(int i=0; i < OrderItem.Length; i++)
			{
				if( i < _orderCount ) 
				{
					OrderItem[i].gameObject.SetActive(true);
					OrderItem[i].HideItem();
				}else
				{
					OrderItem[i].gameObject.SetActive(false);
				}
			}

			for(int i=0; i<SaveDataManager.Instance.TailorOrderItemList.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(SaveDataManager.Instance.TailorOrderItemList[i].name);
				ItemInfo item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				OrderItem[SaveDataManager.Instance.TailorOrderItemList[i].index].SetItem(item);
				OrderItem[SaveDataManager.Instance.TailorOrderItemList[i].index].SetEndTime(SaveDataManager.Instance.TailorOrderItemList[i].dt, type);
				OrderItem[SaveDataManager.Instance.TailorOrderItemList[i].index].SetStar(SaveDataManager.Instance.GetRecipeStar(item.key));
			}
		}

		// Runs after the branch so the first button already holds the new workshop's first recipe
		// when it is selected.
		OnChoseItem(new EventArgs1Str(CraftItem[0].ItemName));
	}
    /// <summary>
    /// Hides every actor and then shows the one at index; an index past the array end throws after
    /// all actors are already hidden.
    /// </summary>
    public void ShowActor(int index)
    {
        for (int i = 0; i < ActorObject.Length; i++)
        {
            ActorObject[i].SetActive(false);
        }
        ActorObject[index].SetActive(true);
    }
	public void ClosePanel()
	{
		Close();
	}

	/// <summary>
	/// Stores the selection first so UpdateStarAndBar and the order and storage methods read the
	/// new name and star. In the storage view it only clears the highlights and shows the item's
	/// description; otherwise it refreshes the mastery bar, the item name and the material cost
	/// rows. Both paths return false.
	/// </summary>
	public bool OnChoseItem(EventArgs args)
	{
		_curSelectName = args.Str(0);
		_curSelectStar = args.Int(0);
		Log.Debug("Select: " + _curSelectName + "   Star: " + _curSelectStar);

		// Get ItemInfo
		int ItemID = DataManager.Instance.GetId<ItemInfo>(_curSelectName);
		ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);

		// An active StorageObj marks a storage selection, so no CraftInfo lookup is done for it.
		if(StorageObj.activeSelf)
		{
			for( int j=0; j<StorageItem.Count; j++ )
			{
				StorageItem[j].SelectImage.SetActive(false);
			}
			ItemDesText.text = L10n.Table[Item.ItemDes];
			return false;
		}

		// Get CraftInfo
		int CraftID = DataManager.Instance.GetId<CraftInfo>(_curSelectName);
		CraftInfo Craft = DataManager.Instance.GetData<CraftInfo>(CraftID);
		UpdateStarAndBar();

		// 设置选中Item的描述
		ItemNameText.text = L10n.Table[Item.ItemName];
		// 设置锻造所需要的材料
		int i=0;
		// All 20 icons and 4 texts are reset first, so a recipe with fewer costs leaves no icons
		// from the previous selection.
		for(int j=0; j<4; j++)
		{
			for(int k=0; k<5; k++)
			{
				NeedItem[j,k].SetActive(false);
			}
			NeedText[j].text = string.Empty;
		}

		// i is the next free row, so nonzero costs pack upward while keeping their material
		// column. Example: wood 0, metal 3, food 0, silk 2, gem 1 puts the metal icon with 3 in
		// row 0, silk with 2 in row 1, gem with 1 in row 2, and leaves row 3 empty.
		if( Craft.WoodCost > 0)
		{
			NeedItem[i,0].SetActive(true);
			NeedText[i].text = string.Empty + Craft.WoodCost;
			i++;
		}
		if( Craft.MetalCost > 0)
		{
			NeedItem[i,1].SetActive(true);
			NeedText[i].text = string.Empty + Craft.MetalCost;
			i++;
		}
		if( Craft.FoodCost > 0 )
		{
			NeedItem[i,2].SetActive(true);
			NeedText[i].text = string.Empty + Craft.FoodCost;
			i++;
		}
		if( Craft.SilkCost > 0 )
		{
			NeedItem[i,3].SetActive(true);
			NeedText[i].text = string.Empty + Craft.SilkCost;
			i++;
		}
		if( Craft.GemCost > 0 )
		{
			NeedItem[i,4].SetActive(true);
			NeedText[i].text = string.Empty + Craft.GemCost;
			i++;
		}

		return false; 
	}

	/// <summary>
	/// Turns the recipe's order count into stars and a progress bar by subtracting each mastery
	/// threshold in turn, so the bar shows progress toward the next star only. Example: Mastery1 5,
	/// Mastery2 10, Mastery3 20 and 18 orders give star 1 with 13 left, star 2 with 3 left, and a
	/// bar of 3/20 at scale 0.15.
	/// </summary>
	public void UpdateStarAndBar()
	{
		// Get CraftInfo
		int CraftID = DataManager.Instance.GetId<CraftInfo>(_curSelectName);
		CraftInfo Craft = DataManager.Instance.GetData<CraftInfo>(CraftID);

		//玩家锻造这个物品的次数
		CraftItemStar1.SetActive(false);
		CraftItemStar2.SetActive(false);
		CraftItemStar3.SetActive(false);
		int num = SaveDataManager.Instance.GetRecipeOrderNum(_curSelectName);
		int max = Craft.Mastery1;
		if( num >= Craft.Mastery1 ) 
		{
			CraftItemStar1.SetActive(true); 
			num -= Craft.Mastery1;
			max = Craft.Mastery2;
		}
		if( num >= Craft.Mastery2 ) 
		{
			CraftItemStar2.SetActive(true); 
			num -= Craft.Mastery2;
			max = Craft.Mastery3;
		}
		if( num >= Craft.Mastery3 ) 
		{
			CraftItemStar3.SetActive(true); 
			// Once the third star is reached the count is pinned to Mastery3, so 40 orders with
			// the thresholds above show 20/20 and a full bar instead of overflowing.
			num = Craft.Mastery3;
			max = Craft.Mastery3;
		}
		BarText.text = string.Empty + num + "/" + max;


		// localScale.x is the fill fraction; only the x axis changes.
		BarFillTransform.localScale = new Vector3(((float)num)/((float)max), 1f, 1f);

	}

    /// <summary>
    /// Places one order for the selected recipe in the first empty slot, queued behind every
    /// running order. It checks all five materials before spending any, so a shortage spends
    /// nothing and opens a message box instead.
    /// </summary>
    public void PlaceOrderItem()
    {
		// Get the disable DateTime for the default
		DateTime dt = System.DateTime.Now;
		// dt ends as the latest end time among occupied slots still running, or now if none are.
		// Example: orders ending in 2 and 5 minutes make dt five minutes from now, so the new
		// order is timed from there.
		for(int i=0; i<_orderCount; i++)
		{
			if(OrderItem[i].IsShowIcon() && OrderItem[i].EndTime > dt)
			{
				dt = OrderItem[i].EndTime;
			}
		}

        // Find Order
		for(int i=0; i<_orderCount; i++)
		{
			// Only the first empty slot is considered; the return below ends the call whether or
			// not the order was placed, and with no empty slot nothing happens.
			if( !OrderItem[i].IsShowIcon())
			{
				Log.Debug("Order Item!");
		        // Get ItemInfo
		        int ItemID = DataManager.Instance.GetId<ItemInfo>(_curSelectName);
		        ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);

		        // Get CraftInfo
		        int CraftID = DataManager.Instance.GetId<CraftInfo>(_curSelectName);
		        CraftInfo Craft = DataManager.Instance.GetData<CraftInfo>(CraftID);

				if( SaveDataManager.Instance.TotalWood >= Craft.WoodCost
					&& SaveDataManager.Instance.TotalMetal >= Craft.MetalCost
					&& SaveDataManager.Instance.TotalFood >= Craft.FoodCost
					&& SaveDataManager.Instance.TotalSilk >= Craft.SilkCost
					&& SaveDataManager.Instance.TotalGem >= Craft.GemCost)
				{
					SaveDataManager.Instance.ChangeWood(-Craft.WoodCost);
					SaveDataManager.Instance.ChangeMetal(-Craft.MetalCost);
					SaveDataManager.Instance.ChangeFood(-Craft.FoodCost);
					SaveDataManager.Instance.ChangeSilk(-Craft.SilkCost);
					SaveDataManager.Instance.ChangeGem(-Craft.GemCost);
					// Sent after all five deductions so the town HUD shows the new totals.
					GameEventDispatcher.Instance.Call(EventNames.UpdateTownHud, new EventArgs());

					OrderItem[i].SetItem(Item);
					// The duration is CraftTime divided by the workshop's order speed, e.g.
					// CraftTime 60 at speed 2 gives 30; the slot's EndTime set here is what gets
					// saved.
					OrderItem[i].SetTime(dt, Craft.CraftTime / SaveDataManager.Instance.GetOrderSpeed(_currentOrderType));
					OrderItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));

					// 存储Order
					if(_currentOrderType == OrderType.BlackSmith) SaveDataManager.Instance.AddBlacksmithOrderItem(_curSelectName     , i, OrderItem[i].EndTime);
					else if( _currentOrderType == OrderType.Shield ) SaveDataManager.Instance.AddCarpenterOrderItem(_curSelectName  , i, OrderItem[i].EndTime);
					else if( _currentOrderType == OrderType.Cloth ) SaveDataManager.Instance.AddTailorOrderItem(_curSelectName      , i, OrderItem[i].EndTime);
					else if( _currentOrderType == OrderType.Cook ) SaveDataManager.Instance.AddCookOrderItem(_curSelectName                 , i, OrderItem[i].EndTime);
					else if( _currentOrderType == OrderType.Magic ) SaveDataManager.Instance.AddAlchemyOrderItem(_curSelectName     , i, OrderItem[i].EndTime);
				}else
				{
					UIManager.Instance.OpenMessageBox(string.Empty, L10n.Table["ids_not_enough_material"]);
				}

				return;
			}
		}
    }
    /// <summary>
    /// Collects finished orders in slot order, each one removed from its slot and from the saved
    /// list for the current workshop and counted toward the recipe's mastery. It stops at the first
    /// finished order whose product would not fit in storage, leaving that one and every later slot
    /// for another call. The recipe buttons' stars are refreshed afterwards even when nothing was
    /// collected.
    /// </summary>
    public void PiceUpItem()
    {
        // Find Order
		for(int i=0; i<_orderCount; i++)
		{
			if(OrderItem[i].CraftIsFinish())
			{
				// 判断当前的仓库是否放的下
				int CraftID = DataManager.Instance.GetId<CraftInfo>(OrderItem[i].ItemName);
				CraftInfo Craft = DataManager.Instance.GetData<CraftInfo>(CraftID);

				int star = SaveDataManager.Instance.GetRecipeStar(OrderItem[i].ItemName);
				// Room is checked for one unit of the product at the recipe's current star, read
				// before this pickup raises mastery.
				if( SaveDataManager.Instance.IsStorageFull(Craft.ProductItem, star, 1) )
				{
					Log.Debug("Storage is FULL!");
					break;
				}

				OrderItem[i].PickUp();

				// 把玩家的合成存储删除
				if(_currentOrderType == OrderType.BlackSmith) SaveDataManager.Instance.RemoveBlacksmithOrderItem(OrderItem[i].ItemName, i);
				else if( _currentOrderType == OrderType.Shield ) SaveDataManager.Instance.RemoveCarpenterOrderItem(OrderItem[i].ItemName, i);
				else if( _currentOrderType == OrderType.Cloth ) SaveDataManager.Instance.RemoveTailorOrderItem(OrderItem[i].ItemName, i);
				else if( _currentOrderType == OrderType.Cook ) SaveDataManager.Instance.RemoveCookOrderItem(OrderItem[i].ItemName, i);
				else if( _currentOrderType == OrderType.Magic ) SaveDataManager.Instance.RemoveAlchemyOrderItem(OrderItem[i].ItemName, i);

				// 玩家熟练度增加
				SaveDataManager.Instance.AddRecipeOrderNum(OrderItem[i].ItemName);
				// Only the selected recipe's bar is on screen, so other recipes need no bar
				// refresh.
				if(OrderItem[i].ItemName == _curSelectName ) UpdateStarAndBar();
			}
		}
		/// UI更新 主要是星星 和当前进度
		// 设置选中Item的Star
		if(_currentOrderType == OrderType.Cook)
		{
			// A pickup can cross a mastery threshold, so every recipe button's star is set again
			// from the save.
			List<ResearchCookInfo> list = DataManager.Instance.GetCookRecipe();
			for(int i=0; i<list.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
				ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
			}
		}else if(_currentOrderType == OrderType.BlackSmith)
		{
			List<ResearchBlackSmithInfo> list = DataManager.Instance.GetBlacksmithRecipe();
			for(int i=0; i<list.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
				ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
			}
		}else if(_currentOrderType == OrderType.Magic)
		{
			List<ResearchAlchemyInfo> list = DataManager.Instance.GetAlchemyRecipe();
			for(int i=0; i<list.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
				ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
			}
		}else if(_currentOrderType == OrderType.Shield)
		{
			List<ResearchCarpenterInfo> list = DataManager.Instance.GetCarpenterRecipe();
			for(int i=0; i<list.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
				ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
			}
		}else if(_currentOrderType == OrderType.Cloth )
		{
			List<ResearchTailorInfo> list = DataManager.Instance.GetTailorRecipe();
			for(int i=0; i<list.Count; i++)
			{
				int ItemID = DataManager.Instance.GetId<ItemInfo>(list[i].ReseachPara);
				ItemInfo Item = DataManager.Instance.GetData<ItemInfo>(ItemID);
				CraftItem[i].SetStar(SaveDataManager.Instance.GetRecipeStar(Item.key));
			}
		}
    }

	/// <summary>
	/// Deletes one unit of the selected product at the selected star from the save, then rebuilds
	/// the grid so slot positions match the remaining units.
	/// </summary>
	public void DeleteOrderItem()
	{
		if (_curSelectStar < 0) {
			return;
		}
		// For a marked selection, MarkItem(true) runs before the unit is removed and the grid is
		// rebuilt.
		if(CurrentSelectItem != null && CurrentSelectItem.IsMark())
		{
			CurrentSelectItem.MarkItem(true);
		}
		SaveDataManager.Instance.DeleteProductItem(_curSelectName, _curSelectStar, 1);
		UpdateStorage();
	}

	/// <summary>
	/// Needs both a storage selection with a star and a selected slot; MarkItem(true) is then
	/// called on that slot.
	/// </summary>
	public void AddToGame()
	{
		if (_curSelectStar < 0)
		{
			return;
		}
        
        if (CurrentSelectItem == null)
        {
            return;
        }
		CurrentSelectItem.MarkItem(true);
	}
}
