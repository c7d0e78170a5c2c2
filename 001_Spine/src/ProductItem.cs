/*
 * Counts how many of one named item exist at each of four levels, 0 to 3. DelItem(num) takes items
 * from the lowest level upward. GetStar maps a position in that level-ordered sequence back to its
 * level. Level indices outside 0 to 3 throw.
 */
using UnityEngine;

public class ProductItem            
{
    //record one of the stage product in the BookShelf
    public string name;
    public int[] LvNum;
    /// <summary>
    /// Copies the first four entries, so lvnum must have at least four.
    /// </summary>
    public ProductItem(string k, int[] lvnum)
    {
        name = k;
        LvNum = new int[4];
        LvNum[0] = lvnum[0];
        LvNum[1] = lvnum[1];
        LvNum[2] = lvnum[2];
        LvNum[3] = lvnum[3];
    }

    public ProductItem(string k, int lv, int num)
    {
        name = k;
        LvNum = new int[4];
        AddItem(lv,num);
    }

    public void AddItem(int lv, int num)
    {
        LvNum[lv] += num;
    }

    /// <summary>
    /// A count may drop below zero. The error is logged but the negative value stays.
    /// </summary>
    public void DelItem(int lv, int num)
    {
        LvNum[lv] -= num;
        if (LvNum[lv] < 0)
        {
            Log.Error("" +
                "" + name + " lv:" + lv + "   " + LvNum[lv]);
        }
    }

    /// <summary>
    /// Example: with [2,1,0,5] and num 4, level 0 becomes 0 leaving 2, level 1 becomes 0 leaving 1,
    /// level 2 cannot cover it, and level 3 goes to 4, giving [0,0,0,4]. If the total is too small,
    /// levels 0 to 2 are zeroed, level 3 is left as it was, and an error is logged.
    /// </summary>
    public void DelItem(int num)
    {
        if (LvNum[0] >= num)
        {
            DelItem(0, num);
            return;
        }
        else
        {
            num -= LvNum[0];
            LvNum[0] = 0;
        }
        if (LvNum[1] >= num)
        {
            DelItem(1, num);
            return;
        }
        else
        {
            num -= LvNum[1];
            LvNum[1] = 0;
        }
        if (LvNum[2] >= num)
        {
            DelItem(2, num);
            return;
        }
        else
        {
            num -= LvNum[2];
            LvNum[2] = 0;
        }

        if (LvNum[3] >= num)
        {
            DelItem(3, num);
            return;
        }
        Log.Error("Del Item error: " + name);
    }

    public int ItemCount()
    {
        return LvNum[0] + LvNum[1] + LvNum[2] + LvNum[3];
    }

    /// <summary>
    /// Example: with [2,1,0,5], index 3 skips two items at level 0 and one at level 1, lands in
    /// level 3 and returns 3. An index past the total returns 0.
    /// </summary>
    public int GetStar(int index)
    {
        if (LvNum[0] > index)
        {
            return 0;
        }
        else
        {
            index -= LvNum[0];
        }

        if (LvNum[1] > index)
        {
            return 1;
        }
        else
        {
            index -= LvNum[1];
        }

        if (LvNum[2] > index)
        {
            return 2;
        }
        else
        {
            index -= LvNum[2];
        }

        if (LvNum[3] > index)
        {
            return 3;
        }

        return 0;
    }
}
