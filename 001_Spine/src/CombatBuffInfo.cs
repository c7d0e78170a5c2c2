/*
 * Data record for a combat buff, which Enemy looks up by name through DataManager and passes to
 * CombatBuffManager.
 */
using UnityEngine;

public class CombatBuffInfo : DataItemInfo
{
	public string buffGroup;
    public string BuffSFX;
    public string BuffEffect;
	public int priority;
	public string icon;
	public int maxStack;
	public string counterBuff; //互斥
	public string action;
    public StrStrPair actionPara;
	public string Name;
}
