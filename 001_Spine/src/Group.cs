/*
 * A weighted random picker over integer ids. Weights are stored by repeating each id in a flat
 * pool, so an id listed three times is three times as likely to be drawn. Draws swap the picked
 * value toward the front of the pool. This reorders the array in place, and the array is shared
 * with whoever supplied it.
 */
using System;
using UnityEngine;
using Random=UnityEngine.Random;

public class Group  //方便选择一个属性抽中的某个word
{
    private int[] pool;

    /// <summary>
    /// Expands each pair into val copies of key. For example, pairs (7,2) and (9,1) give the pool
    /// [7,7,9]. A pair with val 0 adds nothing.
    /// </summary>
    public Group(IntIntPair[] pairs)
    {
        int len = 0;
        foreach (IntIntPair p in pairs)
        {
            len += p.val;
        }

        pool = new int[len];

        int i = 0;
        foreach (IntIntPair p in pairs)
        {
            for (int j = 0; j < p.val; j++)
            {
                pool[i] = p.key;
                i++;
            }
        }
    }

    /// <summary>
    /// Keeps the caller's array itself, not a copy, so swaps made by RandomPick are visible to the
    /// caller.
    /// </summary>
    public Group(int[] p)
    {
        pool = p;
    }

    public Group()
    {
        pool = new int[0];
    }

    /// <summary>
    /// The pool must be non-empty. Random.Range(0, 0) returns 0, and pool[0] then throws.
    /// </summary>
    public int RandomPick()
    {
        int index = Random.Range(0, pool.Length);
        int res = pool[index];

        pool[index] = pool[0];
        pool[0] = res;

        return res;
    }
    // Random count objects from a group to a buffer and return their indices.
    public void RandomPick(int count, ref int[] buff, int start = 0)
    {
        for (int i = 0; i < count; i++)
        {
            int current = i % pool.Length;
            int index = Random.Range(current, pool.Length);//拿剩下的范围里的一个
            int value = pool[index];//对应的值

            pool[index] = pool[current];//交换current位置和index位置
            pool[current] = value;
            buff[start + i] = value;
        }
    }

    public static Group GetGroupFromStrIntPairArray<T>(StrIntPair[] pairs) where T : DataItemInfo
    {
        int len = 0;
        for (int i = 0; i < pairs.Length; i++) 
        {
            len += pairs[i].val;
        }

        Group ret = new Group();
        // Weights work as in the pair constructor, but each string key is first resolved to an id
        // of type T.
        ret.pool = new int[len]; // There may be duplicated id.

        int j = 0;
        foreach (StrIntPair pair in pairs)
        {
            int id = DataManager.Instance.GetId<T>(pair.key);
            for (int k = 0; k < pair.val; k++)
            {
                ret.pool[j] = id; 
                j++;
            }
        }
        return ret;
    }

    public int Length
    {
        // Returns 0 for a null pool, while the indexer below would throw.
        get { return pool == null ? 0 : pool.Length; }
    }

    public int this[int idx]
    {
        get { return pool[idx]; }
    }
}
