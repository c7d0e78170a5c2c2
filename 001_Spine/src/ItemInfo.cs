/*
 * Item definition record built on DataItemInfo: display text, stack limit, icon, a base use action
 * with its parameter, and level 1 to 3 variants.
 */
using UnityEngine;

public class ItemInfo : DataItemInfo
{
	public string ItemName;
	public string ItemDes;
	public int maxStack;
	public string iconName;

	public string useAction;
	public string actionPara;	
	public bool needTarget;

	public string Lv1UseAction;
	public string Lv1ActionPara;
	public string Lv2UseAction;
	public string Lv2ActionPara;
	public string Lv3UseAction;
	public string Lv3ActionPara;
}
