/*
 * Keeps the player's active combat buffs and debuffs in one list on a scene-wide singleton.
 * AddBuff and AddSavedBuff build CombatBuff entries from CombatBuffInfo data, and the getters and
 * Check methods read those entries back as stat modifiers or per-move HP and EP changes.
 * MinusStack and MinusMoveStack count down two separate groups of buffs, and the Remove methods
 * drop buffs by group. Each removal plays an effect and a sound and refreshes the player HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

public class CombatBuffManager : MonoBehaviour {
	
	/// <summary>
	/// The registered instance; Instance returns it, so it stays null until some Awake has run.
	/// </summary>
	private static CombatBuffManager __inst;
	
	private List<CombatBuff> _combatBuffList = new List<CombatBuff> ();

	void Awake()
	{
		// A second manager only logs an error and is left unregistered, so Instance keeps pointing
		// at the first one.
		if(__inst != null)
		{
			Log.Error("Instance of {0} has already exists in scene.({1})", this.GetType().ToString(), __inst.gameObject.name);
			
			return;
		}
		
		__inst = this;
	}
	
	void OnDestroy()
	{
		// Clears the static only when this object is the registered one, so destroying the
		// unregistered duplicate leaves Instance intact.
		if(__inst == this)
		{
			__inst = null;
		}
	}
	
	public static CombatBuffManager Instance{
		get{
			return __inst;
		}
	}

	public void Init(){
		_combatBuffList.Clear ();
	}

	/// <summary>
	/// True when at least one buff has an icon other than string.Empty; GetDebuffIcon collects the
	/// same icons in list order.
	/// </summary>
	public bool HaveShowIcon(){
		for (int i = 0; i < _combatBuffList.Count; i ++) {
			if(_combatBuffList[i].icon != string.Empty){
				return true;
			}
		}
		return false;
	}
	
	public List<string> GetDebuffIcon(){
		List<string> icon = new List<string>();
		for (int i = 0; i < _combatBuffList.Count; i ++) {
			if(_combatBuffList[i].icon != string.Empty){
				icon.Add(_combatBuffList[i].icon);
			}
		}
		return icon;
	}

	/// <summary>
	/// Rebuilds a buff with a given remaining stack and adds it without the priority check, sound,
	/// effect or HUD update that AddBuff performs.
	/// </summary>
	public void AddSavedBuff(CombatBuffInfo cbi, int remainStack, float buffPara){
		Log.Debug("Try add Saved Buff: " + cbi.key);
		CombatBuff buff = new CombatBuff ();
		buff.key = cbi.key;
		buff.priority = cbi.priority;
		buff.icon = cbi.icon;
		buff.remainStack = remainStack;
		// For EleDefBuff, actionPara.key holds a type string that GetEleDefBuff matches later, so
		// buffPara is not parsed. Otherwise the key is parsed as a float with the invariant
		// culture, so it uses '.' as the decimal point.
		if(cbi.action == "EleDefBuff"){
			buff.buffActionPara = cbi.actionPara.key;
		}else{
			buff.buffPara = float.Parse(cbi.actionPara.key, CultureInfo.InvariantCulture);
		}
		// int.Parse throws FormatException if the value is not an integer.
		buff.buffPara2 = int.Parse (cbi.actionPara.val);
		buff.buffType = cbi.action;
		buff.buffGroup = cbi.buffGroup;
		buff.counterBuff = cbi.counterBuff;
		_combatBuffList.Add (buff);
		
		// These types keep the flat amount AddBuff already computed, so the passed buffPara is
		// stored instead of the parsed ratio.
		if(buff.buffType == "DmgByAtk" || buff.buffType == "HpChgOnMove" || buff.buffType == "EpChgOnMove"){
			buff.buffPara = buffPara;
		}
	}

	public void AddBuff(CombatBuffInfo cbi, int EnemyAtk = 0){
		Log.Debug ("Try add Buff: " + cbi.key);
		GameSoundManager.Instance.PlayEffectSound (cbi.BuffSFX);
		EffectManager.Instance.PlayEffect (cbi.BuffEffect, LevelManager.Instance.GetPlayer ().GetActorPos ());
		CombatBuff buff = new CombatBuff ();
		buff.key = cbi.key;
		buff.priority = cbi.priority;
		buff.icon = cbi.icon;
		buff.remainStack = cbi.maxStack;
		if(cbi.action == "EleDefBuff"){
			buff.buffActionPara = cbi.actionPara.key;
		}else{
			buff.buffPara = float.Parse(cbi.actionPara.key, CultureInfo.InvariantCulture);
		}
		buff.buffPara2 = int.Parse (cbi.actionPara.val);
		buff.buffType = cbi.action;
		buff.buffGroup = cbi.buffGroup;
		buff.counterBuff = cbi.counterBuff;

		// At most one buff per buffType is kept here. A new buff replaces the old one when its
		// priority is equal or higher, which also resets remainStack to maxStack. A lower-priority
		// buff is discarded, although its sound and effect have already played.
		CombatBuff oldBuff = GetCombatBuff(buff.buffType);
		bool haveChange = false;
		if(oldBuff == null)
		{
			haveChange = true;
		}else if(buff.priority >= oldBuff.priority)
		{
			haveChange = true;
			_combatBuffList.Remove(oldBuff);
		}
		if(haveChange){
			_combatBuffList.Add(buff);
			if(buff.buffType == "HpBuff"){
				if(buff.buffPara > 0 ||  buff.buffPara2 > 0){
					// Applies the gain once. For example, buffPara 0.1, current HP 200 and
					// buffPara2 5 give (int)20 + 5 = 25 HP.
					int value = (int)(buff.buffPara * LevelManager.Instance.GetPlayer ().ActorHP) + buff.buffPara2;
					LevelManager.Instance.GetPlayer ().ChangeHP (value);
				}else{
					LevelManager.Instance.GetPlayer ().ChangeHP (0);
				}
			}else if(buff.buffType == "DmgByAtk"){
				// Turns the ratio into a flat amount that CheckDmgByAtk applies later. For
				// example, 0.5 × EnemyAtk 30 + 2 gives 17.
				int value = (int)(buff.buffPara * EnemyAtk) + buff.buffPara2;
				buff.buffPara = value;
			}else if (buff.buffType == "HpChgOnMove"){
				int value = (int)(buff.buffPara * LevelManager.Instance.GetPlayer ().ActorMaxHp) + buff.buffPara2;
				buff.buffPara = value;
			}else if (buff.buffType == "EpChgOnMove"){
				int value = (int)(buff.buffPara * LevelManager.Instance.GetPlayer ().ActorMaxEp) + buff.buffPara2;
				buff.buffPara = value;
			}

			EffectManager.Instance.PlayAddDebuff (buff.icon, L10n.Table [cbi.Name]);

			GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());

		}
		
	}

	public void RemoveRandomBuff(string[] name){
		// Starts at a random position in name and wraps around with the modulo. With 3 names and
		// index 2, the order is name[2], name[0], name[1]. Only the first matching buff is
		// removed.
		int index = Random.Range (0, name.Length);
		for(int j = 0; j < name.Length; j++){
			for(int i = 0; i < _combatBuffList.Count; i ++){
				if(_combatBuffList[i].buffGroup == name[(j+index) % name.Length]){
					_combatBuffList[i].remainStack = 0;
					Log.Debug("Delete buff: " + _combatBuffList[i].buffGroup);
					_combatBuffList.RemoveAt(i);
					EffectManager.Instance.PlayEffect ("Effect_Upgrade", LevelManager.Instance.GetPlayer ().GetActorPos ());
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
					GameSoundManager.Instance.PlayEffectSound("removebuff");
					return;
				}
			}
		}
	}

	/// <summary>
	/// Removes every buff whose group is in name, and plays the removal feedback once per removed
	/// buff.
	/// </summary>
	public void RemoveBuff(string[] name){
		for (int j = 0; j < name.Length; j++) {
			for (int i = 0; i < _combatBuffList.Count; i++) {
				if (_combatBuffList [i].buffGroup == name [j]) {
					_combatBuffList [i].remainStack = 0;
					Log.Debug ("Delete buff: " + _combatBuffList [i].buffType);
					_combatBuffList.RemoveAt (i);
					// Steps back so the element shifted into slot i is not skipped.
					i--;
					EffectManager.Instance.PlayEffect ("Effect_Upgrade", LevelManager.Instance.GetPlayer ().GetActorPos ());
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
					GameSoundManager.Instance.PlayEffectSound("removebuff");
				}
			}
		}
	}

	/// <summary>
	/// Counts down every buff except the per-move types, which only MinusMoveStack decrements.
	/// </summary>
	public void MinusStack(){
		for (int i = 0; i < _combatBuffList.Count; i ++) {
			if(_combatBuffList[i].buffType != "EpChgOnMove" && _combatBuffList[i].buffType != "HpChgOnMove"){
				_combatBuffList[i].remainStack --;
				Log.Debug(string.Empty + _combatBuffList[i].buffType + "  stack left: " + _combatBuffList[i].remainStack);
				if(_combatBuffList[i].remainStack <= 0){
					Log.Debug("Delete buff: " + _combatBuffList[i].buffType);
					_combatBuffList.RemoveAt(i);
					i--;
					// After a buff expires, current HP is clamped to GetMaxHp.
					if(LevelManager.Instance.GetPlayer ().ActorHP > LevelManager.Instance.GetPlayer ().GetMaxHp ()){
						LevelManager.Instance.GetPlayer ().ActorHP = LevelManager.Instance.GetPlayer ().GetMaxHp ();
					}
					EffectManager.Instance.PlayEffect ("Effect_Upgrade", LevelManager.Instance.GetPlayer ().GetActorPos ());
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
					GameSoundManager.Instance.PlayEffectSound("removebuff");
				}
			}
		}
	}

	public void MinusMoveStack(){
		for (int i = 0; i < _combatBuffList.Count; i ++) {
			if(_combatBuffList[i].buffType == "EpChgOnMove" || _combatBuffList[i].buffType == "HpChgOnMove"){
				_combatBuffList[i].remainStack --;
				Log.Debug(string.Empty + _combatBuffList[i].buffType + "  stack left: " + _combatBuffList[i].remainStack);
				if(_combatBuffList[i].remainStack <= 0){
					Log.Debug("Delete buff: " + _combatBuffList[i].buffType);
					_combatBuffList.RemoveAt(i);
					i--;
					EffectManager.Instance.PlayEffect ("Effect_Upgrade", LevelManager.Instance.GetPlayer ().GetActorPos ());
					GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
					GameSoundManager.Instance.PlayEffectSound("removebuff");
				}
			}
		}
	}

	/// <summary>
	/// Returns the first buff of the given type, or null when there is none.
	/// </summary>
	public CombatBuff GetCombatBuff(string type){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == type){
				return _combatBuffList[i];
			}
		}
		return null;
	}

	public float GetHpBuff(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "HpBuff"){
				return _combatBuffList[i].buffPara;
			}
		}
		return 0;
	}

	public float GetAtkBuff(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "AtkBuff"){
				return _combatBuffList[i].buffPara;
			}
		}
		return 0;
	}

	public float GetDefBuff(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "DefBuff"){
				return _combatBuffList[i].buffPara;
			}
		}
		return 0;
	}
	
	public float GetDmgByAtk(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "DmgByAtk"){
				return _combatBuffList[i].buffPara;
			}
		}
		return 0;
	}

	/// <summary>
	/// The Mod getters return the integer buffPara2, while the Get...Buff getters return the float
	/// buffPara of the same entry.
	/// </summary>
	public int GetAtkMod(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "AtkBuff"){
				return _combatBuffList[i].buffPara2;
			}
		}
		return 0;
	}
	
	public int GetDefMod(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "DefBuff"){
				return _combatBuffList[i].buffPara2;
			}
		}
		return 0;
	}
	
	public int GetHpMod(){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "HpBuff"){
				return _combatBuffList[i].buffPara2;
			}
		}
		return 0;
	}

	public void CheckDmgByAtk(){
		float poisonDmg = GetDmgByAtk ();
		if(poisonDmg != 0){
			LevelManager.Instance.GetPlayer ().PlayerPoision ((int)poisonDmg);
		}
	}

	/// <summary>
	/// Matches both the buff type and the type string stored from actionPara.key, and returns 0
	/// when nothing matches.
	/// </summary>
	public int GetEleDefBuff(string type){
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "EleDefBuff" && type == _combatBuffList[i].buffActionPara){
				return _combatBuffList[i].buffPara2;
			}
		}
		return 0;
	}

	public void CheckEpChgOnMove(){
		int ep = 0;
		// The loop does not break, so if several entries share this type, the last one's amount is
		// applied.
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "EpChgOnMove"){
				ep = (int)_combatBuffList[i].buffPara;
			}
		}
		if(ep != 0){
			LevelManager.Instance.GetPlayer ().PlayerEpChgBuff (ep);
		}
	}

	public void CheckHpChgOnMove(){
		int hp = 0;
		for(int i = 0; i < _combatBuffList.Count; i ++){
			if(_combatBuffList[i].buffType == "HpChgOnMove"){
				hp = (int)_combatBuffList[i].buffPara;
			}
		}
		if(hp != 0){
			LevelManager.Instance.GetPlayer ().PlayerHpChgBuff (hp);
		}
	}
	
	/// <summary>
	/// Returns the manager's own list rather than a copy, so changes made by the caller alter the
	/// active buffs.
	/// </summary>
	public List<CombatBuff> GetCombatBuffList(){
		return _combatBuffList;
	}
	
}
