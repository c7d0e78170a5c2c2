/*
 * Wraps one map tile and the actor standing on it. SetPos must run first: it creates the tile, and
 * most other methods dereference the tile or actor without null checks. Revealing a cell through
 * SetHide activates its actor and, for an enemy, reports the cell to MapManager.EnemyLockCell.
 * LockByEnemy and UnlockByEnemy toggle IsLock and mirror it onto the tile, with unlocking gated by
 * MapManager.CanUnlockCell.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
	public GameObject TilePrefab;
	public bool IsLock = false;

	private Tile _tileObj;
	private GameActor _tileActor;
	
    // Start is called before the first frame update
    void Start() {
        
    }

    // Update is called once per frame
    void Update() {
        
    }

	public void SetPos(int row, int col) {
		_tileObj = Instantiate(TilePrefab).GetComponent<Tile>();
		_tileObj.SetPos(row, col);
		
		// Odd rows shift left by 0.715 to stagger alternate rows; e.g. row 1, col 2 lands at x =
		// 2*CELL_WIDTH - 0.715, while row 0, col 2 lands at 2*CELL_WIDTH. Rows grow downward
		// through -row*CELL_HEIGHT.
		float ox = (row & 1) == 0? 0: -0.715f;

		_tileObj.transform.localPosition = new Vector3(col*CONST.CELL_WIDTH + ox, -row*CONST.CELL_HEIGHT);
		// The tile has no parent when its position is set, so those values act as world
		// coordinates, and SetParent keeps that world position by default.
		_tileObj.gameObject.transform.SetParent(transform);

	}

	public void SetHide(bool hide) {
		// hide tile
		_tileObj.SetHide(hide);

		if (!hide) {
			// enable actor
			if (_tileActor != null && !_tileActor.gameObject.activeSelf) {
				_tileActor.gameObject.SetActive(true);
			}

			// lock cell
			if (_tileActor != null && _tileActor.actorType == GameActor.ActorType.enemy) {
				MapManager.Instance.EnemyLockCell(this);
			}
		}
	}

	public void LockByEnemy() {
		// 只有这些类型的Actor会站在格子上
		if (_tileActor != null && (
			_tileActor.actorType == GameActor.ActorType.interaction ||
			_tileActor.actorType == GameActor.ActorType.portal ||
			_tileActor.actorType == GameActor.ActorType.prop ||
			_tileActor.actorType == GameActor.ActorType.res ||
			_tileActor.actorType == GameActor.ActorType.shrine ||
			_tileActor.actorType == GameActor.ActorType.trap)) {
			
			IsLock = true;
			_tileObj.SetLock(IsLock);
		}
	}

	public void UnlockByEnemy() {
		// The cell unlocks only if it is currently locked and MapManager allows it.
		if (IsLock && MapManager.Instance.CanUnlockCell(this)) {		
			IsLock = false;
			_tileObj.SetLock(IsLock);
		}
	}

	public Tile GetTile() {
		return _tileObj;
	}

	public void SetTileActor(GameActor actor) {
		_tileActor = actor;
	}

	/// <summary>
	/// This throws when no actor has been set; the IsActor helpers below check for null first.
	/// </summary>
	public GameActor.ActorType GetActorType() {
		return _tileActor.actorType;
	}

	public bool IsActorEnemy() {
		if (_tileActor ==  null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.enemy;
	}

	public bool IsActorRes() {
		if (_tileActor ==  null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.res;
	}

	public bool IsActorProp() {
		if (_tileActor == null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.prop;
	}

	public bool IsActorInteraction() {
		if (_tileActor == null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.interaction;
	}

	public bool IsActorObstacle() {
		if (_tileActor == null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.obstacle;
	}

	public bool IsActorPortal() {
		if (_tileActor == null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.portal;
	}

	public bool IsActorShrine() {
		if (_tileActor == null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.shrine;
	}

	public bool IsActorTrap() {
		if (_tileActor == null) {
			return false;
		}

		return GetActorType() == GameActor.ActorType.trap;
	}

	// 锁住的格子（需要点击解锁的）
	public bool StillLockCell() {
		// 格子上没有物体
		if (_tileActor == null) {
			return false;
		}

		// 这个格子不是隐藏的
		if (_tileObj.IsHide()) {
			return false;
		}

		// 格子上有敌人，并且掉血残留
		if (GetActorType() == GameActor.ActorType.enemy && _tileActor.ActorHP > 0) {
			return true;
		}

		return false;
	}

	public void PlayHit() {
		// The coroutine runs on this cell, so it stops if the cell's object is destroyed or
		// deactivated.
		StartCoroutine(_tileActor.PlayHitAnimation(0.2f));
	}

	public void PlayHitByElemental(GameActor.ElementType et, int atk) {
		StartCoroutine(_tileActor.HitByElemental(et, atk));
	}

	public void AtkChangeByElemental(float percent, int atk) {
		StartCoroutine(_tileActor.AtkChangeByElemental(percent, atk));
	}

	public void PlayHitAndChangeAtkByElemental(GameActor.ElementType et, int atk, float percent, int change) {
		// 播放被攻击动画, 并且改变周围属性
		_tileActor.HitAndChangeByElemental(et, atk, percent, change);
	}

	public void FlipActor(bool flip) {
		_tileActor.FlipActor(flip);
	}
	
	// 销毁格子
	public void OnDestory() {
		// 销毁格子上的物体
		DestoryActor();

		// 销毁格子
		Destroy(gameObject);
	}

	// 销毁格子上的物体
	public void DestoryActor() {
		if (_tileActor != null) {
			_tileActor.DestroyMe(true);
		}
	}
	
	// 获得格子上的物体的属性
	public GameActor GetCellActor() {
		return _tileActor;
	}

}
