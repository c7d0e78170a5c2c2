/// <summary>
/// Pairs a Group with an ItemInfo array: PickFromGroup passes count, buff and start straight to
/// group.RandomPick, and GetItemInfo indexes itemInfo without a bounds check.
/// </summary>
public class ItemGroupInfo : DataItemInfo
{
    public Group                group;
    public ItemInfo[]           itemInfo;

    public void PickFromGroup(int count, ref int[] buff, int start)
    {
        group.RandomPick(count, ref buff, start);
    }

    public ItemInfo GetItemInfo(int index)
    {
        return itemInfo[index];
    }
 }
