/*
 * Turns a serialized object group into an ObjectGroupInfo. The group type enum decides which info
 * type the key and count list is resolved against, and Group.GetGroupFromStrIntPairArray builds
 * the group for that type.
 */
using System;

[Serializable]
public class ObjectGroupItem : DataItem{
    public ObjectGroupType objGroupType;
    public StrIntPair[] objectlist;

    protected override DataItemInfo GetInfo() {
        ObjectGroupInfo info = new ObjectGroupInfo();
        info.objectGroupType = objGroupType;
        // For example, Trap reads objectlist as TrapInfo entries and Exit as ExitInfo entries. A
        // value outside the seven handled cases leaves info.group unassigned and still returns the
        // info.
        if (info.objectGroupType == ObjectGroupType.Enemy) {
            info.group = Group.GetGroupFromStrIntPairArray<EnemyInfo>(objectlist);
        } else if (info.objectGroupType == ObjectGroupType.Interaction) {
            info.group = Group.GetGroupFromStrIntPairArray<InteractionInfo>(objectlist);
        } else if (info.objectGroupType == ObjectGroupType.Props) {
            info.group = Group.GetGroupFromStrIntPairArray<PropInfo>(objectlist);
        } else if (info.objectGroupType == ObjectGroupType.Res) {
            info.group = Group.GetGroupFromStrIntPairArray<ResInfo>(objectlist);
        } else if (info.objectGroupType == ObjectGroupType.Shrine) {
            info.group = Group.GetGroupFromStrIntPairArray<ShrineInfo>(objectlist);
        } else if (info.objectGroupType == ObjectGroupType.Trap) {
            info.group = Group.GetGroupFromStrIntPairArray<TrapInfo>(objectlist);
        } else if (info.objectGroupType == ObjectGroupType.Exit) {
            info.group = Group.GetGroupFromStrIntPairArray<ExitInfo>(objectlist);
        }
        
        return info;
    }
}
