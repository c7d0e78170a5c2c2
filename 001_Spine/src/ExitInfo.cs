/*
 * Holds the string settings for a level exit, such as prefabs, door type, a condition and its
 * parameter, text keys and sounds, plus an interact flag.
 */
using UnityEngine;

public class ExitInfo : DataItemInfo
{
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
    
}
