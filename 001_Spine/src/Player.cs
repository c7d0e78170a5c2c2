using System.Collections;
using UnityEngine;
using Spine.Unity;

/// <summary>
/// The hero of a level. A tap on a revealed cell walks it there along the PathFindingManager path, or beside the
/// cell's actor and then acts on it: fights an enemy, uses a prop or resource, opens a trap, shrine or quest giver,
/// or leaves through the exit. Its stats add the hero level, town buildings, statues, endless bonuses, equipment
/// and buffs.
/// </summary>
public class Player : GameActor
{
	[SpineAnimation]
	public string moveAnimationName;

	[HideInInspector]
	public int ActorEP;
	[HideInInspector]
	public int ActorMaxEp;
	[HideInInspector]
	public int ActorMagicDefense;
	[HideInInspector]
	public bool CanTouch;
	[HideInInspector]
	public string Relic = string.Empty;

	private int _windDefense;
	private int _earthDefense;
	private int _waterDefense;
	private int _fireDefense;
	// The enemy the hero last went for: its counter (or ambush) is the hit that thorns return to.
	private Enemy _foe;

	/// <summary>
	/// Endless bonuses are bought by level (the EndlessBuyAttr row of that level), except HP, which GameManager
	/// already holds as points. HP and EP start full.
	/// </summary>
	public void Init(CharacterInfo info)
	{
		base.Init();
		id = info.key;
		ActorName = info.Name;
		ActorDes = info.SkillDes;
		ActorMoveSound = info.MoveSound;
		ActorInteractSound = info.AttackSound;
		Relic = info.Relic1;

		SaveDataManager save = SaveDataManager.Instance;
		int level = save.GetCharacterLevel(info.key);
		ActorMaxHp = info.baseHP + info.GetLevelAddHp(level) + save.GetBuildingAddHp() + save.GetStatueAddHp();
		ActorAttack = info.baseAtk + info.GetLevelAddAtk(level) + save.GetBuildingAddAtk() + save.GetStatueAddAtk();
		ActorDefense = info.baseDef + info.GetLevelAddDef(level) + save.GetBuildingAddDef() + save.GetStatueAddDef();
		ActorMaxEp = info.baseEP + info.GetLevelAddEp(level);
		// As the town shows it: the shrine building (its level plus one) gives the wind statue rows, the "All1" building its fourth part.
		ActorMagicDefense = info.baseMagicDef + info.GetLevelAddMDef(level) + save.GetStatueAddWind(save.GetTownBuildingLevel("Shrine") + 1) + save.GetBuildingAllAdd(3);
		_windDefense = info.windDef + save.GetStatueAddWind(save.StatueWindLevel);
		_earthDefense = info.earthDef + save.GetStatueAddEarth(save.StatueEarthLevel);
		_waterDefense = info.waterDef + save.GetStatueAddWater(save.StatueWaterLevel);
		_fireDefense = info.fireDef + save.GetStatueAddFire(save.StatueFireLevel);
		ActorPhyRes = info.phyRes;
		ActorWindRes = info.windRes;
		ActorEarthRes = info.earthRes;
		ActorWaterRes = info.waterRes;
		ActorFireRes = info.fireRes;

		if (GameManager.IsEndlessLevel)
		{
			ActorMaxHp += GameManager.EndlessAddHp;
			if (GameManager.EndlessAddAtk > 0)
			{
				ActorAttack += DataManager.Instance.GetData<EndlessBuyAttrInfo>(GameManager.EndlessAddAtk - 1).AtkPoint;
			}
			if (GameManager.EndlessAddDef > 0)
			{
				ActorDefense += DataManager.Instance.GetData<EndlessBuyAttrInfo>(GameManager.EndlessAddDef - 1).DefPoint;
			}
			if (GameManager.EndlessAddMDef > 0)
			{
				ActorMagicDefense += DataManager.Instance.GetData<EndlessBuyAttrInfo>(GameManager.EndlessAddMDef - 1).MDefPoint;
			}
		}

		ActorHP = GetMaxHp();
		ActorEP = ActorMaxEp;
		CanTouch = true;
		GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
	}

	/// <summary>
	/// Places the hero on a new floor's first cell (not as the cell's actor, so paths can start there) and reveals
	/// around it.
	/// </summary>
	public void MoveToCell(int row, int col)
	{
		SetCell(row, col, false);
		SetTimeScale(1f);
		SetAnimation(idleAnimationName, true);
		MapManager.Instance.PlayerEnterCell(row, col);
		CanTouch = true;
	}

	// ---- stats ----

