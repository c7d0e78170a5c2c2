/*
 * Turns a serialized relic record into a RelicsInfo and parses its comma-separated parameter
 * string into an array. RelicsInfo is the runtime form that GetInfo returns.
 */
using System;

[Serializable]
public class RelicsItem : DataItem

{
    
    public string iconName;
    public int EpCost;
    public string Function;
    public string FunctionPara;
    public bool needTarget;
    public string NameIds;
    public string DesIds;


    protected override DataItemInfo GetInfo()
    {
        // Split drops empty pieces but doesn't trim spaces, so "3,,5" gives {"3","5"} while "3, 5"
        // gives {"3"," 5"}.
        return new RelicsInfo{
            iconName = iconName,
            EpCost = EpCost,
            Function = Function,
            FunctionPara = FunctionPara.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries), 
            needTarget = needTarget,
            NameIds = NameIds,
            DesIds = DesIds
        };
    }

}


public class RelicsInfo : DataItemInfo {
    public string iconName;
    public int EpCost;
    public string Function;
    public string[] FunctionPara;
    /// <summary>
    /// Whether the relics has a target to chose for 'Use' action.
    /// </summary>
    public bool needTarget;
    public string NameIds;
    public string DesIds;
}
