using System;

/// <summary>
/// Setting values are stored as text; int.Parse and float.Parse throw if the string does not fit
/// the requested type.
/// </summary>
public class BasicSettingInfo : DataItemInfo
{
	public string Type;
	public string Value;
	public int GetValue(){
		return int.Parse (Value);
    }
    public float GetFloatValue()
    {
        // Parsed with the current culture, so the decimal separator depends on the device locale.
        return float.Parse(Value);
    }

}
