using System;
using System.Globalization;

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
        // Table values are written with a decimal point, whatever the device locale.
        return float.Parse(Value, CultureInfo.InvariantCulture);
    }

}