	/// <summary>
	/// Equipment adds flat and percentage HP, an HpBuff adds its ratio and its flat part.
	/// </summary>
	public override int GetMaxHp()
	{
		float per = 1 + LevelEquipManager.Instance.GetEquipHpIncPer() + CombatBuffManager.Instance.GetHpBuff();
		return (int)((ActorMaxHp + LevelEquipManager.Instance.GetEquipHpInc()) * per) + CombatBuffManager.Instance.GetHpMod();
	}

	public int GetPlayerAttack()
	{
		float per = 1 + LevelEquipManager.Instance.GetEquipAtkIncPer() + CombatBuffManager.Instance.GetAtkBuff();
		return (int)((ActorAttack + LevelEquipManager.Instance.GetEquipAtkInc()) * per) + CombatBuffManager.Instance.GetAtkMod();
	}

	public int GetPlayerDefine()
	{
		float per = 1 + LevelEquipManager.Instance.GetEquipDefIncPer() + CombatBuffManager.Instance.GetDefBuff();
		return (int)((ActorDefense + LevelEquipManager.Instance.GetEquipDefInc()) * per) + CombatBuffManager.Instance.GetDefMod();
	}

	/// <summary>
	/// Magic defence plus the element's own defence (hero and statue) and its EleDefBuff; phy gives magic defence
	/// only.
	/// </summary>
	public int GetPlayerElementDefine(GameActor.ElementType type)
	{
		int def = ActorMagicDefense;
		if (type == ElementType.wind)
		{
			def += _windDefense + CombatBuffManager.Instance.GetEleDefBuff("Wind");
		}
		else if (type == ElementType.earth)
		{
			def += _earthDefense + CombatBuffManager.Instance.GetEleDefBuff("Earth");
		}
		else if (type == ElementType.water)
		{
			def += _waterDefense + CombatBuffManager.Instance.GetEleDefBuff("Water");
		}
		else if (type == ElementType.fire)
		{
			def += _fireDefense + CombatBuffManager.Instance.GetEleDefBuff("Fire");
		}
		return def;
	}

	public void ChangeEP(int num)
	{
		ActorEP += num;
		if (ActorEP < 0)
		{
			ActorEP = 0;
		}
		else if (ActorEP > ActorMaxEp)
		{
			ActorEP = ActorMaxEp;
		}
		if (num != 0)
		{
			EffectManager.Instance.PlayAddEp(num);
		}
		GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
	}

	// ---- touch ----

	/// <summary>
	/// A tap acts on release, so a long press (LevelManager's info popup sets IgnoreTouch) does not. Hidden cells
	/// are not targets; while an elemental attack is aimed only enemies are.
	/// </summary>
	void Update()
	{
		if (!Input.GetMouseButtonUp(0) || !CanTouch || LevelManager.Instance.IgnoreTouch
			|| LevelManager.Instance.CheckGuiRaycastObjects() || UIManager.Instance.GetCurUICount() > 0)
		{
			return;
		}
		Cell cell = MapManager.Instance.GetCell(Camera.main.ScreenToWorldPoint(Input.mousePosition));
		if (cell == null || cell == actorCell || cell.GetTile().IsHide())
		{
			return;
		}
		if (LevelManager.Instance.IsElementalAtk)
		{
			if (cell.IsActorEnemy())
			{
				ElementalAttack(cell);
			}
			return;
		}
		if (cell.GetCellActor() == null)
		{
			if (PathFindingManager.Instance.FindPath(cell))
			{
				StartCoroutine(Walk(null));
			}
		}
		else if (!cell.IsActorObstacle() && !cell.IsLock && PathFindingManager.Instance.FindNeighborPath(cell))
		{
			StartCoroutine(Walk(cell));
		}
	}

	/// <summary>
	/// Follows the path one cell a step; each entered cell is revealed around and counts a move for the move
	/// buffs and equipment. Then acts on the target, if any.
	/// </summary>
	IEnumerator Walk(Cell target)
	{
		CanTouch = false;
		RoadNode node = PathFindingManager.Instance.GetNextNode();
		while (node != null)
		{
			Cell next = node.RoadCell;
			FaceTo(next);
			LevelManager.Instance.SetPetMove(node);
			SetTimeScale(1.5f);
			SetAnimation(moveAnimationName, false);
			float stepTime = GetCurrentAnimationLength() / 1.5f;
			iTween.MoveTo(gameObject, next.GetTile().transform.position, stepTime);
			yield return new WaitForSeconds(stepTime);

			actorCell = next;
			SetOrder();
			MapManager.Instance.PlayerEnterCell(next.GetTile().PosRow, next.GetTile().PosCol);
			CombatBuffManager.Instance.CheckHpChgOnMove();
			CombatBuffManager.Instance.CheckEpChgOnMove();
			CombatBuffManager.Instance.MinusMoveStack();
			LevelEquipManager.Instance.ReduceDurability("Move");
			if (ActorHP <= 0)
			{
				yield break;
			}
			node = PathFindingManager.Instance.GetNextNode();
		}
		SetTimeScale(1f);
		SetAnimation(idleAnimationName, true);
		LevelManager.Instance.SetPetMove(null);
		if (target != null)
		{
			Act(target);
		}
		else
		{
			CanTouch = true;
		}
	}

