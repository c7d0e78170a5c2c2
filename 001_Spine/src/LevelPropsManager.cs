/*
 * Keeps the player's item bag for the current level as a list of ProductItem entries, one per item
 * name, each holding counts by star. Bag space is counted in slots: each entry takes its count
 * divided by the item's maxStack, rounded up, and adding is refused when the total would go over
 * GamePackageCapacity. Using an item consumes one and runs the effect named in its item data,
 * choosing a star-specific action when one is set. Every change raises UpdatePropPanel so the prop
 * panel can redraw.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class LevelPropsManager : MonoBehaviour {

	private static LevelPropsManager __inst;
	
	/// <summary>
	/// An entry stays only while it holds at least one item; DelProp, UseProp and DoUseAction each
	/// drop an entry whose count reaches 0.
	/// </summary>
	private List<ProductItem> _levelPropList = new List<ProductItem>();

	//--------------------------------------------------------------------------
	#region MonoBehaviour
	//--------------------------------------------------------------------------
	
	private void Awake()
	{
		// A second instance only logs an error and is not destroyed; Instance keeps pointing at
		// the first.
		if(__inst != null) {
			Log.Error("Instance of {0} has already exists in scene.({1})", GetType().ToString(), __inst.gameObject.name);
		} else {
			__inst = this;
		}
	}
	
	private void OnDestroy()
	{
		if(__inst == this) {
			__inst = null;
		}
	}
	
	public static LevelPropsManager Instance
	{
		get { return __inst; }
	}
	#endregion

	public void Init()
	{
		// Empties the bag for a new level and tells both the prop and the equip panels to redraw.
		_levelPropList.Clear();
		GameEventDispatcher.Instance.Call(EventNames.UpdatePropPanel, new EventArgs());
		GameEventDispatcher.Instance.Call(EventNames.UpdatEquipPanel, new EventArgs());
	}
	//-------------------------Prop-------------------------
	#region Prop

	public bool IsPropsPackageFull(string addType, int addNum = 1)
	{
		// Counts slots as if addNum were already in the bag. Ceiling division per entry: 7 items
		// with maxStack 3 give (7 + 2) / 3 = 3 slots, and adding 2 to that entry makes 9, still 3
		// slots.
		int propsNum = 0;
		bool haveSameType = false;
		for(int i = 0; i < _levelPropList.Count; i++){
			int itemNum = _levelPropList [i].ItemCount ();
			if(_levelPropList[i].name == addType){
				itemNum += addNum;
				haveSameType = true;
			}
			int itemId = DataManager.Instance.GetId<ItemInfo> (_levelPropList [i].name);
			ItemInfo item = DataManager.Instance.GetData<ItemInfo> (itemId);
			int currNum = (itemNum + item.maxStack - 1) / item.maxStack;
			propsNum += currNum;
		}
		// A new item type takes the slots its amount needs: adding 10 of a new type with
		// maxStack 3 takes 4.
		if (!haveSameType) {
			ItemInfo addItem = DataManager.Instance.GetData<ItemInfo> (DataManager.Instance.GetId<ItemInfo> (addType));
			propsNum += (addNum + addItem.maxStack - 1) / addItem.maxStack;
		}
		// Full means strictly over capacity, so filling the bag exactly is allowed.
		if(propsNum > SaveDataManager.Instance.GamePackageCapacity){
			return true;
		}
		return false;
	}

	public int GetPackageOccupy()
	{
		int propsNum = 0;
		for(int i = 0; i < _levelPropList.Count; i++){
			int itemNum = _levelPropList [i].ItemCount ();
			int itemId = DataManager.Instance.GetId<ItemInfo> (_levelPropList [i].name);
			ItemInfo item = DataManager.Instance.GetData<ItemInfo> (itemId);
			int currNum = (itemNum + item.maxStack - 1) / item.maxStack;
			propsNum += currNum;
		}
		return propsNum;
	}

	public bool AddProp(string type, int num = 1, int star = -1, bool playEffect = true)
	{
		if(IsPropsPackageFull(type, num)){
			Log.Debug ("Prop package is FULL!");
			return false;
		}

		// A negative star means the caller gave none, so the star saved for this recipe's research
		// is used.
		if(star < 0){
			star = SaveDataManager.Instance.GetResearchRecipeStar(type);
		}
		// An existing entry of the same name takes the items at that star; otherwise a new entry
		// is created, which keeps one entry per name.
		bool haveSameType = false;
		for(int i=0; i<_levelPropList.Count; i++){
			if(_levelPropList[i].name == type){
				haveSameType = true;
				_levelPropList[i].AddItem(star, num);
				Log.Debug("Add Prop: " + type + "  star: " + star + "  num:" + num);
			}
		}
		if(!haveSameType){
			_levelPropList.Add (new ProductItem(type, star, num));
			Log.Debug("Create Prop: " + type + "  star: " + star + "  num:" + num);
		}
		if(playEffect)
			EffectManager.Instance.PlayAddItem (type, num);
		GameEventDispatcher.Instance.Call(EventNames.UpdatePropPanel, new EventArgs());
		return true;
	}

	//random del prop
	public void DelProp(int num)
	{
		// Removes num single items, each from a randomly chosen entry, so a name holding 1 item is
		// as likely to be hit as one holding 20. An emptied entry is removed at once so a later
		// pick cannot land on it, and the loop stops early once the bag is empty.
		if (_levelPropList.Count <= 0)
			return;

		for(int i=0; i<num; i++){
			if (_levelPropList.Count <= 0)
				break;
			int index = Random.Range (0, _levelPropList.Count);
			_levelPropList[index].DelItem(1);
			if(_levelPropList[index].ItemCount () <= 0)
				_levelPropList.RemoveAt(index);
		}
		GameEventDispatcher.Instance.Call(EventNames.UpdatePropPanel, new EventArgs());
	}

	public void UseProp(string type, int num = 1, int star = -1)
	{
		// A star of 0 or more removes from that star only; a negative star removes num items
		// whatever their star. Only the first entry with the name is touched, and an unknown name
		// only logs an error.
		Log.Debug("Use Prop: " + type + " " + num);
		for(int i=0; i<_levelPropList.Count; i++){
			if(_levelPropList[i].name == type){
				if(star >= 0){
					_levelPropList[i].DelItem(star, num); 
				}else{
					_levelPropList[i].DelItem(num); 
				}
				// The emptied entry is removed before the panel event, so listeners never see a
				// zero-count entry. The return comes after the removal, so the shifted index is
				// never read again.
				if(_levelPropList[i].ItemCount () <= 0)
					_levelPropList.RemoveAt(i);
				GameEventDispatcher.Instance.Call(EventNames.UpdatePropPanel, new EventArgs());
				return;
			}
		}
		Log.Error("Can not find prop: " + type);
	}

	public bool HaveUseAction(string name)
	{
		// True only when the player holds the item and its data names a use action.
		if(GetPropItem(name) != null){
			int id = DataManager.Instance.GetId<ItemInfo>(name);
			ItemInfo item = DataManager.Instance.GetData<ItemInfo>(id);
			if(item.useAction != string.Empty){
				return true;
			}
		}
		return false;
	}

	public ProductItem GetPropItem(string name)
	{
		for(int i=0; i<_levelPropList.Count; i++){
			if(_levelPropList[i].name == name){
				return _levelPropList[i];
			}
		}
		return null;
	}

	public void DoUseAction(string name, int star = 0)
	{
		Log.Debug("Do Use Action: " + name + "   Level: " + star);
		// One item of the given star is consumed, and its entry dropped if emptied, before the
		// action runs; the item data is still found by name afterwards.
		for(int i=0; i<_levelPropList.Count; i++){
			if(_levelPropList[i].name == name){
				_levelPropList [i].DelItem(star, 1);
				if(_levelPropList[i].ItemCount () <= 0)
					_levelPropList.RemoveAt(i);

				int id = DataManager.Instance.GetId<ItemInfo>(name);
				ItemInfo item = DataManager.Instance.GetData<ItemInfo>(id);
				
				string action = item.useAction;
				string para = item.actionPara;
				// Stars 1 to 3 pick that level's action and parameter when they are set;
				// otherwise, as with star 0 or an empty level action, the base useAction and
				// actionPara apply. Example: star 2 with an empty Lv2UseAction runs useAction.
				if(star == 1 && item.Lv1UseAction != string.Empty){
					action = item.Lv1UseAction;
					para = item.Lv1ActionPara;
				}else if(star == 2 && item.Lv2UseAction != string.Empty){
					action = item.Lv2UseAction;
					para = item.Lv2ActionPara;
				}else if(star == 3 && item.Lv3UseAction != string.Empty){
					action = item.Lv3UseAction;
					para = item.Lv3ActionPara;
				}
				if(action == "EquipItem"){
					LevelEquipManager.Instance.EquipOn(para);
				}else if(action == "AtkInc"){
					// Range actions read para as "min,max"; the int overload of Random.Range
					// excludes max, so "2,5" adds 2, 3 or 4.
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int small = int.Parse(parts[0]);
					int big = int.Parse(parts[1]);
					int value = Random.Range(small, big);
					LevelManager.Instance.GetPlayer().ActorAttack += value;
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
				}else if(action == "DefInc"){
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int small = int.Parse(parts[0]);
					int big = int.Parse(parts[1]);
					int value = Random.Range(small, big);
					LevelManager.Instance.GetPlayer().ActorDefense += value;
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
				}else if(action == "HpInc"){
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int small = int.Parse(parts[0]);
					int big = int.Parse(parts[1]);
					int value = Random.Range(small, big);
					LevelManager.Instance.GetPlayer().ActorMaxHp += value;
					LevelManager.Instance.GetPlayer().ActorHP += value;
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
				}else if(action == "HpChange"){
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int small = int.Parse(parts[0]);
					int big = int.Parse(parts[1]);
					int value = Random.Range(small, big);
					LevelManager.Instance.GetPlayer().ChangeHP(value);
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
				}else if(action == "EpChange"){
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int small = int.Parse(parts[0]);
					int big = int.Parse(parts[1]);
					int value = Random.Range(small, big);
					LevelManager.Instance.GetPlayer().ChangeEP(value);
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
				}else if(action == "AddBuff"){
					int buffId = DataManager.Instance.GetId<CombatBuffInfo>(para);
					CombatBuffInfo buff = DataManager.Instance.GetData<CombatBuffInfo>(buffId);
					CombatBuffManager.Instance.AddBuff(buff, 0);
				}else if(action == "ElementalAtk"){
					// Here para is "element,value": the first part names the element and the
					// second is parsed as the amount.
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int value = int.Parse(parts[1]);
					LevelManager.Instance.ElementalAtkReady(parts[0], value, false, 0, 0f, 0);
				}else if(action == "RemoveBuffGroup"){
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					CombatBuffManager.Instance.RemoveBuff(parts);
				}else if(action == "HpAddPer"){
					// para is a fraction of max HP and the result is truncated: 0.25 with max HP
					// 250 heals 62.
					float hpRadio = float.Parse(para, CultureInfo.InvariantCulture);
					int value = (int)(LevelManager.Instance.GetPlayer().GetMaxHp() * hpRadio);
					LevelManager.Instance.GetPlayer().ChangeHP(value);
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
				}else if(action == "CoinChange"){
					string[] parts = para.Split(new char[]{','}, System.StringSplitOptions.RemoveEmptyEntries);
					int small = int.Parse(parts[0]);
					int big = int.Parse(parts[1]);
					int value = Random.Range(small, big);
					LevelManager.Instance.AddLevelCoin(value);
				}else{
					// An unknown action still costs the item and still refreshes the panel.
					Log.Error("Can not find action: " + action);
				}
				GameEventDispatcher.Instance.Call(EventNames.UpdatePropPanel, new EventArgs());
				return;
			}
		}
		Log.Error("Can not find prop: " + name);
	}

	public bool HaveEnoughProp(string type, int count)
	{
		ProductItem item = GetPropItem(type);
		if(item != null){
			return item.ItemCount () >= count;
		}
		return false;
	}

	public int GetPropCount(string name)
	{
		ProductItem item = GetPropItem(name);
		if(item != null){
			return item.ItemCount ();
		}
		return 0;
	}

	public List<ProductItem> GetPropList()
	{
		// Returns the live list itself, so a caller's changes alter the bag directly and raise no
		// panel event.
		return _levelPropList;
	}
		
	#endregion
}
