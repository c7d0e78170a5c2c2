/*
 * Serializable level layout row whose GetInfo turns authored string-keyed groups into a LevelInfo.
 * Special groups are copied pair by pair. Fill and door groups are each rewritten as index-count
 * pairs whose index points into a list of distinct keys, and each key in that list is resolved
 * through DataManager into an ObjectGroupInfo stored beside the group. ObjectGroupInfo data
 * therefore has to be reachable through DataManager whenever GetInfo runs.
 */
using System.Collections.Generic;

[System.Serializable]
public class LevelItem : DataItem
{
    public int hSize;
    public int vSize;
    public string tileSet;
    public int blankGrids;
    public int obstaclesCount;
    public StrIntPair[] specialGroups; // key = object key, val = object count
    public StrIntPair[] fillGroups;
    public StrIntPair[] DoorGroups;

    protected override DataItemInfo GetInfo()
    {
        LevelInfo levelInfo = new LevelInfo();
        levelInfo.hSize = hSize;
        levelInfo.vSize = vSize;
        levelInfo.tileSet = tileSet;
        levelInfo.blankGrids = blankGrids;
        levelInfo.obstaclesCount = obstaclesCount;

        // generate special groups.
        levelInfo.specialGroups = new StrIntPair[specialGroups.Length];
        for (int i = 0; i < specialGroups.Length; i++)
        {
            levelInfo.specialGroups[i] = new StrIntPair(specialGroups[i].key, specialGroups[i].val);
        }

        // generate fill group references.
        List<string> fillRefKeyList = new List<string>();
        // Keeps distinct keys in first-seen order: fill keys A, B, A give the list [A, B].
        foreach (StrIntPair g in fillGroups)
        {
            if (!fillRefKeyList.Contains(g.key))
            {
                fillRefKeyList.Add(g.key);
            }
        }

        // fill list is a kind of group.
        IntIntPair[] tempFillGroup = new IntIntPair[fillGroups.Length];
        // Each pair becomes (index of its key, count): [A,5], [B,2], [A,1] yields (0,5), (1,2),
        // (0,1), so the Group keeps repeated entries while groupRefs holds each object group once.
        for (int i = 0; i < fillGroups.Length; i++)
        {
            tempFillGroup[i] = new IntIntPair(fillRefKeyList.IndexOf(fillGroups[i].key), fillGroups[i].val);
        }

        levelInfo.fillGroups = new Group(tempFillGroup);

        // group references.
        levelInfo.groupRefs = new ObjectGroupInfo[fillRefKeyList.Count];

        // groupRefs[i] is the ObjectGroupInfo for key i, which matches the indexes stored in
        // fillGroups.
        for (int i = 0; i < levelInfo.groupRefs.Length; i++)
        {
            int id = DataManager.Instance.GetId<ObjectGroupInfo>(fillRefKeyList[i]);

            ObjectGroupInfo refer = DataManager.Instance.GetData<ObjectGroupInfo>(id);

            levelInfo.groupRefs[i] = refer;
        }

        // handle door groups;

        List<string> doorRefKeyList = new List<string>();
        // Door groups repeat the same steps with their own key list, so door indexes point into
        // doorRefs, not groupRefs.
        foreach (StrIntPair g in DoorGroups)
        {
            if (!doorRefKeyList.Contains(g.key))
            {
                doorRefKeyList.Add(g.key);
            }
        }

        // door list is a kind of group.
        IntIntPair[] doorGroup = new IntIntPair[DoorGroups.Length];
        for (int i = 0; i < DoorGroups.Length; i++)
        {
            doorGroup[i] = new IntIntPair(doorRefKeyList.IndexOf(DoorGroups[i].key), DoorGroups[i].val);
        }

        levelInfo.DoorGroups = new Group(doorGroup);

        // group references.
        levelInfo.doorRefs = new ObjectGroupInfo[doorRefKeyList.Count];

        // doorRefs[i] resolves door key i through the same id-then-data lookup.
        for (int i = 0; i < levelInfo.doorRefs.Length; i++)
        {
            int id = DataManager.Instance.GetId<ObjectGroupInfo>(doorRefKeyList[i]);

            ObjectGroupInfo refer = DataManager.Instance.GetData<ObjectGroupInfo>(id);

            levelInfo.doorRefs[i] = refer;
        }

        return levelInfo;
    }
}