	/// <summary>
	/// The hero stands beside the cell. An actor still locked by an enemy, or costing more EP than the hero has,
	/// is left alone.
	/// </summary>
	void Act(Cell cell)
	{
		GameActor actor = cell.GetCellActor();
		CanTouch = true;
		if (actor == null || cell.IsLock)
		{
			return;
		}
		FaceTo(cell);
		if (cell.IsActorPortal())
		{
			LeaveFloor();
			return;
		}
		if (actor.EpCost > ActorEP)
		{
			Log.Debug("Not have enough EP!");
			return;
		}
		if (!actor.CheckHaveEnoughNeedProps())
		{
			return;
		}
		if (actor.EpCost > 0)
		{
			ChangeEP(-actor.EpCost);
		}
		if (cell.IsActorEnemy())
		{
			CanTouch = false;
			Enemy enemy = (Enemy)actor;
			_foe = enemy;
			// An ambusher strikes first unless the hero's equipment strikes first; the hero then attacks it.
			if (enemy.IsAmbush() && !LevelEquipManager.Instance.IsFirstStrike())
			{
				enemy.AmbushPlayer();
			}
			else
			{
				Attack(cell);
			}
		}
		else if (cell.IsActorProp() || cell.IsActorRes())
		{
			// Props and resources are broken open: their action runs when the hit takes them to 0 HP.
			CanTouch = false;
			Attack(cell);
		}
		else
		{
			actor.EventAction();
		}
	}

	void Attack(Cell cell)
	{
		FaceTo(cell);
		PlayAttackAnimation();
		cell.PlayHit();
	}

	void ElementalAttack(Cell cell)
	{
		LevelManager level = LevelManager.Instance;
		CanTouch = false;
		if (level.IsRelicAtk)
		{
			ChangeEP(-level.RelicEpCost);
		}
		FaceTo(cell);
		PlayAttackAnimation();
		ElementType type = GetElementType(level.ElementalType);
		if (type == ElementType.atkchange)
		{
			cell.AtkChangeByElemental(level.ElemantalAtkChangePercent, level.ElemantalAttack);
		}
		else if (type == ElementType.leechatkchange)
		{
			cell.PlayHitAndChangeAtkByElemental(type, level.ElemantalAttack, level.ElemantalAtkChangePercent, level.ElemantalAtkChange);
		}
		else
		{
			cell.PlayHitByElemental(type, level.ElemantalAttack);
		}
	}

	void FaceTo(Cell cell)
	{
		bool flip = cell.GetTile().transform.position.x < transform.position.x;
		FlipActor(flip);
		LevelManager.Instance.SetPetFlip(flip);
	}

	// ---- exit ----

	/// <summary>
	/// An exit with no condition is always open; otherwise LevelManager tells whether its condition is met, and
	/// the hint is shown when it is not.
	/// </summary>
	void LeaveFloor()
	{
		ExitInfo exit = LevelManager.Instance.GetExitInfo();
		if (exit.Condition == string.Empty || LevelManager.Instance.FinishExitCondition())
		{
			UIManager.Instance.OpenMessageBox(L10n.Table[exit.NameIds], L10n.Table[exit.LeaveIds], EnterNextFloor, UIManager.Instance.CloseMessageBox);
		}
		else
		{
			UIManager.Instance.OpenMessageBox(L10n.Table[exit.NameIds], L10n.Table[exit.HintIds]);
		}
	}

	/// <summary>
	/// The tutorial has two floors, the endless mode one a row of its list, and a quest QuestPassLevel floors
	/// counted from its first (as the HUD counts them); after the last one the level is won.
	/// </summary>
	void EnterNextFloor()
	{
		UIManager.Instance.CloseMessageBox();
		LevelManager level = LevelManager.Instance;
		int next = level.GetCurrentLevel() + 1;
		if (GameManager.IsTutorialLevel)
		{
			if (next < 2)
			{
				level.EnterTurotialLevel(next);
			}
			else
			{
				level.TutorialWin();
			}
		}
		else if (GameManager.IsEndlessLevel)
		{
			level.AddExploreCell(MapManager.Instance.GetExploreCellNum());
			level.AddKillEnemy(EnemyManager.Instance.KillNum);
			if (next < DataManager.Instance.EndlessListCount)
			{
				level.EnterEndlessLevel(next);
			}
			else
			{
				level.GameWin();
			}
		}
		else
		{
			int floor = level.GetCurrentLevel() - GameManager.CurrentQuestLevelInfo.QuestLevel + 2;
			if (GameManager.CurrentQuestLevelInfo.IsDynamicLevel())
			{
				floor -= SaveDataManager.Instance.GetDynamicStartLevel();
			}
			if (floor < GameManager.CurrentQuestLevelInfo.QuestPassLevel())
			{
				level.EnterLevel(next);
			}
			else
			{
				level.GameWin();
			}
		}
	}

