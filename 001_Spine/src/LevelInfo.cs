/*
 * Level layout record with grid size, tile set, counts and groups for filling and for doors.
 * GetSpecialGroup resolves each specialGroups key by name through DataManager. PickFromFillGroup
 * and GetDoor draw random indexes from Group objects and use them to index groupRefs and doorRefs,
 * so those arrays must cover every index the groups can return.
 */
using UnityEngine;

public class LevelInfo : DataItemInfo
{
    public int hSize;
    public int vSize;
    public string tileSet;
    public int blankGrids;
    public int obstaclesCount;
    public StrIntPair[] specialGroups;
    
    public Group fillGroups;
    public Group DoorGroups;
    public ObjectGroupInfo[] groupRefs;
    public ObjectGroupInfo[] doorRefs;

    public ObjectGroupInfo[] GetSpecialGroup()
    {
        ObjectGroupInfo[] groupList = new ObjectGroupInfo[specialGroups.Length];
        for (int i = 0; i < specialGroups.Length; i++)
        {
            int groupID = DataManager.Instance.GetId<ObjectGroupInfo>(specialGroups[i].key);
            ObjectGroupInfo group = DataManager.Instance.GetData<ObjectGroupInfo>(groupID);
            groupList[i] = group;
        }

        return groupList;
    }

    /// <summary>
    /// buff must hold at least count entries, and the picked groups land in buff[0] to
    /// buff[count-1].
    /// </summary>
    public void PickFromFillGroup(int count, ref ObjectGroupInfo[] buff)
    {
        int[] curPool = new int[count];
        fillGroups.RandomPick(count, ref curPool, 0);
        for (int i = 0; i < count; i++)
        {
            buff[i] = groupRefs[curPool[i]];
        }
    }
    //Level骨骼，获取一个Group
    public ObjectGroupInfo GetObjGroupInfo(int index)
    {
        return groupRefs[index];
    }

    public ExitInfo GetDoor()
    {
        // RandomPick returns an index into doorRefs, and the chosen group supplies the ExitInfo.
        ObjectGroupInfo door = doorRefs[DoorGroups.RandomPick()];
        return door.GetExitInfo();
    }
}
