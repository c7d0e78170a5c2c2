/*
 * Base MonoBehaviour for everything on the map grid: the player, enemies, props, portals and so
 * on. It holds the combat stats, keeps up to three Spine skeletons in sync, and places the actor
 * on a map cell. Init must run first to find the skeletons. SetCell then assigns actorCell, which
 * the sorting, death and loot code need. Physical hits go through PlayHitAnimation, and elemental
 * ones through HitByElemental; both change HP with ChangeHP and end in a counterattack, an idle
 * return, or death with loot. Subclasses override the empty virtual hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;

public class GameActor : MonoBehaviour
{
    public ActorType actorType;
	[HideInInspector]
    public string ActorName;
	[HideInInspector]
    public string ActorDes;
	[HideInInspector]
	public string ActorMoveSound;
	[HideInInspector]
	public string ActorInteractSound;
	[HideInInspector]
	public string ActorBornSound;
	[HideInInspector]
	public string ActorDeadSound;
    [HideInInspector]
	public string[] dropPropType;
	[HideInInspector]
	public int[] dropPropNum;
	/// <summary>
	/// Holds a coin range as two integer strings. Death code parses elements 0 and 1.
	/// </summary>
	[HideInInspector]
	public string[] dropCoins;
	/// <summary>
	/// Loot chance in percent: 100 always drops, 0 never does.
	/// </summary>
	[HideInInspector]
	public int dropPercent = 100;

	protected SkeletonAnimation actorAnimation;
	protected SkeletonAnimation shadowAnimation;
	protected SkeletonAnimation effectAnimation;

	protected ElementType elementType;
	protected string id;

	[HideInInspector]
    public int ActorHP;
	[HideInInspector]
    public int ActorMaxHp;
	[HideInInspector]
    public int ActorAttack;
	[HideInInspector]
    public int ActorDefense;
	[HideInInspector]
    public int EpCost;

	// 角色元素耐性
	[HideInInspector]
    public float ActorPhyRes;
	[HideInInspector]
    public float ActorWindRes;
	[HideInInspector]
    public float ActorEarthRes;
	[HideInInspector]
    public float ActorWaterRes;
	[HideInInspector]
    public float ActorFireRes;
	[HideInInspector]
    public bool UseInteract;

    [SpineAnimation]
    public string idleAnimationName;
    [SpineAnimation]
    public string attackAnimationName;
    [SpineAnimation]
    public string hitAnimationName;

	protected Cell actorCell;

	/// <summary>
	/// Signed amount of the most recent ChangeHP, so a hit of 8 stores -8. Enemy reads it for
	/// damage based on HP loss.
	/// </summary>
	protected int lastChangeHp;

	//角色種類
    public enum ActorType
    {
        player = 0,
        enemy = 1,
        res = 2,
        prop = 3,
        interaction = 4,
		obstacle = 5,
		portal = 6,
		shrine = 7,
		trap = 8,
		pet = 9
    }

	public enum ElementType
	{
		phy = 0,
		wind = 1,
		earth = 2,
		water = 3,
		fire = 4,
		leech = 5,
		atkchange = 6,
		leechatkchange = 7
	}

	private void Start()
	{
		if(actorType == ActorType.portal)
		{
			SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
		}
	}

	public void HandleEvent(Spine.TrackEntry trackEntry, Spine.Event e)
	{
		// Maps Spine event names to sounds. "hit" always plays the fixed "hurt" sound, and unknown
		// events are silent.
		if(e.Data.Name	== "jump")			GameSoundManager.Instance.PlaySpineSound(ActorMoveSound);
		else if(e.Data.Name == "hit")			GameSoundManager.Instance.PlaySpineSound("hurt");
		else if(e.Data.Name == "attack")		GameSoundManager.Instance.PlaySpineSound(ActorInteractSound);
		else if(e.Data.Name == "born")		GameSoundManager.Instance.PlaySpineSound(ActorBornSound);
		else if(e.Data.Name == "interact")	GameSoundManager.Instance.PlaySpineSound(ActorInteractSound);
	}

	//初始化
    virtual public void Init()
	{
		// ActorSpine is required. The shadow and effect skeletons are optional.
		actorAnimation = transform.Find("ActorSpine").gameObject.GetComponent<SkeletonAnimation>();
		var shadow = transform.Find("ShadowSpine");
		if(shadow != null)
		{
			shadowAnimation = shadow.gameObject.GetComponent<SkeletonAnimation>();
			// This early order is overwritten whenever SetOrder runs.
			shadowAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = 1;
		}
		var effect = transform.Find("EffectSpine");
		// Falls back to GlowSpine when there is no EffectSpine.
		if(effect == null){ effect = transform.Find("GlowSpine"); }
		if(effect != null)
		{
			effectAnimation = effect.gameObject.GetComponent<SkeletonAnimation>();
		}
    }

	public void SetAnimation(string name, bool loop)
	{
		// Every animation call drives track 0 of all present skeletons, so shadow and effect stay
		// in step with the body.
		actorAnimation.AnimationState.SetAnimation(0, name, loop);
		if(shadowAnimation != null)
		{
			shadowAnimation.AnimationState.SetAnimation(0, name, loop);
		}
		if(effectAnimation != null)
		{
			effectAnimation.AnimationState.SetAnimation(0, name, loop);
		}
	}

	public void SetTimeScale(float scale)
	{
		actorAnimation.AnimationState.TimeScale = scale;
		if(shadowAnimation != null)
		{
			shadowAnimation.AnimationState.TimeScale = scale;
		}
		if(effectAnimation != null)
		{
			effectAnimation.AnimationState.TimeScale = scale;
		}
	}

	public void SetNextAnimation(string name, bool loop, float delay)
	{
		// Queues after the current entry on track 0, starting delay seconds later, rather than
		// replacing it.
		actorAnimation.AnimationState.AddAnimation(0, name, loop, delay);
		if(shadowAnimation != null)
		{
			shadowAnimation.AnimationState.AddAnimation(0, name, loop, delay);
		}
		if(effectAnimation != null)
		{
			effectAnimation.AnimationState.AddAnimation(0, name, loop, delay);
		}
	}

	public float GetCurrentAnimationLength()
	{
		// Reads only the main skeleton's track 0, so an animation must already be playing there.
		return actorAnimation.AnimationState.GetCurrent(0).animation.Duration;
	}

	public void FlipActor(bool flip)
	{
		actorAnimation.skeleton.FlipX = flip;
		if(shadowAnimation != null && shadowAnimation.skeleton != null)
		{
			shadowAnimation.skeleton.FlipX = flip;
		}
		if(effectAnimation != null && effectAnimation.skeleton != null)
		{
			effectAnimation.skeleton.FlipX = flip;
		}
	}

	public Cell GetActorCell()
	{
		return actorCell;
	}

    //設定角色位置
    public void SetCell(int x, int y, bool setActor = true)
    {
        // Pets are shifted half a unit left so they can share a tile with the player.
        actorCell = MapManager.Instance.GetCell(x, y);
		Vector3 position = actorCell.GetTile().transform.position;
		if(actorType == ActorType.pet){
			transform.position = new Vector3(position.x - 0.5f, position.y, position.z);
		}else{
			transform.position = new Vector3(position.x, position.y, position.z);
		}

		SetOrder();
		// When setActor is false, the actor is positioned without being registered on the cell.
		if(setActor)
		{
	        actorCell.SetTileActor(this);
		}
    }

	public void SetOrder()
	{
		// Layering within a row goes shadow 0, enemy or other 5, player 6, pet 7, effect 6. Each
		// map row adds 10, so lower rows draw over higher ones. For example, a player in row 3
		// gets 30 + 6 - 500 = -464.
		var order = actorType == ActorType.player ? 6 : 5;
		if(actorType == ActorType.pet) {
			order = 7;
		}
		actorAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = actorCell.GetTile().PosRow * 10 + order - 500;
		if(shadowAnimation != null)
		{
			shadowAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = actorCell.GetTile().PosRow * 10 - 500;
		}
		if(effectAnimation != null)
		{
			effectAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = actorCell.GetTile().PosRow * 10 - 494;
		}
	}

	public void PlayAttackAnimation()
	{
		SetAnimation(attackAnimationName, false);
		SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
	}

	public IEnumerator PlayHitAnimation(float delay)
	{
		yield return new WaitForSeconds(delay);

		// A negative value means damage. With defense 2 and player attack 12, the value is -10.
		// With PhyRes 0.2 it becomes -10 - (-2) = -8.
		var hp = ActorDefense - LevelManager.Instance.GetPlayer().GetPlayerAttack();
		hp -= (int)(hp * ActorPhyRes);
		// 物理: (玩家攻擊力 - 怪物防禦力)*（1+ 傷害增減）＊（1-怪物的物理耐性）（或 *（1-角色 的物理 耐性））
		if(hp > -1){
			hp = -1;
		}

		if(actorType == ActorType.enemy)
		{
			float leech = LevelEquipManager.Instance.GetLeech();
			if(leech > 0)
			{
				// hp is negative, so the player gains leech times the damage. The self-damage
				// multiplier below instead costs the player HP.
				LevelManager.Instance.GetPlayer().ChangeHP((int)(-leech * hp));
			}
			float dmg = LevelEquipManager.Instance.GetSelfDmgByDmg();
			if(dmg > 0)
			{
				LevelManager.Instance.GetPlayer().ChangeHP((int)(dmg * hp));
			}
			//被擊中
			BeHit();
			LevelEquipManager.Instance.ReduceDurability("Attack");
		}

		ChangeHP(hp);
		UpdateHpText();

		SetAnimation(hitAnimationName, false);
		if(!UseInteract){
			EffectManager.Instance.PlayEffect("Effect_Hit", actorAnimation.gameObject.transform.position);
			GameSoundManager.Instance.PlayEffectSound("phy");
		}
		if(ActorHP > 0)
		{
			// 怪物
			if(actorType == ActorType.enemy)
			{
				// A range strike ends the exchange with no counterattack, and the enemy returns to
				// idle.
				if(LevelEquipManager.Instance.IsRangeStrike()){
					LevelManager.Instance.GetPlayer().CanTouch = true;
					CombatBuffManager.Instance.MinusStack();
					SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
				}else if(LevelManager.Instance.GetPlayer().ActorHP > 0){
					AttackPlayer(GetCurrentAnimationLength() + 0.1f);
				}
			}
			// 角色和道具和互動。受傷動畫後直接換待機
			else
			{
				SetNextAnimation(idleAnimationName, true, GetCurrentAnimationLength());
				LevelManager.Instance.GetPlayer().CanTouch = true;
			}
		}
		else
		{
			yield return PlayDeath();
		}
	}

	/// <summary>
	/// The end of an actor that a hit, or the thorns of the hero it struck, took to 0 HP: the hero may act again, and an
	/// enemy dies and drops its loot and coins.
	/// </summary>
	public IEnumerator PlayDeath()
	{
		// Waits for the current animation, normally the hit, before handing control back and
		// settling the death.
		yield return new WaitForSeconds(GetCurrentAnimationLength());
		LevelManager.Instance.GetPlayer().CanTouch = true;

		// 奇異裝置
		if(actorType == ActorType.res || actorType == ActorType.prop)
		{
			EventAction();
		}
		else 
		{
			bool canLoot = true;
			if(actorType == ActorType.enemy)
			{        
				OnDead();
				// Random.Range(0,100) yields 0 to 99, so dropPercent 100 always loots.
				var per = Random.Range(0,100);
				// 沒掉落道具
				if(per >= dropPercent){ canLoot = false; }
			}
			var dropType = new string[5];
			var dropNum = new int[5];
			var num = 0;
			if(canLoot){
				// Drops the player's inventory can take are added directly. Up to five that are
				// refused are gathered for a prop frame on this tile, and the loop stops at the
				// fifth.
				for(var i=0; i<dropPropType.Length; i++)
				{
					if(!LevelPropsManager.Instance.AddProp(dropPropType[i], dropPropNum[i], -1, true))
					{
						dropType[num] = dropPropType[i];
						dropNum[num] = dropPropNum[i];
						num ++;
						if(num >= 5)
						{
							Log.Error("Drop type out of range!!!");
							break;
						}
					}
				}
			}
			if(num > 0){
				LevelManager.Instance.CreatePropFrame(num, dropType, dropNum, actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
			}
			// Coin
			if(actorType == ActorType.enemy){
				var value1 = int.Parse(dropCoins[0]);
				var value2 = int.Parse(dropCoins[1]);
				// The integer Random.Range excludes its upper bound, so "3" and "6" give 3, 4 or 5
				// coins.
				var value = Random.Range(value1, value2);
				if(value > 0)
				{
					LevelManager.Instance.AddLevelCoin(value);
				}
			}

			//Destroy
			DestroyMe(num == 0);
		}
	}

	public IEnumerator AtkChangeByElemental(float percent, int atk)
	{
		// The percent and the flat change both apply to the current attack. For example, 10 with
		// -0.5 and -3 gives 2. Attack never goes below 1.
		ActorAttack = ActorAttack + (int)(ActorAttack * percent) + atk;
		if(ActorAttack <= 0){ ActorAttack = 1; }
		UpdateAtkText();

		// play hit animation
		SetAnimation(hitAnimationName, false);
		yield return new WaitForSeconds(GetCurrentAnimationLength());
		// idle animation
		SetAnimation(idleAnimationName, true);
		LevelManager.Instance.GetPlayer().CanTouch = true;
		// Signals the level that the elemental attack has resolved.
		LevelManager.Instance.ElementalAtkFinish();
	}

	public void HitAndChangeByElemental(ElementType et, int atk, float percent, int change)
	{
		ActorAttack = ActorAttack + (int)(ActorAttack * percent) + change;
		if(ActorAttack <= 0){ ActorAttack = 1; }
		UpdateAtkText();
		StartCoroutine(HitByElemental(et, atk));
	}

	// 受到元素傷害
	public IEnumerator HitByElemental(ElementType et, int atk)
	{
		// Resistance is rounded to the nearest integer before subtracting. For example, atk 7 with
		// resistance 0.5 removes 4, leaving 3. At least 1 damage always lands.
		var res = (int)(atk * GetActorElementRes(et) + 0.5f);
		atk -= res;
		if(atk <= 0){ atk = 1; }

		ChangeHP(-atk);
		UpdateHpText();

		// Leech types heal the player by the damage actually dealt.
		if(et == ElementType.leech || et == ElementType.leechatkchange)
		{
			LevelManager.Instance.GetPlayer().ChangeHP(atk);
		}
		// 撥放特效
		if(et == ElementType.earth)
		{
			EffectManager.Instance.PlayEffect("Effect_Hit_earth", actorAnimation.gameObject.transform.position);
			GameSoundManager.Instance.PlayEffectSound("earth");
		}
		else if(et == ElementType.fire){
			EffectManager.Instance.PlayEffect("Effect_Hit_fire", actorAnimation.gameObject.transform.position);
			GameSoundManager.Instance.PlayEffectSound("fire");
		}
		else if(et == ElementType.water){
			EffectManager.Instance.PlayEffect("Effect_Hit_water", actorAnimation.gameObject.transform.position);
			GameSoundManager.Instance.PlayEffectSound("water");
		}
		else if(et == ElementType.wind){
			EffectManager.Instance.PlayEffect("Effect_Hit_wind", actorAnimation.gameObject.transform.position);
			GameSoundManager.Instance.PlayEffectSound("wind");
		}
		else{
			EffectManager.Instance.PlayEffect("Effect_Hit", actorAnimation.gameObject.transform.position);
			GameSoundManager.Instance.PlayEffectSound("phy");
		}

		SetAnimation(hitAnimationName, false);
		if(ActorHP > 0)
		{
			yield return new WaitForSeconds(GetCurrentAnimationLength());
			SetNextAnimation(idleAnimationName, true, 0);
			LevelManager.Instance.GetPlayer().CanTouch = true;
		}
		else
		{
			yield return new WaitForSeconds(GetCurrentAnimationLength());
			LevelManager.Instance.GetPlayer().CanTouch = true;
			// Loot here mirrors PlayDeath but skips the actorType checks. Enemy.OnDead sees
			// IsElementalAtk and skips passive reactions.
			OnDead();

			var dropType = new string[5];
			var dropNum = new int[5];
			var num = 0;
			var per = Random.Range(0,100);
			// 掉落道具
			if(per < dropPercent) {
				for(var i=0; i<dropPropType.Length; i++)
				{
					if(!LevelPropsManager.Instance.AddProp(dropPropType[i], dropPropNum[i], -1, true))
					{
						dropType[num] = dropPropType[i];
						dropNum[num] = dropPropNum[i];
						num ++;
						if(num >= 5)
						{
							Log.Error("Drop type out of range!!!");
							break;
						}
					}
				}
			}
			if(num > 0){
				LevelManager.Instance.CreatePropFrame(num, dropType, dropNum, actorCell.GetTile().PosRow, actorCell.GetTile().PosCol);
			}

			// Coin
			var para1 = int.Parse(dropCoins[0]);
			var para2 = int.Parse(dropCoins[1]);
			var para = Random.Range(para1, para2);
			if(para > 0)
			{
				LevelManager.Instance.AddLevelCoin(para);
			}

			//Destroy
			DestroyMe(num == 0);
		}
		// Reached in both the survive and death branches, after the coroutine finishes.
		LevelManager.Instance.ElementalAtkFinish();
	}

	public void ChangeHP(int num)
	{
		Log.Debug(actorType + " Change HP: " + num);
		// Records the raw requested change before clamping. HP is then kept between 0 and
		// GetMaxHp.
		lastChangeHp = num;
		ActorHP += num;
		if(ActorHP < 0){ ActorHP = 0; }
		else if(ActorHP > GetMaxHp()){ ActorHP = GetMaxHp(); }
		if(actorType == ActorType.player)
		{
			// Only the player shows heal effects and the floating number, and the heal sound plays
			// only for gains.
			if(num > 0)
			{
				GameSoundManager.Instance.PlayEffectSound("addhp");
				EffectManager.Instance.PlayEffect("Effect_Heal", GetActorPos());
			}
			EffectManager.Instance.PlayAddHp(num);
		}
	}

	public void DestroyMe(bool clearCellActor = true)
	{
		if(clearCellActor){ actorCell.SetTileActor(null); }
		Destroy(gameObject);
	}

	public string GetFirstPropType()
	{
		// These getters return an empty string or 0 when no drops are set.
		if(dropPropType != null && dropPropType.Length >= 1){
			return dropPropType[0];
		}
		return string.Empty;
	}

	public int GetFirstPropNum()
	{
		if(dropPropNum != null && dropPropNum.Length >= 1){
			return dropPropNum[0];
		}
		return 0;
	}

	public string GetId()
	{
		return id;
	}

	public ElementType GetElementType(string type)
	{
		// Maps configuration element names to ElementType. Unknown names count as physical.
		if(type == "Wind" || type == "WindDmg"){ return ElementType.wind; }
		if(type == "Earth" || type == "EarthDmg"){ return ElementType.earth; }
		if(type == "Water" || type == "WaterDmg"){ return ElementType.water; }
		if(type == "Fire" || type == "FireDmg"){ return ElementType.fire; }
		if(type == "LeechAttack"){ return ElementType.leech; }
		if(type == "LeechAndCurseAtk"){ return ElementType.leechatkchange; }
		if(type == "AtkChangeEnemy"){ return ElementType.atkchange; }
		return ElementType.phy;
	}

	public float GetActorElementRes(ElementType type)
	{
		if(type == ElementType.phy){ return ActorPhyRes; }
		if(type == ElementType.wind){ return ActorWindRes; }
		if(type == ElementType.earth){ return ActorEarthRes; }
		if(type == ElementType.water){ return ActorWaterRes; }
		if(type == ElementType.fire){ return ActorFireRes; }
		// Leech and attack-change types have zero resistance.
		return 0f;
	}

	public void HideActor(bool hide)
	{
		actorAnimation.gameObject.SetActive(!hide);
		if(shadowAnimation != null){ shadowAnimation.gameObject.SetActive(!hide); }
		if(effectAnimation != null){ effectAnimation.gameObject.SetActive(!hide); }
	}

	public Vector3 GetActorPos()
	{
		return actorAnimation.gameObject.transform.position;
	}

	virtual public void AttackPlayer(float delay)
	{

	}

	virtual public void EventAction()
	{

	}

	virtual public void UpdateHpText()
	{

	}

	virtual public void UpdateAtkText()
	{

	}

    /// <summary>
    /// These virtual hooks do nothing by default. Subclasses such as Enemy override them.
    /// </summary>
    virtual public bool IsRandomSuccess()
	{
		return false;
	}

	virtual public bool CheckHaveEnoughNeedProps()
	{
		return true;
	}

	virtual public void BeHit()
	{

	}

	virtual public void OnDead()
	{

	}

	virtual public int GetMaxHp()
	{
		return ActorMaxHp;
	}
}
