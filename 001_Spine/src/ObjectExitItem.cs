/*
 * Holds one serialized exit record: prefabs, door type, an unlock condition with its parameter,
 * text ids and sounds. GetInfo returns these as an ExitInfo.
 */
using System;

[Serializable]
public class ObjectExitItem : DataItem {

    public string prefab;
    public string PortalPrefab;
    public string DoorType;
    public string Condition;
    public string ConditionPara;
    public string NameIds;
    public string DesIds;
    public string HintIds;
    public string LeaveIds;
    public string BornSound;
    public string InteractSound;
    public bool UseInteract;


    protected override DataItemInfo GetInfo() {
        // Every field passes through unchanged, and no key or name is set on the info here.
        return new ExitInfo{
            prefab = prefab,
            BornSound = BornSound,
            InteractSound = InteractSound,
            PortalPrefab = PortalPrefab,
            DoorType = DoorType,
            Condition = Condition,
            ConditionPara = ConditionPara,
            HintIds = HintIds,
            LeaveIds = LeaveIds,
            NameIds = NameIds,
            DesIds = DesIds,
            UseInteract = UseInteract
        };
    }
}
