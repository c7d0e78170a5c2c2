public class ItemGroupInfo : DataItemInfo
{
    public Group                group;
    public ItemInfo[]           itemInfo;

    public void PickFromGroup(int count, ref int[] buff, int start)
    {
        int[] result_buff = new int[count];
        group.RandomPick(count, ref result_buff, 0);
    }

    /// <summary>
    /// The index is not checked, so an out-of-range value throws IndexOutOfRangeException.
    /// </summary>
    public ItemInfo GetItemInfo(int index)
    {
        return itemInfo[index];
    }
 }
