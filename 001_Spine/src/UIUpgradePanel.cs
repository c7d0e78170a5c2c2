/*
 * Drives the research panel for one of six workshop kinds, selected by an OrderType: it shows the
 * next research entry, starts it for coins, offers a paid instant finish while it runs, and
 * commits it once done. Init stores the type and fills the panel through UpdatePanel, and every
 * later method branches on that stored type to reach the matching SaveDataManager calls (Shield
 * maps to Carpenter, Cloth to Tailor, Magic to Alchemy). Update polls the remaining research time
 * each frame, writing a countdown or swapping to the finish button once research completes.
 * OnButtonClick either starts research or opens a message box whose confirm and cancel callbacks
 * are DoSpeedUp and CancelSpeedUp. FinishResearch shows the completion panel, records the research
 * and refreshes the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradePanel : UIPanel {

	/// <summary>
	/// Badge objects for non-recipe research kinds; UpdatePanel hides every badge and IconImage
	/// first, then its if/else chain turns on at most one of them.
	/// </summary>
	public GameObject BuildingUp;
	public GameObject SpeedUp;
	public GameObject GridUp;
	/// <summary>
	/// The five storage badges are only turned on in the Home branch of UpdatePanel.
	/// </summary>
	public GameObject Wood;
	public GameObject Metal;
	public GameObject Silk;
	public GameObject Food;
	public GameObject Gem;
	public Image IconImage;
	public Text NameText;
	public Text DesText;
	/// <summary>
	/// Shows the start prompt, the live countdown written by Update, or the completion message.
	/// </summary>
	public Text WarningText;
	/// <summary>
	/// Holds CoinCost while no research runs and SpeedUpCoin while one does, matching what
	/// OnButtonClick will charge.
	/// </summary>
	public Text CoinText;
	/// <summary>
	/// UpgradeBurron and FinishBurron are swapped by Update when research completes and swapped
	/// back by FinishResearch.
	/// </summary>
	public GameObject UpgradeBurron;
	public GameObject FinishBurron;

	/// <summary>
	/// Defaults to Cook, so Update already polls the cook research timer on frames before Init is
	/// called.
	/// </summary>
	private OrderType _currentOrderType = OrderType.Cook;

	/// <summary>
	/// Must be called to pick the workshop; without it the texts and badges are never filled by
	/// UpdatePanel.
	/// </summary>
	public void Init(OrderType type)
	{
		_currentOrderType = type;
		UpdatePanel ();
	}

	/// <summary>
	/// Runs every frame for the stored type only. While time remains it rewrites the countdown; at
	/// zero it checks completion, and while the research reports complete it repeats the button
	/// swap and closes the message box each frame. If time is zero and the research is not
	/// complete, WarningText keeps whatever UpdatePanel last wrote.
	/// </summary>
	void Update()
	{
		if(_currentOrderType == OrderType.BlackSmith)
		{
			//update
			if (SaveDataManager.Instance.GetBlackSmithResearchTime () > 0) {
				// The leading string.Empty makes this a string concatenation; e.g. 125 seconds
				// left shows "2m".
				WarningText.text = string.Empty + GetTimeStr (SaveDataManager.Instance.GetBlackSmithResearchTime ());
			} else {
				//check if done
				if(SaveDataManager.Instance.IsBlackSmithResearchComplete())
				{
					WarningText.text = L10n.Table["ids_reseach_complete"];
					UpgradeBurron.SetActive (false);
					FinishBurron.SetActive (true);
					// Closes any open speed-up prompt, so it cannot be confirmed after the timer
					// has already run out.
					CancelSpeedUp ();
				}
			}
		}
		else if(_currentOrderType == OrderType.Shield)
		{
			//update
			if (SaveDataManager.Instance.GetCarpenterResearchTime () > 0) {
				// Shield reads the carpenter timer and completion flag.
				WarningText.text = string.Empty + GetTimeStr (SaveDataManager.Instance.GetCarpenterResearchTime ());
			} else {
				//check if done
				if(SaveDataManager.Instance.IsCarpenterResearchComplete())
				{
					WarningText.text = L10n.Table["ids_reseach_complete"];
					UpgradeBurron.SetActive (false);
					FinishBurron.SetActive (true);
					CancelSpeedUp ();
				}
			}
		}
		else if(_currentOrderType == OrderType.Cloth)
		{
			//update
			if (SaveDataManager.Instance.GetTailorResearchTime () > 0) {
				// Cloth reads the tailor timer and completion flag.
				WarningText.text = string.Empty + GetTimeStr (SaveDataManager.Instance.GetTailorResearchTime ());
			} else {
				//check if done
				if(SaveDataManager.Instance.IsTailorResearchComplete())
				{
					WarningText.text = L10n.Table["ids_reseach_complete"];
					UpgradeBurron.SetActive (false);
					FinishBurron.SetActive (true);
					CancelSpeedUp ();
				}
			}
		}
		else if(_currentOrderType == OrderType.Cook)
		{
			if (SaveDataManager.Instance.GetCookResearchTime () > 0) {
				WarningText.text = string.Empty + GetTimeStr (SaveDataManager.Instance.GetCookResearchTime ());
			} else {
				//check if done
				if(SaveDataManager.Instance.IsCookResearchComplete())
				{
					WarningText.text = L10n.Table["ids_reseach_complete"];
					UpgradeBurron.SetActive (false);
					FinishBurron.SetActive (true);
					CancelSpeedUp ();
				}
			}
		}
		else if(_currentOrderType == OrderType.Magic)
		{
			//update
			if (SaveDataManager.Instance.GetAlchemyResearchTime () > 0) {
				// Magic reads the alchemy timer and completion flag.
				WarningText.text = string.Empty + GetTimeStr (SaveDataManager.Instance.GetAlchemyResearchTime ());
			} else {
				//check if done
				if(SaveDataManager.Instance.IsAlchemyResearchComplete())
				{
					WarningText.text = L10n.Table["ids_reseach_complete"];
					UpgradeBurron.SetActive (false);
					FinishBurron.SetActive (true);
					CancelSpeedUp ();
				}
			}
		}
		else if(_currentOrderType == OrderType.Home)
		{
			//update
			if (SaveDataManager.Instance.GetHomeResearchTime () > 0) {
				WarningText.text = string.Empty + GetTimeStr (SaveDataManager.Instance.GetHomeResearchTime ());
			} else {
				//check if done
				if(SaveDataManager.Instance.IsHomeResearchComplete())
				{
					WarningText.text = L10n.Table["ids_reseach_complete"];
					UpgradeBurron.SetActive (false);
					FinishBurron.SetActive (true);
					CancelSpeedUp ();
				}
			}
		}
	}

	/// <summary>
	/// Shows only the largest unit, truncated by integer division: 45 gives "45s", 60 gives "60s",
	/// 61 gives "1m", 3600 gives "60m", 3601 gives "1h", 7199 still gives "1h". Zero gives "0s" and
	/// negative input falls into the first branch. Starting with string.Empty keeps the char suffix
	/// from being added to ts as a number.
	/// </summary>
	public string GetTimeStr(int ts)
	{
		if (ts <= 60) {
			return string.Empty + ts + 's';
		} else if (ts <= 3600) {
			return string.Empty + ts/60 + 'm';
		} else{
			return string.Empty + ts/3600 + 'h';
		}
	}

	/// <summary>
	/// Rebuilds the static content for the stored type: fetches the next research entry, where null
	/// means nothing is left, shows one icon or badge for it, fills the localized name, description
	/// and prompt, and picks the cost shown from whether research is currently running.
	/// </summary>
	private void UpdatePanel()
	{
		// Everything is hidden first so a badge from an earlier entry or type does not stay
		// visible.
		IconImage.gameObject.SetActive (false);
		BuildingUp.SetActive (false);
		SpeedUp.SetActive (false);
		GridUp.SetActive (false);
		Wood.SetActive (false);
		Metal.SetActive (false);
		Silk.SetActive (false);
		Food.SetActive (false);
		Gem.SetActive (false);
		if(_currentOrderType == OrderType.Cook)
		{
			ResearchCookInfo n = SaveDataManager.Instance.GetNextResearchCook ();
			if( n != null)
			{
				//set images
				if(n.IsRecipe())
				{
					// Resolves the research key to an item id, then to its ItemInfo, whose
					// iconName is loaded from the Resources "Icon/" folder.
					int id = DataManager.Instance.GetId<ItemInfo> (n.key);
					ItemInfo info = DataManager.Instance.GetData<ItemInfo> (id);
					IconImage.gameObject.SetActive (true);
					Sprite spt2 = Resources.Load<Sprite>("Icon/" + info.iconName);
					IconImage.sprite = spt2;
					// Sizes the icon to the sprite's own rect so it is drawn at its native pixel
					// size.
					IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(spt2.rect.width,spt2.rect.height);
				}
				else if(n.ResearchType == "building_level")
				{
					BuildingUp.SetActive (true);
				}
				else if(n.ResearchType == "order_count")
				{
					GridUp.SetActive (true);
				}
				else if(n.ResearchType == "speed_inc")
				{
					SpeedUp.SetActive (true);
				}
				NameText.text = L10n.Table[n.ResearchName];
				DesText.text = L10n.Table[n.ResearchDes];
				// Update overwrites this on the next frame when a research is running, replacing
				// it with the countdown.
				WarningText.text = L10n.Table["ids_research_now"];
				CoinText.text = string.Empty + n.CoinCost;
				// While research runs the button acts as a speed-up, so the speed-up price
				// replaces the start price.
				if (SaveDataManager.Instance.GetCookResearchTime () > 0) {
					CoinText.text = string.Empty + n.SpeedUpCoin;
				}
			}
			else
			{
				// The all-learned text is a literal, not a localization key, and the cost line is
				// blanked.
				NameText.text = "All learned!";
				DesText.text = string.Empty;
				WarningText.text = string.Empty;
				CoinText.text = string.Empty;
			}
		}
		else if(_currentOrderType == OrderType.BlackSmith)
		{
			// Same layout as the Cook branch, using blacksmith data.
			ResearchBlackSmithInfo n = SaveDataManager.Instance.GetNextResearchBlackSmith ();
			if( n != null)
			{
				//set images
				if(n.IsRecipe())
				{
					int id = DataManager.Instance.GetId<ItemInfo> (n.key);
					ItemInfo info = DataManager.Instance.GetData<ItemInfo> (id);
					IconImage.gameObject.SetActive (true);
					Sprite spt2 = Resources.Load<Sprite>("Icon/" + info.iconName);
					IconImage.sprite = spt2;
					IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(spt2.rect.width,spt2.rect.height);
				}
				else if(n.ResearchType == "building_level")
				{
					BuildingUp.SetActive (true);
				}
				else if(n.ResearchType == "order_count")
				{
					GridUp.SetActive (true);
				}
				else if(n.ResearchType == "speed_inc")
				{
					SpeedUp.SetActive (true);
				}
				NameText.text = L10n.Table[n.ResearchName];
				DesText.text = L10n.Table[n.ResearchDes];
				WarningText.text = L10n.Table["ids_research_now"];
				CoinText.text = string.Empty + n.CoinCost;
				if (SaveDataManager.Instance.GetBlackSmithResearchTime () > 0) {
					CoinText.text = string.Empty + n.SpeedUpCoin;
				}
			}
			else
			{
				NameText.text = "All learned!";
				DesText.text = string.Empty;
				WarningText.text = string.Empty;
				CoinText.text = string.Empty;
			}
		}
		else if(_currentOrderType == OrderType.Shield)
		{
			// Shield uses carpenter research data.
			ResearchCarpenterInfo n = SaveDataManager.Instance.GetNextResearchCarpenter ();
			if( n != null)
			{
				//set images
				if(n.IsRecipe())
				{
					int id = DataManager.Instance.GetId<ItemInfo> (n.key);
					ItemInfo info = DataManager.Instance.GetData<ItemInfo> (id);
					IconImage.gameObject.SetActive (true);
					Sprite spt2 = Resources.Load<Sprite>("Icon/" + info.iconName);
					IconImage.sprite = spt2;
					IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(spt2.rect.width,spt2.rect.height);
				}
				else if(n.ResearchType == "building_level")
				{
					BuildingUp.SetActive (true);
				}
				else if(n.ResearchType == "order_count")
				{
					GridUp.SetActive (true);
				}
				else if(n.ResearchType == "speed_inc")
				{
					SpeedUp.SetActive (true);
				}
				NameText.text = L10n.Table[n.ResearchName];
				DesText.text = L10n.Table[n.ResearchDes];
				WarningText.text = L10n.Table["ids_research_now"];
				CoinText.text = string.Empty + n.CoinCost;
				if (SaveDataManager.Instance.GetCarpenterResearchTime () > 0) {
					CoinText.text = string.Empty + n.SpeedUpCoin;
				}
			}
			else
			{
				NameText.text = "All learned!";
				DesText.text = string.Empty;
				WarningText.text = string.Empty;
				CoinText.text = string.Empty;
			}
		}
		else if(_currentOrderType == OrderType.Cloth)
		{
			// Cloth uses tailor research data.
			ResearchTailorInfo n = SaveDataManager.Instance.GetNextResearchTailor ();
			if( n != null)
			{
				//set images
				if(n.IsRecipe())
				{
					int id = DataManager.Instance.GetId<ItemInfo> (n.key);
					ItemInfo info = DataManager.Instance.GetData<ItemInfo> (id);
					IconImage.gameObject.SetActive (true);
					Sprite spt2 = Resources.Load<Sprite>("Icon/" + info.iconName);
					IconImage.sprite = spt2;
					IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(spt2.rect.width,spt2.rect.height);
				}
				else if(n.ResearchType == "building_level")
				{
					BuildingUp.SetActive (true);
				}
				else if(n.ResearchType == "order_count")
				{
					GridUp.SetActive (true);
				}
				else if(n.ResearchType == "speed_inc")
				{
					SpeedUp.SetActive (true);
				}
				NameText.text = L10n.Table[n.ResearchName];
				DesText.text = L10n.Table[n.ResearchDes];
				WarningText.text = L10n.Table["ids_research_now"];
				CoinText.text = string.Empty + n.CoinCost;
				if (SaveDataManager.Instance.GetTailorResearchTime () > 0) {
					CoinText.text = string.Empty + n.SpeedUpCoin;
				}
			}
			else
			{
				NameText.text = "All learned!";
				DesText.text = string.Empty;
				WarningText.text = string.Empty;
				CoinText.text = string.Empty;
			}
		}
		else if(_currentOrderType == OrderType.Magic)
		{
			// Magic uses alchemy research data.
			ResearchAlchemyInfo n = SaveDataManager.Instance.GetNextResearchAlchemy ();
			if( n != null)
			{
				//set images
				if(n.IsRecipe())
				{
					int id = DataManager.Instance.GetId<ItemInfo> (n.key);
					ItemInfo info = DataManager.Instance.GetData<ItemInfo> (id);
					IconImage.gameObject.SetActive (true);
					Sprite spt2 = Resources.Load<Sprite>("Icon/" + info.iconName);
					IconImage.sprite = spt2;
					IconImage.gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(spt2.rect.width,spt2.rect.height);
				}
				else if(n.ResearchType == "building_level")
				{
					BuildingUp.SetActive (true);
				}
				else if(n.ResearchType == "order_count")
				{
					GridUp.SetActive (true);
				}
				else if(n.ResearchType == "speed_inc")
				{
					SpeedUp.SetActive (true);
				}
				NameText.text = L10n.Table[n.ResearchName];
				DesText.text = L10n.Table[n.ResearchDes];
				WarningText.text = L10n.Table["ids_research_now"];
				CoinText.text = string.Empty + n.CoinCost;
				if (SaveDataManager.Instance.GetAlchemyResearchTime () > 0) {
					CoinText.text = string.Empty + n.SpeedUpCoin;
				}
			}
			else
			{
				NameText.text = "All learned!";
				DesText.text = string.Empty;
				WarningText.text = string.Empty;
				CoinText.text = string.Empty;
			}
		}
		else if(_currentOrderType == OrderType.Home)
		{
			// Home entries have no recipe branch; besides building_level they map each storage
			// type to its resource badge.
			ResearchHomeInfo n = SaveDataManager.Instance.GetNextResearchHome ();
			if( n != null)
			{
				//set images
				if(n.ResearchType == "building_level")
				{
					BuildingUp.SetActive (true);
				}
				else if(n.ResearchType == "wood_storage")
				{
					Wood.SetActive (true);
				}
				else if(n.ResearchType == "metal_storage")
				{
					Metal.SetActive (true);
				}
				else if(n.ResearchType == "silk_storage")
				{
					Silk.SetActive (true);
				}
				else if(n.ResearchType == "food_storage")
				{
					Food.SetActive (true);
				}
				else if(n.ResearchType == "gem_storage")
				{
					Gem.SetActive (true);
				}
				NameText.text = L10n.Table[n.ResearchName];
				DesText.text = L10n.Table[n.ResearchDes];
				WarningText.text = L10n.Table["ids_research_now"];
				CoinText.text = string.Empty + n.CoinCost;
				if (SaveDataManager.Instance.GetHomeResearchTime () > 0) {
					CoinText.text = string.Empty + n.SpeedUpCoin;
				}
			}
			else
			{
				NameText.text = "All learned!";
				DesText.text = string.Empty;
				WarningText.text = string.Empty;
				CoinText.text = string.Empty;
			}
		}
	}

	/// <summary>
	/// Commits a completed research. In this class FinishBurron is turned on only by Update once
	/// research reports complete, and n is used without a null check, so this expects a current
	/// entry to exist.
	/// </summary>
	public void FinishResearch()
	{
		// The completion panel is opened before the save data changes, and is then filled from the
		// entry fetched below.
		GameObject go = UIManager.Instance.DisplayUI (UINames.UI_RESEARCH_COMPLETE_PANEL);
		UIResearchCompletePanel panel = go.GetComponent<UIResearchCompletePanel>();
		if(_currentOrderType == OrderType.BlackSmith)
		{
			// n is fetched before AddBlackSmithResearch and the same object is used afterwards for
			// the speed_inc check, regardless of what UpdatePanel shows next.
			ResearchBlackSmithInfo n = SaveDataManager.Instance.GetNextResearchBlackSmith ();
			panel.Init (n.ResearchType,n.key,n.ReseachPara);
			SaveDataManager.Instance.AddBlackSmithResearch ();
			UpgradeBurron.SetActive (true);
			FinishBurron.SetActive (false);
			UpdatePanel ();
			// Refreshes building levels in the town, since a building_level research can change
			// them.
			GameTown.Instance.UpdateBuildingLevel ();
			// Order timers are reset only for speed_inc research.
			if(n.ResearchType == "speed_inc")
			{
				SaveDataManager.Instance.ResetBlackSmithOrderTime (); 
			}
		}
		else if(_currentOrderType == OrderType.Shield)
		{
			// Shield commits carpenter research and resets carpenter order time on speed_inc.
			ResearchCarpenterInfo n = SaveDataManager.Instance.GetNextResearchCarpenter ();
			panel.Init (n.ResearchType,n.key,n.ReseachPara);
			SaveDataManager.Instance.AddCarpenterResearch ();
			UpgradeBurron.SetActive (true);
			FinishBurron.SetActive (false);
			UpdatePanel ();
			GameTown.Instance.UpdateBuildingLevel ();
			if(n.ResearchType == "speed_inc")
			{
				SaveDataManager.Instance.ResetCarpenterOrderTime (); 
			}
		}
		else if(_currentOrderType == OrderType.Cloth)
		{
			// Cloth commits tailor research and resets tailor order time on speed_inc.
			ResearchTailorInfo n = SaveDataManager.Instance.GetNextResearchTailor ();
			panel.Init (n.ResearchType,n.key,n.ReseachPara);
			SaveDataManager.Instance.AddTailorResearch ();
			UpgradeBurron.SetActive (true);
			FinishBurron.SetActive (false);
			UpdatePanel ();
			GameTown.Instance.UpdateBuildingLevel ();
			if(n.ResearchType == "speed_inc")
			{
				SaveDataManager.Instance.ResetTailorOrderTime (); 
			}
		}
		else if(_currentOrderType == OrderType.Cook)
		{
			ResearchCookInfo n = SaveDataManager.Instance.GetNextResearchCook ();
			panel.Init (n.ResearchType,n.key,n.ReseachPara);
			SaveDataManager.Instance.AddCookResearch ();
			UpgradeBurron.SetActive (true);
			FinishBurron.SetActive (false);
			UpdatePanel ();
			GameTown.Instance.UpdateBuildingLevel ();
			if(n.ResearchType == "speed_inc")
			{
				SaveDataManager.Instance.ResetCookOrderTime (); 
			}
		}
		else if(_currentOrderType == OrderType.Magic)
		{
			// Magic commits alchemy research and resets alchemy order time on speed_inc.
			ResearchAlchemyInfo n = SaveDataManager.Instance.GetNextResearchAlchemy ();
			panel.Init (n.ResearchType,n.key,n.ReseachPara);
			SaveDataManager.Instance.AddAlchemyResearch ();
			UpgradeBurron.SetActive (true);
			FinishBurron.SetActive (false);
			UpdatePanel ();
			GameTown.Instance.UpdateBuildingLevel ();
			if(n.ResearchType == "speed_inc")
			{
				SaveDataManager.Instance.ResetAlchemyOrderTime (); 
			}
		}
		else if(_currentOrderType == OrderType.Home)
		{
			// Home has no speed_inc reset, matching UpdatePanel, which shows no speed badge for
			// Home.
			ResearchHomeInfo n = SaveDataManager.Instance.GetNextResearchHome ();
			panel.Init (n.ResearchType,n.key,n.ReseachPara);
			SaveDataManager.Instance.AddHomeResearch ();
			UpgradeBurron.SetActive (true);
			FinishBurron.SetActive (false);
			UpdatePanel ();
			GameTown.Instance.UpdateBuildingLevel ();
		}
	}

	/// <summary>
	/// Confirm callback of the speed-up message box opened by OnButtonClick. It reads the price and
	/// key of the current entry, then pays and calls the Learn method with a time of 0, where a
	/// normal start passes TimeCost.
	/// </summary>
	public void DoSpeedUp()
	{
		int coin = 0;
		string key = string.Empty;
		if(_currentOrderType == OrderType.BlackSmith)
		{
			ResearchBlackSmithInfo n = SaveDataManager.Instance.GetNextResearchBlackSmith ();
			coin = n.SpeedUpCoin;
			key = n.key;
		}
		else if(_currentOrderType == OrderType.Shield)
		{
			ResearchCarpenterInfo n = SaveDataManager.Instance.GetNextResearchCarpenter ();
			coin = n.SpeedUpCoin;
			key = n.key;
		}
		else if(_currentOrderType == OrderType.Cloth)
		{
			ResearchTailorInfo n = SaveDataManager.Instance.GetNextResearchTailor ();
			coin = n.SpeedUpCoin;
			key = n.key;
		}
		else if(_currentOrderType == OrderType.Cook)
		{
			ResearchCookInfo n = SaveDataManager.Instance.GetNextResearchCook ();
			coin = n.SpeedUpCoin;
			key = n.key;
		}
		else if(_currentOrderType == OrderType.Magic)
		{
			ResearchAlchemyInfo n = SaveDataManager.Instance.GetNextResearchAlchemy ();
			coin = n.SpeedUpCoin;
			key = n.key;
		}
		else if(_currentOrderType == OrderType.Home)
		{
			ResearchHomeInfo n = SaveDataManager.Instance.GetNextResearchHome ();
			coin = n.SpeedUpCoin;
			key = n.key;
		}
		// An empty key only logs an error; execution continues to the coin check.
		if (key == string.Empty) {
			Log.Error ("Speed Up research is null!!!");
		}
		// Coins are checked again when the prompt is confirmed. If they fall short, nothing is
		// charged and the message box stays open.
		if (SaveDataManager.Instance.TotalCoins >= coin) {
			// Coins are deducted before the research call; on success the HUD is refreshed through
			// an event and the prompt is closed.
			SaveDataManager.Instance.ChangeCoins (-coin);
			if(_currentOrderType == OrderType.BlackSmith)
			{
				SaveDataManager.Instance.LearnBlackSmithResearch (key, 0);
			} else if(_currentOrderType == OrderType.Shield)
			{
				SaveDataManager.Instance.LearnCarpenterResearch (key, 0);
			} else if(_currentOrderType == OrderType.Cloth)
			{
				SaveDataManager.Instance.LearnTailorResearch (key, 0);
			} else if(_currentOrderType == OrderType.Cook)
			{
				SaveDataManager.Instance.LearnCookResearch (key, 0);
			} else if(_currentOrderType == OrderType.Magic)
			{
				SaveDataManager.Instance.LearnAlchemyResearch (key, 0);
			} else if(_currentOrderType == OrderType.Home)
			{
				SaveDataManager.Instance.LearnHomeResearch (key, 0);
			}
			GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
			UIManager.Instance.CloseUI (UINames.UI_MESSAGE_BOX);
		}
	}

	/// <summary>
	/// Cancel callback for the speed-up box, also called by Update when the research completes.
	/// </summary>
	public void CancelSpeedUp()
	{
		UIManager.Instance.CloseUI (UINames.UI_MESSAGE_BOX);
	}

	/// <summary>
	/// Handler for the single upgrade button, for the stored type. While a research runs, it opens
	/// a speed-up confirmation if TotalCoins covers SpeedUpCoin, otherwise a no-money box. When
	/// idle, it starts the next entry if one exists and is affordable. Example: 120 coins and
	/// CoinCost 100 leaves 20 coins and starts a TimeCost timer; with 80 coins the no-money box
	/// opens instead.
	/// </summary>
	public void OnButtonClick()
	{
		if (_currentOrderType == OrderType.Cook) {
			if (SaveDataManager.Instance.GetCookResearchTime () > 0) {
				//speed up
				ResearchCookInfo n = SaveDataManager.Instance.GetNextResearchCook ();
				if (SaveDataManager.Instance.TotalCoins >= n.SpeedUpCoin) {
					// The price is formatted into the localized template; DoSpeedUp runs on
					// confirm and CancelSpeedUp on cancel.
					UIManager.Instance.OpenMessageBox (L10n.Table ["ids_speedup"], string.Format(L10n.Table ["ids_speedup_upgrade"], n.SpeedUpCoin), DoSpeedUp, CancelSpeedUp);
				} else {
					// In the no-money box, confirm opens the shop and cancel closes the box.
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
				}
			} else {
				ResearchCookInfo n = SaveDataManager.Instance.GetNextResearchCook ();
				// A null entry means all research is learned, and the click does nothing.
				if (n != null) {
					if (SaveDataManager.Instance.TotalCoins >= n.CoinCost) {
						SaveDataManager.Instance.ChangeCoins (-n.CoinCost);
						// Starting research records the entry with its full TimeCost, which Update
						// then counts down.
						SaveDataManager.Instance.LearnCookResearch (n.key, n.TimeCost);
						GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
						// Only the cost text is switched to the speed-up price here; UpdatePanel
						// is not rerun.
						CoinText.text = string.Empty + n.SpeedUpCoin;
					} else {
						UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
					}
				}
			}
		} else if(_currentOrderType == OrderType.BlackSmith)
		{
			// Blacksmith follows the same two-way flow, using its own timer, entry and Learn call.
			if (SaveDataManager.Instance.GetBlackSmithResearchTime () > 0) {
				//speed up
				ResearchBlackSmithInfo n = SaveDataManager.Instance.GetNextResearchBlackSmith ();
				if (SaveDataManager.Instance.TotalCoins >= n.SpeedUpCoin) {
					UIManager.Instance.OpenMessageBox (L10n.Table ["ids_speedup"], string.Format(L10n.Table ["ids_speedup_upgrade"], n.SpeedUpCoin), DoSpeedUp, CancelSpeedUp);
				} else {
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
				}
			} else {
				ResearchBlackSmithInfo n = SaveDataManager.Instance.GetNextResearchBlackSmith ();
				if (n != null) {
					if (SaveDataManager.Instance.TotalCoins >= n.CoinCost) {
						SaveDataManager.Instance.ChangeCoins (-n.CoinCost);
						SaveDataManager.Instance.LearnBlackSmithResearch (n.key, n.TimeCost);
						GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
						CoinText.text = string.Empty + n.SpeedUpCoin;
					} else {
						UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
					}
				}
			}
		}
		else if(_currentOrderType == OrderType.Shield)
		{
			// Shield runs the flow on carpenter data.
			if (SaveDataManager.Instance.GetCarpenterResearchTime () > 0) {
				//speed up
				ResearchCarpenterInfo n = SaveDataManager.Instance.GetNextResearchCarpenter ();
				if (SaveDataManager.Instance.TotalCoins >= n.SpeedUpCoin) {
					UIManager.Instance.OpenMessageBox (L10n.Table ["ids_speedup"], string.Format(L10n.Table ["ids_speedup_upgrade"], n.SpeedUpCoin), DoSpeedUp, CancelSpeedUp);
				} else {
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
				}
			} else {
				ResearchCarpenterInfo n = SaveDataManager.Instance.GetNextResearchCarpenter ();
				if (n != null) {
					if (SaveDataManager.Instance.TotalCoins >= n.CoinCost) {
						SaveDataManager.Instance.ChangeCoins (-n.CoinCost);
						SaveDataManager.Instance.LearnCarpenterResearch (n.key, n.TimeCost);
						GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
						CoinText.text = string.Empty + n.SpeedUpCoin;
					}
					else {
						UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
					}
				}
			}
		}
		else if(_currentOrderType == OrderType.Cloth)
		{
			// Cloth runs the flow on tailor data.
			if (SaveDataManager.Instance.GetTailorResearchTime () > 0) {
				//speed up
				ResearchTailorInfo n = SaveDataManager.Instance.GetNextResearchTailor ();
				if (SaveDataManager.Instance.TotalCoins >= n.SpeedUpCoin) {
					UIManager.Instance.OpenMessageBox (L10n.Table ["ids_speedup"], string.Format(L10n.Table ["ids_speedup_upgrade"], n.SpeedUpCoin), DoSpeedUp, CancelSpeedUp);
				} else {
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
				}
			} else {
				ResearchTailorInfo n = SaveDataManager.Instance.GetNextResearchTailor ();
				if (n != null) {
					if (SaveDataManager.Instance.TotalCoins >= n.CoinCost) {
						SaveDataManager.Instance.ChangeCoins (-n.CoinCost);
						SaveDataManager.Instance.LearnTailorResearch (n.key, n.TimeCost);
						GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
						CoinText.text = string.Empty + n.SpeedUpCoin;
					} else {
						UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
					}
				}
			}
		}
		else if(_currentOrderType == OrderType.Magic)
		{
			// Magic runs the flow on alchemy data.
			if (SaveDataManager.Instance.GetAlchemyResearchTime () > 0) {
				//speed up
				ResearchAlchemyInfo n = SaveDataManager.Instance.GetNextResearchAlchemy ();
				if (SaveDataManager.Instance.TotalCoins >= n.SpeedUpCoin) {
					UIManager.Instance.OpenMessageBox (L10n.Table ["ids_speedup"], string.Format(L10n.Table ["ids_speedup_upgrade"], n.SpeedUpCoin), DoSpeedUp, CancelSpeedUp);
				} else {
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
				}
			} else {
				ResearchAlchemyInfo n = SaveDataManager.Instance.GetNextResearchAlchemy ();
				if (n != null) {
					if (SaveDataManager.Instance.TotalCoins >= n.CoinCost) {
						SaveDataManager.Instance.ChangeCoins (-n.CoinCost);
						SaveDataManager.Instance.LearnAlchemyResearch (n.key, n.TimeCost);
						GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
						CoinText.text = string.Empty + n.SpeedUpCoin;
					} else {
						UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
					}
				}
			}
		}
		else if(_currentOrderType == OrderType.Home)
		{
			// Home runs the flow on home research data.
			if (SaveDataManager.Instance.GetHomeResearchTime () > 0) {
				//speed up
				ResearchHomeInfo n = SaveDataManager.Instance.GetNextResearchHome ();
				if (SaveDataManager.Instance.TotalCoins >= n.SpeedUpCoin) {
					UIManager.Instance.OpenMessageBox (L10n.Table ["ids_speedup"], string.Format(L10n.Table ["ids_speedup_upgrade"], n.SpeedUpCoin), DoSpeedUp, CancelSpeedUp);
				} else {
					UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
				}
			} else {
				ResearchHomeInfo n = SaveDataManager.Instance.GetNextResearchHome ();
				if (n != null) {
					if (SaveDataManager.Instance.TotalCoins >= n.CoinCost) {
						SaveDataManager.Instance.ChangeCoins (-n.CoinCost);
						SaveDataManager.Instance.LearnHomeResearch (n.key, n.TimeCost);
						GameEventDispatcher.Instance.Call (EventNames.UpdateTownHud, new EventArgs ());
						CoinText.text = string.Empty + n.SpeedUpCoin;
					} else {
						UIManager.Instance.OpenMessageBox (string.Empty, L10n.Table ["ids_error_no_money"], UIManager.Instance.OpenShopPanel, UIManager.Instance.CloseMessageBox);
					}
				}
			}
		}
	}

	/// <summary>
	/// Button-facing wrapper around UIPanel.Close.
	/// </summary>
	public void ClosePanel()
	{
		Close ();
	}
}
