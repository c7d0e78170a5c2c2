/*
 * Tracks the enemies of a battle as a scene singleton, counts kills, and turns a level number into
 * cumulative attack and hp values from CombatLevelInfo rows. Init resets both counters and the
 * list. Enemies register through AddEnemy and leave through RemoveEnemy, which is where KillNum
 * grows. ChangeEnemyLevel adds lv to ChangeLevel and then asks every listed enemy to recompute its
 * attack and hp.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyManager : MonoBehaviour {
    
    // singleton
    private static EnemyManager __inst;

    private List<Enemy> _enemyList = new List<Enemy>();

    public int ChangeLevel = 0;
    public int KillNum = 0;

    void Awake()
    {
        // A second instance only logs and returns, so Instance keeps pointing at the first one.
        if (__inst != null)
        {
            Log.Error("Instance of {0} has already exists in scene.({1})",this.GetType().ToString(), __inst.gameObject.name);
            return;
        }
        __inst = this;

    }

    void OnDestroy()
	{
	    if (__inst == this)
	    {
            __inst = null;
	    }
	}
	
    public static EnemyManager Instance
	{
	    get
	    {
	        return __inst;
	    }
	}

	public void Init()
	{
	    ChangeLevel = 0;
	    KillNum = 0;
	    _enemyList.Clear();
	}

    public void AddEnemy(Enemy e)
    {
        _enemyList.Add(e);
    }

    public void RemoveEnemy(Enemy e)
    {
        // The kill is counted even when e was not in the list.
        KillNum++;
        _enemyList.Remove(e);
        Log.Debug("Remove Enemy!   Now Enemy left: " + GetEnemyCount());
    }

    public int GetEnemyCount()
    {
        return _enemyList.Count;
    }

    public int GetEnemyCount(string name)
    {
        int count = 0;
        for (int i = 0; i < _enemyList.Count; i++)
        {
            if (_enemyList[i].GetId() == name)
            {
                count++;
            }
        }
        return count;
    }

    public void ChangeEnemyLevel(int lv)
    {
        ChangeLevel += lv;
        for (int i = 0; i < _enemyList.Count; i++)
        {
            _enemyList[i].SetEnemyAttack();
            _enemyList[i].SetEnemyHp();
        }
    }

    public int GetEnemyAtk(int level)
    {
        // A negative level is treated as 0 and still adds row 0's increment.
        if (level < 0)
        {
            level = 0;
        }

        float value = 0f;
        // Sums attackInc for levels 0 through level inclusive, repeating the last row's increment
        // past the end of the table: with 3 rows and level 4, rows 0, 1 and 2 are added, then row
        // 2 twice more.
        for (int i = 0; i <= level; i++)
        {
            if (i < DataManager.Instance.CombatLevelCount)
            {
                value += DataManager.Instance.GetData<CombatLevelInfo>(i).attackInc;
            }
            else
            {
                value +=
                    DataManager.Instance.GetData<CombatLevelInfo>(DataManager.Instance.CombatLevelCount - 1).attackInc;
            }
        }
        return (int)value;
    }

    public int GetEnemyHp(int level)
    {
        if (level < 0)
        {
            level = 0;
        }

        float value = 0f;
        // Same cumulative scheme as GetEnemyAtk, using hpInc.
        for (int i = 0; i <= level; i++)
        {
            if (i < DataManager.Instance.CombatLevelCount)
            {
                value += DataManager.Instance.GetData<CombatLevelInfo>(i).hpInc;
            }
            else
            {
                value +=
                    DataManager.Instance.GetData<CombatLevelInfo>(DataManager.Instance.CombatLevelCount - 1).hpInc;
            }
        }
        return (int)value;
    }

    public void EnemyLockCell()
    {
        for (int i = 0; i < _enemyList.Count; i++)
        {
            // Only enemies on revealed tiles lock their neighbouring cells.
            if ( !_enemyList[i].GetActorCell().GetTile().IsHide() )
            {
                MapManager.Instance.EnemyLockCell(_enemyList[i].GetActorCell());   
            }
        }

    }
    
}
