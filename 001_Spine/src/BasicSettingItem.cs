/*
 * Serializable data entry holding a setting's type and value strings, copied into a new
 * BasicSettingInfo when its info is requested.
 */
using UnityEngine;
using System;

[Serializable]
public class BasicSettingItem : DataItem
{
	public string Type;
	public string Value;

	protected override DataItemInfo GetInfo()
	{
		BasicSettingInfo info = new BasicSettingInfo();
		info.Type = Type;
		info.Value = Value;
		return info;
	}
}
