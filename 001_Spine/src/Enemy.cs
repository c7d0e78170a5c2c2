/*
 * An enemy on the map grid, built from configuration data, that reacts to the hero's hits, attacks
 * back, and settles its death effects. Init must run before SetData, because SetData refreshes the
 * health bar that Init creates. Each reaction is driven by a StrStrPair: its key picks the effect
 * through the Is* string checks, and its val is the multiplier or id. PlayHitAnimation in
 * GameActor calls BeHit, then AttackPlayer, and on death OnDead. The base class then handles loot
 * and coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using System.Globalization;

public class Enemy : GameActor
{
	/// <summary>
	/// Base level used with EnemyManager's ChangeLevel to rescale stats as floors pass.
	/// </summary>
	private int _enemyLevel;
	private string RoundStart;
	private StrStrPair _onAttack1;
	private StrStrPair _onAttack2;
	private StrStrPair _beHit;
	private StrStrPair _onDead;
	private float _hpMod;
	private float _atkMod;
	private EnemyBar _enemyBar;

	/// <summary>
	/// Keeps the Berserk attack boost from applying more than once.
	/// </summary>
	private bool _haveBerserk;

	private void Start()
	{
		// Queues the idle loop to begin after the current animation. This needs actorAnimation,
		// which Init sets.
		SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
		actorAnimation.state.Event += HandleEvent;
	}

	override public void Init()
	{
		base.Init();
		// Loads the health and attack bar prefab from the shared bundle and parents it to this
		// enemy. The plain HpText child is hidden because the bar replaces it.
		var obj = GameManager.myLoadedAssetBundle.LoadAsset<GameObject>("EnemyBar");
		var instantiateObj = Instantiate(obj);
		_enemyBar = instantiateObj.GetComponent<EnemyBar>();
		_enemyBar.gameObject.transform.SetParent(transform);
		transform.Find("HpText").gameObject.SetActive(false);
	}

	public void SetData(int lv, EnemyInfo ei)
	{
		_enemyLevel			= lv;
		id					= ei.name;
		ActorBornSound	    = ei.BornSound;
		ActorInteractSound	= ei.AtkSound;
		ActorDeadSound	    = ei.DeathSound;
		ActorName			= ei.NameIds;
		ActorDes			= ei.DesIds;
		_hpMod		        = ei.GetMonsterInfo().hpMod;
		_atkMod		        = ei.GetMonsterInfo().atkMod;
		// Stats are the level's base value times the monster's modifier, truncated. For example, a
		// base HP of 100 and an hpMod of 1.5 give 150.
		ActorHP 			= (int)(EnemyManager.Instance.GetEnemyHp(lv) * _hpMod);
		ActorAttack 		= (int)(EnemyManager.Instance.GetEnemyAtk(lv) * _atkMod);
		ActorDefense 		= 0;
		ActorMaxHp 			= ActorHP;
		RoundStart			= ei.GetMonsterInfo().roundStart;
		_onAttack1			= ei.GetMonsterInfo().onAttack;
		_onAttack2			= ei.GetMonsterInfo().onAttack2;
		_beHit				= ei.GetMonsterInfo().beHit;
		_onDead				= ei.GetMonsterInfo().onDead;
		ActorPhyRes			= ei.GetMonsterInfo().phyRes;
		ActorWindRes		= ei.GetMonsterInfo().windRes;
		ActorEarthRes		= ei.GetMonsterInfo().earthRes;
		ActorWaterRes		= ei.GetMonsterInfo().waterRes;
		ActorFireRes		= ei.GetMonsterInfo().fireRes;
		elementType			= GetElementType(ei.GetMonsterInfo().elementType);
		// LootItemRate is a fraction that becomes a percentage, so 0.5 becomes 50. PlayDeath
		// compares it against Random.Range(0,100).
		dropPercent 		= (int)(100 * ei.LootItemRate);
		dropCoins 			= ei.LootCoins;
		UpdateHpText();
		UpdateAtkText();
	}

	// 設定經過層數後的怪物ATK
	public void SetEnemyAttack()
	{
		// Attack is always recomputed from the base level plus the floor offset, so repeated calls
		// do not stack.
		ActorAttack = (int)(EnemyManager.Instance.GetEnemyAtk(_enemyLevel + EnemyManager.Instance.ChangeLevel) * _atkMod);
	}

	// 設定經過層數後的怪物HP
	public void SetEnemyHp()
	{
		// Only an unhurt enemy is rescaled. A wounded one keeps its current HP and maximum.
		if(ActorHP == ActorMaxHp)
		{
			ActorHP = (int)(EnemyManager.Instance.GetEnemyHp(_enemyLevel + EnemyManager.Instance.ChangeLevel) * _hpMod);
			ActorMaxHp = ActorHP;
			UpdateHpText();
		}
	}

	//被擊中
	public override void BeHit()
	{
		// The beHit key selects exactly one reaction. Any other key does nothing.
		if(IsSunderArmor(_beHit.key)){
			LevelEquipManager.Instance.ReduceDurability();

		}else if(IsBerserk(_beHit.key)){
			if(_haveBerserk == false){
				// Multiplies attack by val only on the first Berserk hit. Later hits just refresh
				// the text.
				ActorAttack = (int)(ActorAttack * float.Parse(_beHit.val, CultureInfo.InvariantCulture));
			}
			_haveBerserk = true;
			UpdateAtkText();

		}else if(IsDmgByAtk(_beHit.key)){
			StartCoroutine(LevelManager.Instance.GetPlayer().EnemyBeHitPlayer((int)(ActorAttack * float.Parse(_beHit.val, CultureInfo.InvariantCulture))));
		}
	}

	//死亡
	public override void OnDead()
	{
		// Passive and death reactions are skipped when the death came from an elemental attack.
		if (!LevelManager.Instance.IsElementalAtk)
		{
			// 刪除被動技能
			if(!IsAmbush()){
				CombatBuffManager.Instance.CheckDmgByAtk();
				CombatBuffManager.Instance.MinusStack();
			}

			// Under a range strike, the onDead reaction is suppressed.
			if(!LevelEquipManager.Instance.IsRangeStrike()){
				if(IsDmgByAtk(_onDead.key)){
					// The player cannot act until the death-blow damage resolves.
					LevelManager.Instance.GetPlayer().CanTouch = false;
					LevelManager.Instance.GetPlayer().PlayerBeHit((int)(ActorAttack * float.Parse(_onDead.val, CultureInfo.InvariantCulture)), elementType);
				}else if(IsHaveBuff(_onDead.key)){
					var buffId = DataManager.Instance.GetId<CombatBuffInfo>(_onDead.val);
					var buffInfo = DataManager.Instance.GetData<CombatBuffInfo>(buffId);
					CombatBuffManager.Instance.AddBuff(buffInfo, ActorAttack);
				}
			}
		}

		GameSoundManager.Instance.PlayEffectSound(ActorDeadSound);
		// These steps run on every death: the cell is unlocked, the enemy is unregistered, and the
		// hunt counter for the campaign's tile set is bumped. Unknown tile sets count nothing.
		MapManager.Instance.EnemyUnlockCell(actorCell);
		EnemyManager.Instance.RemoveEnemy(this);

		var Data = DataManager.Instance.GetData<CampaignInfo>(GameManager.CurrentCampain);
		if(Data.tileSet == "grass"){
			SaveDataManager.Instance.AddHuntInTileGrass();

		}else if(Data.tileSet == "desert"){
			SaveDataManager.Instance.AddHuntInTileDesert();

		}else if(Data.tileSet == "iceland"){
			SaveDataManager.Instance.AddHuntInTileIceland();

		}else if(Data.tileSet == "dungeon"){
			SaveDataManager.Instance.AddHuntInTileDungeon();
		}
	}

	//怪物攻擊角色
	public override void AttackPlayer(float delay)
	{
		//埋伏
		if(IsAmbush())
		{
			// An ambusher does not counter after being hit. It just hands control back and returns
			// to idle.
			LevelManager.Instance.GetPlayer().CanTouch = true;
			CombatBuffManager.Instance.MinusStack();
			SetNextAnimation(idleAnimationName, true, delay);
			return;
		}
		StartCoroutine(EnemyAttackPlayer(delay));
	}

	public IEnumerator EnemyAttackPlayer(float delay)
	{
		yield return new WaitForSeconds(delay);
		PlayAttackAnimation();

		//攻擊2 怪物固定造成傷害給玩家
		if(IsDmgByAtk(_onAttack2.key)){
			LevelManager.Instance.GetPlayer().PlayerBeEnemy2Hit((int)(ActorAttack * float.Parse(_onAttack2.val, CultureInfo.InvariantCulture)), elementType);
		}

		var atk = 0;
		//攻擊1 怪物造成傷害給玩家
		if(IsDmgByAtk(_onAttack1.key)){
			atk += (int)(ActorAttack * float.Parse(_onAttack1.val, CultureInfo.InvariantCulture));
		}

		//攻擊2 怪物流逝的血量造成傷害給玩家
		if(IsDmgByHpLoss(_onAttack2.key)){
			// lastChangeHp holds this enemy's most recent HP change, which is negative after being
			// hit, so subtracting it raises damage. For example, attack 20 with onAttack1 "1.5"
			// gives 30. A last hit of -10 with onAttack2 "0.5" makes it 35.
			atk -= (int)(lastChangeHp * float.Parse(_onAttack2.val, CultureInfo.InvariantCulture));
		}

		//攻擊1 怪物造成傷害給玩家
		if(atk > 0){
			StartCoroutine(LevelManager.Instance.GetPlayer().PlayerPlayHitAnimation(0.2f, atk, elementType, null));
		}

		//攻擊2 怪物吸光玩家副手武器耐久
		if(IsSunderArmor(_onAttack2.key)){
			LevelEquipManager.Instance.ReduceDurability();

		//攻擊2 怪物偷一個玩家道具
		}else if(IsStealItem(_onAttack2.key)){
			// val holds an integer prop id here.
			LevelPropsManager.Instance.DelProp(int.Parse(_onAttack2.val));

		//攻擊2 怪物吸血
		}else if(IsLeech(_onAttack2.key)){
			// The heal is based on the damage computed above. If there was none, atk is 0 and the
			// enemy heals nothing.
			var dmg = (int)(atk * float.Parse(_onAttack2.val, CultureInfo.InvariantCulture));
			ChangeHP(dmg);
			UpdateHpText();

		}else if(IsHaveBuff(_onAttack2.key)){
			var buffId = DataManager.Instance.GetId<CombatBuffInfo>(_onAttack2.val);
			var buffInfo = DataManager.Instance.GetData<CombatBuffInfo>(buffId);
			CombatBuffManager.Instance.AddBuff(buffInfo, ActorAttack);
		}
	}

	override public void UpdateHpText()
	{
		_enemyBar.SetHpText(ActorHP);
	}

	override public void UpdateAtkText()
	{
		_enemyBar.SetAtkText(ActorAttack);
	}

	public void SetDropProp(EnemyInfo ei)
	{
		// Both arrays line up with itemGroupAndCount. The type comes from the item's key, and the
		// count comes from the pair's value.
		dropPropType = new string[ei.itemGroupAndCount.Length];
		dropPropNum = new int[ei.itemGroupAndCount.Length];
		for(int i=0; i<dropPropType.Length; i++)
		{
			var itemInfo = ei.GetItemInfo(i);
			dropPropType[i] = itemInfo.key;
			dropPropNum[i] = ei.itemGroupAndCount[i].val;
		}
	}

    // 怪物是否為埋伏技能
	public bool IsAmbush()
	{
		return RoundStart == "Ambush";
	}

    // 埋伏攻擊
	public void AmbushPlayer()
	{
		PlayAttackAnimation();
		//攻擊2 怪物固定造成傷害給玩家
		if(IsDmgByAtk(_onAttack2.key)){
			LevelManager.Instance.GetPlayer().PlayerBeEnemy2Hit((int)(ActorAttack * float.Parse(_onAttack2.val, CultureInfo.InvariantCulture)), elementType);
		}

		var atk = 0;
		//攻擊1 怪物造成傷害給玩家
		if(IsDmgByAtk(_onAttack1.key)){
			atk += (int)(ActorAttack * float.Parse(_onAttack1.val, CultureInfo.InvariantCulture));
		}

		if(atk > 0){
			StartCoroutine(LevelManager.Instance.GetPlayer().PlayerPlayHitAnimation(0.2f, atk, elementType, this));
		}

		//攻擊2 怪物吸光玩家副手武器耐久
		if(IsSunderArmor(_onAttack2.key)){
			LevelEquipManager.Instance.ReduceDurability();

		//攻擊2 怪物偷一個玩家道具
		}else if(IsStealItem(_onAttack2.key)){
			LevelPropsManager.Instance.DelProp(int.Parse(_onAttack2.val));

		//攻擊2 怪物吸血
		}else if(IsLeech(_onAttack2.key)){
			var dmg = (int)(atk * float.Parse(_onAttack2.val, CultureInfo.InvariantCulture));
			ChangeHP(dmg);
			UpdateHpText();

		}else if(IsHaveBuff(_onAttack2.key)){
			var buffId = DataManager.Instance.GetId<CombatBuffInfo>(_onAttack2.val);
			var buffInfo = DataManager.Instance.GetData<CombatBuffInfo>(buffId);
			CombatBuffManager.Instance.AddBuff(buffInfo, ActorAttack);
		}
	}

	/// <summary>
	/// The predicates compare configuration keys with an exact, case-sensitive match.
	/// </summary>
	public bool IsDmgByAtk(string name)
	{
		return name == "DmgByAtk";
	}

	public bool IsSunderArmor(string name)
	{
		return name == "SunderArmor";
	}

	public bool IsDmgByHpLoss(string name)
	{
		return name == "DmgByHpLoss";
	}

	public bool IsHaveBuff(string name)
	{
		return name == "CombatBuff";
	}

	public bool IsStealItem(string name)
	{
		return name == "StealItem";
	}

	public bool IsLeech(string name)
	{
		return name == "LeechByAtk";
	}

	public bool IsBerserk(string name)
	{
		return name == "Berserk";
	}
}