	// ---- being hit ----

	/// <summary>
	/// Defence (magic and element defence for an element) comes off first, then the equipment's resistance and the
	/// hero's own; at least 1 is taken. A hit wears the gear that loses durability when hit.
	/// </summary>
	void TakeHit(int atk, ElementType elementType)
	{
		int dmg = atk - (elementType == ElementType.phy ? GetPlayerDefine() : GetPlayerElementDefine(elementType));
		dmg = (int)(dmg * LevelEquipManager.Instance.GetResist(elementType) * (1 - GetActorElementRes(elementType)));
		if (dmg < 1)
		{
			dmg = 1;
		}
		ChangeHP(-dmg);
		float thorn = LevelEquipManager.Instance.GetThornByDmg();
		if (thorn > 0 && _foe != null)
		{
			// Thorns 0.1 on a hit of 12 cost the attacker 1 HP; a foe taken to 0 dies after its strike.
			_foe.ChangeHP(-(int)(dmg * thorn));
			_foe.UpdateHpText();
		}
		LevelEquipManager.Instance.ReduceDurability("BeHit");
		SetAnimation(hitAnimationName, false);
		GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
	}

	/// <summary>
	/// An enemy's strike. After an ambush (enemy given) the hero attacks that enemy; after a counter the round ends:
	/// damage-over-time buffs hit and turn buffs count down, and the hero may act again.
	/// </summary>
	public IEnumerator PlayerPlayHitAnimation(float delay, int atk, GameActor.ElementType elementType, Enemy enemy)
	{
		yield return new WaitForSeconds(delay);
		TakeHit(atk, elementType);
		yield return new WaitForSeconds(GetCurrentAnimationLength());
		if (ActorHP <= 0)
		{
			PlayerDead();
			yield break;
		}
		SetAnimation(idleAnimationName, true);
		if (_foe != null && _foe.ActorHP <= 0)
		{
			// The thorns took the foe to 0: its death ends the round and gives the hero input back.
			_foe.StartCoroutine(_foe.PlayDeath());
			yield break;
		}
		if (enemy != null)
		{
			Attack(enemy.GetActorCell());
			yield break;
		}
		CombatBuffManager.Instance.CheckDmgByAtk();
		CombatBuffManager.Instance.MinusStack();
		CanTouch = true;
	}

	/// <summary>
	/// A dying enemy's strike: the hero gets input back after the hit.
	/// </summary>
	public void PlayerBeHit(int atk, GameActor.ElementType elementType)
	{
		StartCoroutine(BeHitAndRecover(atk, elementType));
	}

	IEnumerator BeHitAndRecover(int atk, ElementType elementType)
	{
		TakeHit(atk, elementType);
		yield return new WaitForSeconds(GetCurrentAnimationLength());
		if (ActorHP <= 0)
		{
			PlayerDead();
			yield break;
		}
		SetAnimation(idleAnimationName, true);
		CanTouch = true;
	}

	/// <summary>
	/// An enemy's second attack: a fixed amount, no defence.
	/// </summary>
	public void PlayerBeEnemy2Hit(int atk, GameActor.ElementType elementType)
	{
		LoseHp(atk);
	}

	/// <summary>
	/// Damage that an enemy returns when it is hit; taken at once, so the enemy's counter sees the hero's HP after it.
	/// </summary>
	public IEnumerator EnemyBeHitPlayer(int atk)
	{
		LoseHp(atk);
		yield break;
	}

	public void PlayerPoision(int dmg)
	{
		LoseHp(dmg);
	}

	public void PlayerHpChgBuff(int hp)
	{
		LoseHp(-hp);
	}

	public void PlayerEpChgBuff(int ep)
	{
		ChangeEP(ep);
	}

	void LoseHp(int hp)
	{
		ChangeHP(-hp);
		GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
		if (ActorHP <= 0)
		{
			PlayerDead();
		}
	}

	public void PlayerDead()
	{
		CanTouch = false;
		LevelManager.Instance.GameOver();
	}

	/// <summary>
	/// Back on the same cell with full HP (after a diamond or ad revive on the game over panel).
	/// </summary>
	public void PlayerRevive(bool flag)
	{
		ActorHP = GetMaxHp();
		SetAnimation(idleAnimationName, true);
		CanTouch = true;
		GameEventDispatcher.Instance.Call(EventNames.UpdatePlayerHud, new EventArgs());
	}
}
